/*
 * Sets up a page bound to its own file-choosing view model, with only the Zlecenia flag turned on.
 */
using i_ImpDokExlNexo.ViewModel;
using System.Windows.Controls;

namespace i_ImpDokExlNexo.Views
{
    /// <summary>
    /// Interaction logic for PageZlecenia.xaml
    /// </summary>
    public partial class PageZlecenia : Page
    {
        private PageChooseFileExcel_ViewModel vm = null;
        public PageZlecenia()
        {
            InitializeComponent();
            vm = new PageChooseFileExcel_ViewModel();
            // The flag is set before the assignment to DataContext, so the first binding pass sees
            // it.
            vm.Zlecenia = true;
            DataContext = vm;
        }
    }
}
