/*
 * Sets up a page bound to its own file-choosing view model, with only the Sprzedaz flag turned on.
 */
using i_ImpDokExlNexo.ViewModel;
using System.Windows.Controls;

namespace i_ImpDokExlNexo.Views
{
    /// <summary>
    /// Interaction logic for PageSprzedaz.xaml
    /// </summary>
    public partial class PageSprzedaz : Page
    {
        private PageChooseFileExcel_ViewModel vm = null;
        public PageSprzedaz()
        {
            InitializeComponent();
            vm = new PageChooseFileExcel_ViewModel();
            // The flag is set before the assignment to DataContext, so the first binding pass sees
            // it.
            vm.Sprzedaz = true;
            DataContext = vm;
        }
    }
}
