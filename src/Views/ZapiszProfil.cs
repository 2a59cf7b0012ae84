using i_ImpDokExlNexo.Models;
using i_ImpDokExlNexo.ViewModel;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows;

namespace i_ImpDokExlNexo.Views
{
    /// <summary>
    /// Interaction logic for ZapiszProfil.xaml. Asks a profile name and saves the current mapping
    /// under it in the profile store, where PobierzProfil reads it back.
    /// </summary>
    public partial class ZapiszProfil : Window
    {
        private object mapowanie = null;
        private TypDokumentu typ;
        private string sciezka = null;
        public ZapiszProfil(object mapowanie, TypDokumentu typ, string sciezka)
        {
            InitializeComponent();
            this.mapowanie = mapowanie;
            this.typ = typ;
            this.sciezka = sciezka;
        }
        private void Zapisz_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string nazwa = txtNazwa.Text;
                if (String.IsNullOrWhiteSpace(nazwa))
                {
                    MessageBox.Show("Podaj nazwę profilu", "Zapis profilu", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                // The same shape EdytujMapowanie builds: the mapping goes in as JSON, and the whole
                // profile is stored as JSON once more.
                ProfilClass profil = new ProfilClass();
                profil.UstawieniaMapowania = JsonConvert.SerializeObject(mapowanie);
                profil.TypDok = typ;
                profil.SciezkaDoPliku = sciezka;
                profil.NazwaProfilu = nazwa;
                // The key carries the type prefix, so ZaladujProfil lists only profiles of the
                // page's type and WczytajProfil finds this one under the same key.
                string nazwa_profilu = new ZaladujProfil_ViewModel().ZamienTypNaString(typ) + nazwa;
                // Inserts the profile, or overwrites the one saved under the same key.
                using (SqlCommand comSQL = ZaladujProfil_ViewModel.PolecenieProfili("[__i-sys_Zapisz_Parametr]"))
                {
                    SqlParameter PPNazwa_Profilu = new SqlParameter();
                    PPNazwa_Profilu.ParameterName = "@nazwa_profilu";
                    PPNazwa_Profilu.SqlDbType = SqlDbType.NVarChar;
                    PPNazwa_Profilu.Value = nazwa_profilu;
                    comSQL.Parameters.Add(PPNazwa_Profilu);

                    SqlParameter PPWartosc = new SqlParameter();
                    PPWartosc.ParameterName = "@wartosc";
                    PPWartosc.SqlDbType = SqlDbType.NVarChar;
                    PPWartosc.Size = -1;
                    PPWartosc.Value = JsonConvert.SerializeObject(profil);
                    comSQL.Parameters.Add(PPWartosc);

                    comSQL.ExecuteNonQuery();
                }
                if (Properties.Settings.Default.sSqlConn.State == ConnectionState.Open)
                    Properties.Settings.Default.sSqlConn.Close();
                MessageBox.Show("Zapisano profil \"" + nazwa + "\"", "Zapis profilu", MessageBoxButton.OK, MessageBoxImage.Information);
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd zapisu profilu:\n\n" + ex.Message, "Zapis profilu", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
