using i_ImpDokExlNexo.Models;
using i_ImpDokExlNexo.ViewModel;
using System;
using System.Windows;

namespace i_ImpDokExlNexo.Views
{
    /// <summary>
    /// Interaction logic for ZaladujProfil.xaml. Lists the user's profiles of one document type
    /// and lets the user pick one.
    /// </summary>
    public partial class ZaladujProfil : Window
    {
        private ZaladujProfil_ViewModel vm = null;
        /// <summary>
        /// The chosen profile name, without the type prefix. Stays empty when the dialog is
        /// cancelled or closed with nothing selected.
        /// </summary>
        public string NazwaProfilu { get; set; }
        public ZaladujProfil(TypDokumentu typ)
        {
            InitializeComponent();
            NazwaProfilu = "";
            vm = new ZaladujProfil_ViewModel();
            // The list is filled before DataContext is assigned, so the first binding pass
            // already shows it.
            vm.ListaProfili = vm.PobierzNazwyProfili(typ);
            DataContext = vm;
        }
        private void Wczytaj_Click(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(vm.WybranyProfil))
            {
                NazwaProfilu = vm.WybranyProfil;
                DialogResult = true;
            }
        }
    }
}
