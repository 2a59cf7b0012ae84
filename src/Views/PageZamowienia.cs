/*
 * Sets up a page bound to a new file-choosing view model, with only its Zamowienia flag switched
 * on.
 */
using i_ImpDokExlNexo.ViewModel;
using System.Windows.Controls;

namespace i_ImpDokExlNexo.Views
{
    /// <summary>
    /// Interaction logic for PageZamowienia.xaml
    /// </summary>
    public partial class PageZamowienia : Page
    {
        private PageChooseFileExcel_ViewModel vm = null;
        public PageZamowienia()
        {
            InitializeComponent();
            vm = new PageChooseFileExcel_ViewModel();
            // The flag is set before DataContext, so bindings first see it already true.
            vm.Zamowienia = true;
            DataContext = vm;
        }
    }
}
