/*
 * Builds a page whose bindings use a fresh file-choosing view model with its Zakup flag set.
 */
using i_ImpDokExlNexo.ViewModel;
using System.Windows.Controls;

namespace i_ImpDokExlNexo.Views
{
    /// <summary>
    /// Interaction logic for PageZakup.xaml
    /// </summary>
    public partial class PageZakup : Page
    {
        private PageChooseFileExcel_ViewModel vm = null;
        public PageZakup()
        {
            InitializeComponent();
            vm = new PageChooseFileExcel_ViewModel();
            // Setting the flag before DataContext means bindings start from the flagged state.
            vm.Zakup = true;
            DataContext = vm;
        }
    }
}
