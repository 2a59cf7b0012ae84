/*
 * Builds a page whose bindings use a fresh file-choosing view model with its Wydania flag set.
 */
using i_ImpDokExlNexo.ViewModel;
using System.Windows.Controls;

namespace i_ImpDokExlNexo.Views
{
    /// <summary>
    /// Interaction logic for PageWydania.xaml
    /// </summary>
    public partial class PageWydania : Page
    {
        private PageChooseFileExcel_ViewModel vm = null;
        public PageWydania()
        {
            InitializeComponent();
            vm = new PageChooseFileExcel_ViewModel();
            // Setting the flag before DataContext means bindings start from the flagged state.
            vm.Wydania = true;
            DataContext = vm;
        }
    }
}
