/*
 * Sets up a page bound to a new file-choosing view model, with only its Przyjecia flag switched
 * on.
 */
using i_ImpDokExlNexo.ViewModel;
using System.Windows.Controls;

namespace i_ImpDokExlNexo.Views
{
    /// <summary>
    /// Interaction logic for PagePrzyjecia.xaml
    /// </summary>
    public partial class PagePrzyjecia : Page
    {
        private PageChooseFileExcel_ViewModel vm = null;
        public PagePrzyjecia()
        {
            InitializeComponent();
            vm = new PageChooseFileExcel_ViewModel();
            // The flag is set before DataContext, so bindings first see it already true.
            vm.Przyjecia = true;
            DataContext = vm;
        }
    }
}
