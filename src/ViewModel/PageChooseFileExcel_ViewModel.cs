/*
 * Backs a page where the user picks an Excel workbook, maps its columns onto the fields of a
 * document type, previews the extracted rows and then writes them out as documents. Choosing a
 * file or loading a saved profile opens a PropertyMapping dialog. Its accepted map goes into
 * MappingColumns, and WyciaganieDanychWgMapingu turns that map into a column SELECT whose result
 * fills TablicaDanych. The document type comes from DajTyp, which combines the category flags with
 * per-type checkboxes kept in application settings. FinishButton_Click runs FinishAction on a
 * background thread, which hands the table to OperacjeNexo.ZapiszDokumenty with StatuProgressBar
 * and Logi as progress and message callbacks.
 */
using i_ImpDokExlNexo.Commands;
using i_ImpDokExlNexo.Models;
using i_ImpDokExlNexo.Pomocne;
using i_ImpDokExlNexo.Views;
using Microsoft.Win32;
using Newtonsoft.Json;
using Pomocne;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace i_ImpDokExlNexo.ViewModel
{
    /// <summary>
    /// Raises PropertyChanged only from setters that call OnPropertyChanged, so Pomijaj,
    /// TrwaWczytywanie, MappingColumns, TablicaDanych and the category flags change without
    /// notifying bindings.
    /// </summary>
    public class PageChooseFileExcel_ViewModel : INotifyPropertyChanged
    {
        #region Publiczne Pola / Obiekty

        /// <summary>
        /// Each command is a RelayCommand that the constructor wires to one private handler of this
        /// class; the view binds to them.
        /// </summary>
        public ICommand WybierzPlik { get; set; }
        public ICommand WyczyscPlik { get; set; }
        public ICommand WczytajProfil { get; set; }
        public ICommand EdytujMapowanie { get; set; }
        public ICommand ZobaczExcel { get; set; }
        public ICommand ZobaczLogi { get; set; }
        public ICommand ZapiszProfil { get; set; }
        public ICommand Wczytaj { get; set; }
        /// <summary>
        /// Category flags are plain auto-properties. DajTyp and Wybierz_Plik test them in the order
        /// Sprzedaz, Zakup, Przyjecia, Wydania, Zamowienia, Zlecenia, so when several are true the
        /// earliest one decides.
        /// </summary>
        public bool Sprzedaz { get; set; }
        public bool Zakup { get; set; }
        public bool Przyjecia { get; set; }
        public bool Przychody { get; set; }
        public bool Wydania { get; set; }
        public bool Zamowienia { get; set; }
        public bool Zlecenia { get; set; }
        /// <summary>
        /// Backing fields for Wymuszaj and DodawajNowy are public, and assigning them directly
        /// skips the change notification that the wrapping properties raise.
        /// </summary>
        public bool _Wymuszaj { get; set; }
        public bool _DodawajNowy { get; set; }
        /// <summary>
        /// Becomes Visible when a mapping dialog is accepted, and Wyczysc_Plik hides it again.
        /// </summary>
        public Visibility Visibility1
        {
            get { return _vis1; }
            set
            {
                _vis1 = value;
                OnPropertyChanged("Visibility1");
            }
        }
        /// <summary>
        /// Shown when a write starts in FinishAction or when ValueProgressBar reaches
        /// MaxProgressBar.
        /// </summary>
        public Visibility Visibility2
        {
            get { return _vis2; }
            set
            {
                _vis2 = value;
                OnPropertyChanged("Visibility2");
            }
        }
        public bool Wymuszaj
        {
            get { return _Wymuszaj; }
            set { _Wymuszaj = value; OnPropertyChanged("Wymuszaj"); }
        }
        public bool DodawajNowy
        {
            get { return _DodawajNowy; }
            set { _DodawajNowy = value; OnPropertyChanged("DodawajNowy"); }
        }
        public bool Pomijaj
        {
            get { return _pomijaj; }
            set { _pomijaj = value; }
        }
        public int MaxProgressBar
        {
            get
            {
                return _maxPB;
            }
            set
            {
                _maxPB = value;
                OnPropertyChanged("MaxProgressBar");
            }
        }
        public bool TrwaWczytywanie
        {
            get { return _trwa; }
            set { _trwa = value; }
        }
        public int ValueProgressBar
        {
            get { return _valuePB; }
            set
            {
                _valuePB = value;
                // Any value equal to the maximum shows the panel, including 0 when the maximum is
                // 0. Wyczysc_Plik sets MaxProgressBar to 0 and then ValueProgressBar to 0, which
                // shows Visibility2 for a moment until the next line hides it again.
                if (value == MaxProgressBar) Visibility2 = Visibility.Visible;
                OnPropertyChanged("ValueProgressBar");
            }
        }
        public string StatusProgressBar
        {
            get { return _statusPB; }
            set
            {
                _statusPB = value;
                OnPropertyChanged("StatusProgressBar");
            }
        }
        /// <summary>
        /// The setter saves every value to settings, including the placeholder prompt text.
        /// Wybierz_Plik's dialog and WyciaganieDanychWgMapingu read the path back from settings
        /// rather than from _sciezka, so both rely on this write having happened first.
        /// </summary>
        public string SciezkaDoPliku
        {
            get { return _sciezka; }
            set
            {
                _sciezka = value;
                Properties.Settings.Default.SciezkaDoPliku = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("SciezkaDoPliku");
            }
        }
        /// <summary>
        /// Each Wczytaj* checkbox has no field of its own. It reads and writes the settings entry
        /// directly, so its state outlives the page, and every change calls Save.
        /// </summary>
        public bool WczytajFS
        {
            get { return Properties.Settings.Default.WczytajFS; }
            set
            {
                Properties.Settings.Default.WczytajFS = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("WczytajFS");
            }
        }
        public bool WczytajPA
        {
            get { return Properties.Settings.Default.WczytajPA; }
            set
            {
                Properties.Settings.Default.WczytajPA = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("WczytajPA");
            }
        }
        public bool WczytajPAi
        {
            get { return Properties.Settings.Default.WczytajPAi; }
            set
            {
                Properties.Settings.Default.WczytajPAi = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("WczytajPAi");
            }
        }
        public bool WczytajFZ
        {
            get { return Properties.Settings.Default.WczytajFZ; }
            set
            {
                Properties.Settings.Default.WczytajFZ = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("WczytajFZ");
            }
        }
        public bool WczytajFRR
        {
            get { return Properties.Settings.Default.WczytajFRR; }
            set
            {
                Properties.Settings.Default.WczytajFRR = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("WczytajFRR");
            }
        }
        public bool WczytajZK
        {
            get { return Properties.Settings.Default.WczytajZK; }
            set
            {
                Properties.Settings.Default.WczytajZK = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("WczytajZK");
            }
        }
        public bool WczytajFP
        {
            get { return Properties.Settings.Default.WczytajFP; }
            set
            {
                Properties.Settings.Default.WczytajFP = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("WczytajFP");
            }
        }
        public bool WczytajZD
        {
            get { return Properties.Settings.Default.WczytajZD; }
            set
            {
                Properties.Settings.Default.WczytajZD = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("WczytajZD");
            }
        }
        public bool WczytajWZ
        {
            get { return Properties.Settings.Default.WczytajWZ; }
            set
            {
                Properties.Settings.Default.WczytajWZ = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("WczytajWZ");
            }
        }
        public bool WczytajWZv
        {
            get { return Properties.Settings.Default.WczytajWZv; }
            set
            {
                Properties.Settings.Default.WczytajWZv = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("WczytajWZv");
            }
        }
        public bool WczytajRW
        {
            get { return Properties.Settings.Default.WczytajRW; }
            set
            {
                Properties.Settings.Default.WczytajRW = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("WczytajRW");
            }
        }
        public bool WczytajPZ
        {
            get { return Properties.Settings.Default.WczytajPZ; }
            set
            {
                Properties.Settings.Default.WczytajPZ = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("WczytajPZ");
            }
        }
        public bool WczytajPZv
        {
            get { return Properties.Settings.Default.WczytajPZv; }
            set
            {
                Properties.Settings.Default.WczytajPZv = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("WczytajPZv");
            }
        }
        public bool WczytajPW
        {
            get { return Properties.Settings.Default.WczytajPW; }
            set
            {
                Properties.Settings.Default.WczytajPW = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("WczytajPW");
            }
        }
        /// <summary>
        /// Rebuilt on each read from logiZapisu, with entries grouped by row number.
        /// </summary>
        private List<string> logi
        {
            get { return ZamienLogZapisuNaString(logiZapisu); }
        }
        /// <summary>
        /// Holds the PropertyMap of the last accepted dialog. WyciaganieDanychWgMapingu reads its
        /// public properties through reflection, and the profile editor and saver serialize it to
        /// JSON.
        /// </summary>
        public object MappingColumns
        {
            get { return _pc; }
            set
            {
                _pc = value;
            }
        }
        /// <summary>
        /// Rows from the last successful workbook read. It is null after a failed read, and
        /// FinishAction and the preview read it as it stands.
        /// </summary>
        public DataTable TablicaDanych
        {
            get { return _dt; }
            set
            {
                _dt = value;
            }
        }
        #endregion

        #region Prywatne Pola / Obiekty
        /// <summary>
        /// pm is the dialog most recently opened from a file or profile. PM is assigned only when a
        /// dialog was accepted, and EdytujMapowanie_Click does nothing while PM is null.
        /// </summary>
        private PropertyMapping pm;
        private Visibility _vis1;
        private Visibility _vis2;
        private bool _pomijaj;
        private int _maxPB;
        private bool _trwa;
        private int _valuePB;
        private string _statusPB;
        private PropertyMapping PM = null;
        private string _sciezka;
        private object _pc;
        private DataTable _dt;
        /// <summary>
        /// Receives entries through the Logi callback. It is replaced with a new list at the start
        /// of each write and by Wyczysc_Plik.
        /// </summary>
        private List<LogiZapisu> logiZapisu = new List<LogiZapisu>();

        #endregion
        /// <summary>
        /// Assigning the placeholder to SciezkaDoPliku here also overwrites the saved path in
        /// settings. Setting WczytajZD likewise saves it as checked on every construction.
        /// </summary>
        public PageChooseFileExcel_ViewModel()
        {
            SciezkaDoPliku = "Aby wybrać plik Excel kliknij  przycisk \"Wybierz Plik\"";
            WybierzPlik = new RelayCommand(Wybierz_Plik);
            WyczyscPlik = new RelayCommand(Wyczysc_Plik);
            WczytajProfil = new RelayCommand(WczytajProfil_Click);
            EdytujMapowanie = new RelayCommand(EdytujMapowanie_Click);
            ZobaczExcel = new RelayCommand(radMapowanie_Click);
            ZobaczLogi = new RelayCommand(ZobaczLogi_Click);
            ZapiszProfil = new RelayCommand(ZapiszProfil_Click);
            Wczytaj = new RelayCommand(FinishButton_Click);
            Pomijaj = true;
            TrwaWczytywanie = false;
            Visibility1 = Visibility.Hidden;
            Visibility2 = Visibility.Hidden;
            DodawajNowy = true;
            WczytajZD = true;
        }

        /// <summary>
        /// Needs the AktywnaLicencja setting and a positive CzySferaUruchomiona check before it
        /// opens the file dialog. After that it picks a template object of document fields for the
        /// first true category, or a bare Object when none is set, and opens the mapping dialog for
        /// it.
        /// </summary>
        private void Wybierz_Plik(object obj)
        {
            try
            {
                if (Properties.Settings.Default.AktywnaLicencja)
                {
                    if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                    {
                        String WybranaSciezka = WybierzSciezkePliku();
                        // An empty path means the dialog was cancelled, and the page is left
                        // unchanged.
                        if (!String.IsNullOrEmpty(WybranaSciezka))
                        {
                            SciezkaDoPliku = WybranaSciezka;
                            object pr = null;
                            if (Sprzedaz)
                                pr = new PropertySprzedaz();
                            else if (Zakup)
                                pr = new PropertyZakupy();
                            else if (Przyjecia)
                                pr = new PropertyPrzyjecia();
                            else if (Wydania)
                                pr = new PropertyWydania();
                            else if (Zamowienia)
                                pr = new PropertyZamowienia();
                            else if (Zlecenia)
                                pr = new PropertyZlecenia();
                            else
                                pr = new Object();

                            // The settings path already equals WybranaSciezka here, because the
                            // SciezkaDoPliku setter above saved it.
                            pm = new PropertyMapping(Properties.Settings.Default.SciezkaDoPliku, pr, DajTyp());
                            pm.ShowDialog();
                            // DialogResult is nullable, and only an explicit true counts as
                            // accepting the mapping.
                            if (pm.DialogResult.HasValue && pm.DialogResult.Value)
                            {
                                PM = pm;
                                Visibility1 = Visibility.Visible;
                                MappingColumns = pm.PropertyMap;
                                WyciaganieDanychWgMapingu();
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Brak połączenia se sferą nexo", "Sfera nexo", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }

                }
                else
                {
                    MessageBox.Show("Brak aktywnej licencji !", "Licencja", MessageBoxButton.OK, MessageBoxImage.Warning);
                }


            }
            catch (OleDbException oleEx)
            {
                // OLE DB failures offer the provider install helper, while any other exception
                // falls to the next catch and is only reported.
                MessageBoxResult res = MessageBox.Show("Błąd odczytu pliku Excel:\n\n" + oleEx.Message + "\n\nJeśli błąd pojawia się w momencie otwierania pliku Excel,\nzainstaluj biblioteki OLEDB.\n\nCzy chcesz to zrobić teraz?\n", "Błąd odczytu pliku Excel", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (res == MessageBoxResult.Yes)
                {
                    ZainstalujOLEDB();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd odczytu pliku Excel:\n\n" + ex.Message, "Błąd odczytu pliku Excel", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

        }
        /// <summary>
        /// Resets the mapping, progress, logs and path prompt. TablicaDanych and PM keep their
        /// values, so the preview and the write still see the previous data.
        /// </summary>
        private void Wyczysc_Plik(object obj)
        {
            try
            {
                MappingColumns = null;
                MaxProgressBar = 0;
                ValueProgressBar = 0;
                Visibility1 = Visibility.Hidden;
                Visibility2 = Visibility.Hidden;
                logiZapisu = new List<LogiZapisu>();
                StatusProgressBar = "0/0";
                SciezkaDoPliku = "Aby wybrać plik Excel kliknij  przycisk \"Wybierz Plik\"";
            }
            catch { }
        }
        /// <summary>
        /// Stored profile names carry a type prefix, so the lookup key is
        /// ZamienTypNaString(DajTyp()) followed by the chosen name. A closed dialog leaves
        /// NazwaProfilu empty and skips the lookup. Exceptions, including those rethrown by Profil,
        /// end in the empty catch at the bottom.
        /// </summary>
        private void WczytajProfil_Click(object obj)
        {

            try
            {
                if (Properties.Settings.Default.AktywnaLicencja)
                {
                    if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())

                    {
                        ZaladujProfil zp = new ZaladujProfil(DajTyp());
                        zp.ShowDialog();
                        ZaladujProfil_ViewModel p = new ZaladujProfil_ViewModel();
                        if (!String.IsNullOrEmpty(zp.NazwaProfilu))
                        {
                            var profile = Profil(PobierzProfil(p.ZamienTypNaString(DajTyp()) + zp.NazwaProfilu));
                            if (profile != null)
                            {
                                // The stored path must still point to an existing file before the
                                // mapping dialog opens with the saved settings.
                                if (!String.IsNullOrEmpty(profile.SciezkaDoPliku) && File.Exists(profile.SciezkaDoPliku))
                                {
                                    SciezkaDoPliku = profile.SciezkaDoPliku;
                                    pm = new PropertyMapping(profile);
                                    pm.ShowDialog();
                                    if (pm.DialogResult.HasValue && pm.DialogResult.Value)
                                    {
                                        PM = pm;
                                        Visibility1 = Visibility.Visible;
                                        MappingColumns = pm.PropertyMap;
                                        WyciaganieDanychWgMapingu();
                                    }
                                }
                                else
                                {
                                    // Tells a file that has since moved apart from a profile whose
                                    // path was never stored.
                                    if (!String.IsNullOrEmpty(profile.SciezkaDoPliku))
                                        MessageBox.Show("Brak pliku w lokalizacji:\n" + profile.SciezkaDoPliku, "Brak pliku Excel");
                                    else
                                        MessageBox.Show("Uszkodzony zapis profilu.\nUsuń wpis i zapisz ponownie", "Błąd krytyczny");
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Brak połączenia se sferą nexo", "Sfera nexo", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                else
                {
                    MessageBox.Show("Brak aktywnej licencji !", "Licencja", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

            }
            catch { }
        }
        /// <summary>
        /// Rebuilds a ProfilClass from the current type, path and serialized MappingColumns so the
        /// dialog opens with the current mapping, then reads the workbook again if the edit is
        /// accepted.
        /// </summary>
        private void EdytujMapowanie_Click(object obj)
        {
            try
            {
                if (PM != null)
                {
                    ProfilClass profil = new ProfilClass();
                    profil.TypDok = DajTyp();
                    profil.SciezkaDoPliku = SciezkaDoPliku;
                    profil.UstawieniaMapowania = JsonConvert.SerializeObject(MappingColumns);
                    PropertyMapping PropMapping = new PropertyMapping(profil);
                    PropMapping.ShowDialog();
                    if (PropMapping.DialogResult.HasValue && PropMapping.DialogResult.Value)
                    {
                        PM = PropMapping;
                        MappingColumns = PropMapping.PropertyMap;
                        WyciaganieDanychWgMapingu();
                    }
                }
            }
            catch { };
        }
        private void radMapowanie_Click(object obj)
        {
            // TablicaDanych may be null here after a failed read.
            PodgladMapowania podgladMapowania = new PodgladMapowania(TablicaDanych);
            podgladMapowania.ShowDialog();
        }
        private void ZobaczLogi_Click(object obj)
        {
            try
            {
                // Each string from logi already holds one row's group, and the groups are joined
                // with newlines for the dialog.
                string logi_raport = String.Join("\n", logi.ToArray());
                Logi Logi = new Logi(logi_raport);
                Logi.ShowDialog();
            }
            catch { }

        }
        /// <summary>
        /// Asks for a second confirmation and then opens the provider download page through the
        /// shell, which hands it to the default browser.
        /// </summary>
        private void ZainstalujOLEDB()
        {
            MessageBoxResult msg = MessageBox.Show("Brak biblioteki OLEDB \n Czy chcesz przejść do strony producenta i pobierać wymagany pakiet.", "Brak pakietu", MessageBoxButton.YesNo);
            if (msg == MessageBoxResult.Yes)
                Process.Start(new ProcessStartInfo("https://www.microsoft.com/en-us/download/details.aspx?id=13255") { UseShellExecute = true });
        }
        private void ZapiszProfil_Click(object obj)
        {
            // Passes the current mapping, type and path as they stand. There is no check that a
            // mapping exists first.
            ZapiszProfil zapiszProfil = new ZapiszProfil(MappingColumns, DajTyp(), SciezkaDoPliku);
            zapiszProfil.ShowDialog();
        }
        /// <summary>
        /// Returns an empty string when the dialog is cancelled, because FileName stays empty, and
        /// also on any exception. The filter lists .xls first, then .xlsx, then all files.
        /// </summary>
        private string WybierzSciezkePliku()
        {
            string sciezka = "";
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "Plik excel 97 (*.xls)|*.xls|Plik excel (*.xlsx)|*.xlsx|Wszystkie pliki (*.*)|*.*";
                openFileDialog.ShowDialog();
                if (!String.IsNullOrEmpty(openFileDialog.FileName))
                    sciezka = Path.GetFullPath(openFileDialog.FileName);
            }
            catch { }
            return sciezka;
        }
        /// <summary>
        /// Looks up one stored profile value through the stored procedure, passing the application
        /// name, the prefixed profile name and the user ID. It returns the Wartosc column of the
        /// first row, or an empty string. The shared connection in settings is opened only if it is
        /// not already open and is closed after the read.
        /// </summary>
        private string PobierzProfil(string nazwa_profilu)
        {
            string profil = "";
            try
            {
                // The user ID is the first '|'-separated field of the decrypted sUser setting. A
                // non-numeric field makes Convert.ToInt32 throw, and that error is shown by the
                // catch below.
                int iIDUser = Convert.ToInt32(Szyfrowanie.Deszyfrujv2(Properties.Settings.Default.sUser).Split('|')[0]);
                if (Properties.Settings.Default.sSqlConn.State != ConnectionState.Open)
                    Properties.Settings.Default.sSqlConn.Open();
                using (SqlCommand comSQL = new SqlCommand())
                {
                    comSQL.CommandType = CommandType.StoredProcedure;
                    comSQL.Connection = Properties.Settings.Default.sSqlConn;
                    comSQL.CommandText = "[__i-sys_Pobierz_Parametr]";
                    SqlParameter PPNazwa_App = new SqlParameter();
                    PPNazwa_App.ParameterName = "@nazwa_app";
                    PPNazwa_App.SqlDbType = SqlDbType.NVarChar;
                    PPNazwa_App.Value = Properties.Settings.Default.Nazwa;
                    comSQL.Parameters.Add(PPNazwa_App);

                    SqlParameter PPNazwa_Profilu = new SqlParameter();
                    PPNazwa_Profilu.ParameterName = "@nazwa_profilu";
                    PPNazwa_Profilu.SqlDbType = SqlDbType.NVarChar;
                    PPNazwa_Profilu.Value = nazwa_profilu;
                    comSQL.Parameters.Add(PPNazwa_Profilu);

                    SqlParameter PPIdUsera = new SqlParameter();
                    PPIdUsera.ParameterName = "@id_usera";
                    PPIdUsera.SqlDbType = SqlDbType.Int;
                    PPIdUsera.Value = iIDUser;
                    comSQL.Parameters.Add(PPIdUsera);

                    using (SqlDataReader reader = comSQL.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            // Only the first row is read, so duplicate entries for one name yield
                            // the first row returned.
                            if (reader.Read())
                            {
                                profil = reader["Wartosc"].ToString();
                            }

                        }
                        reader.Close();

                    }
                }
                if (Properties.Settings.Default.sSqlConn.State == ConnectionState.Open)
                    Properties.Settings.Default.sSqlConn.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd pobierania profilu:\n\n" + ex.Message, "Profil", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            // An empty string means no row was found, or the lookup failed and its error was shown.
            return profil;
        }
        /// <summary>
        /// Parse errors are rethrown to the caller rather than turned into null.
        /// </summary>
        private ProfilClass Profil(String json)
        {
            ProfilClass result = null;
            try
            {
                result = JsonConvert.DeserializeObject<ProfilClass>(json);
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }
        private List<String> ZamienLogZapisuNaString(List<LogiZapisu> logi)
        {
            List<String> wynik = new List<string>();

            try
            {
                // Each row number is taken once, in order, and then gathers every entry with that
                // LP, so a row with several messages gives one group.
                List<int> posortuj = logi.Select(x => x.LP).Distinct().OrderBy(x => x).ToList();
                for (int i = 0; i < posortuj.Count; i++)
                {
                    List<LogiZapisu> logiLp = logi.Where(x => x.LP == posortuj[i]).ToList();
                    // Row text follows the number directly, and each message ends in a newline.
                    // For example, entries (LP 3, "A"), (LP 1, "B") and (LP 3, "C") give "Numer
                    // linii 1B\n" and then "Numer linii 3A\nC\n".
                    string log = "Numer linii " + logiLp[0].LP;
                    for (int j = 0; j < logiLp.Count; j++)
                    {
                        log += logiLp[j].Komunikat + "\n";
                    }
                    wynik.Add(log);
                }


            }
            catch { }
            return wynik;
        }
        /// <summary>
        /// Returns the first checked type inside the first true category, in the order written. If
        /// a category has no checked type, the search continues with the later categories. When
        /// nothing matches it returns TypDokumentu.FS; for example, Zakup true with WczytajFZ and
        /// WczytajFRR both false falls through to FS. Zlecenia with the default WczytajZD gives ZD.
        /// </summary>
        private TypDokumentu DajTyp()
        {
            if (Sprzedaz)
            {
                if (WczytajFS) return TypDokumentu.FS;
                if (WczytajPA) return TypDokumentu.PA;
                if (WczytajPAi) return TypDokumentu.PAi;
            }
            if (Zakup)
            {
                if (WczytajFZ) return TypDokumentu.FZ;
                if (WczytajFRR) return TypDokumentu.FRR;
            }
            if (Przyjecia)
            {
                if (WczytajPZ) return TypDokumentu.PZ;
                if (WczytajPZv) return TypDokumentu.PZv;
                if (WczytajPW) return TypDokumentu.PW;
            }
            if (Wydania)
            {
                if (WczytajWZ) return TypDokumentu.WZ;
                if (WczytajWZv) return TypDokumentu.WZv;
                if (WczytajRW) return TypDokumentu.RW;
            }
            if (Zamowienia)
            {
                if (WczytajZK) return TypDokumentu.ZK;
                if (WczytajFP) return TypDokumentu.FP;
            }
            if (Zlecenia)
            {
                if (WczytajZD) return TypDokumentu.ZD;
            }

            return TypDokumentu.FS;
        }
        /// <summary>
        /// Builds a column list from the mapping, then reads the workbook at the path saved in
        /// settings. A null MappingColumns throws, and the catch below handles it.
        /// </summary>
        private void WyciaganieDanychWgMapingu()
        {
            try
            {
                String query = "SELECT ";
                int ileKolumn = 0;
                // Each mapping property with a non-empty value becomes "[column] as [Property]".
                // For example, Nazwa mapped to "Towar" and Ilosc left empty give "SELECT [Towar]
                // as [Nazwa]". The string is passed to CzytajDane as built.
                foreach (var prop in MappingColumns.GetType().GetProperties())
                {

                    string aliasBezSpacji = String.Format(" as [{0}]", prop.Name);
                    // A null or empty value formats as "[]", and the check below skips it once the
                    // brackets are stripped.
                    string nazwaKolKlucza = String.Format("[{0}]", prop.GetValue(MappingColumns, null));
                    if (!String.IsNullOrEmpty(nazwaKolKlucza.Replace("[", "").Replace("]", "")))
                    {
                        query += ileKolumn == 0 ? nazwaKolKlucza + aliasBezSpacji : " , " + nazwaKolKlucza + aliasBezSpacji;
                        ileKolumn++;

                    }

                }

                DlaExcel excel = new DlaExcel();
                TablicaDanych = excel.CzytajDane(excel.GetConnectionString(Properties.Settings.Default.SciezkaDoPliku), query);
            }
            catch (Exception ex)
            {
                // The rows of an earlier file are not kept for import once this read fails.
                TablicaDanych = null;
                MessageBox.Show("Błąd odczytu pliku Excel:\n\n" + ex.Message, "Błąd odczytu pliku Excel", MessageBoxButton.OK, MessageBoxImage.Warning);
            };
        }
        public async void FinishButton_Click(object obj)
        {
            try
            {
                // A click while a write is still running only shows a message, so two writes never
                // overlap through this handler.
                if (!TrwaWczytywanie)
                {
                    if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                    {

                        // FinishAction runs on a thread-pool thread, so the UI stays responsive
                        // while documents are written. The busy flag is set here, before the
                        // next click can be handled, and FinishAction clears it.
                        TrwaWczytywanie = true;
                        await Task.Run(() => FinishAction());
                    }
                    else
                    {
                        MessageBox.Show("Brak połączenia ze sferą nexo !", "Sfera nexo");
                    }
                }
                else
                {
                    MessageBox.Show("Trwa wczytywanie danych do nexo\nSpróbuj ponownie później", "Zapis do nexo");
                }
            }
            catch { }
        }
        /// <summary>
        /// Progress callback type matching what OperacjeNexo.ZapiszDokumenty receives.
        /// StatuProgressBar adds each increment rather than setting the value. With a maximum of 3,
        /// three calls of 1 give "Wczytywanie 3 z 3", and the last call also shows Visibility2.
        /// </summary>
        public delegate void AktualizujStatus(int ProgressBarValue);
        public void StatuProgressBar(int ProgressBarValue)
        {
            try
            {
                ValueProgressBar += ProgressBarValue;
                StatusProgressBar = "Wczytywanie " + ValueProgressBar.ToString() + " z " + MaxProgressBar.ToString();
            }
            catch { }
        }
        public delegate void AktualizujLogi(List<LogiZapisu> Log);
        /// <summary>
        /// Appends each received entry to logiZapisu, on the thread that OperacjeNexo calls it
        /// from.
        /// </summary>
        public void Logi(List<LogiZapisu> Log)
        {
            try
            {
                for (int i = 0; i < Log.Count; i++)
                {
                    logiZapisu.Add(Log[i]);
                }
            }
            catch { }
        }
        /// <summary>
        /// Runs on a thread-pool thread. It zeroes the static counters and logs so the final status
        /// covers only this run, and it caps the row count in demo mode. For example, a demo with
        /// 12 rows writes 5, a demo with 3 rows writes 3, and a full licence with 12 rows writes
        /// 12. A null table throws on Rows and ends in the catch.
        /// </summary>
        private void FinishAction()
        {
            try
            {
                logiZapisu = new List<LogiZapisu>();
                TrwaWczytywanie = true;
                OperacjeNexo.iIlePominieto = 0;
                OperacjeNexo.iIleWczytano = 0;
                // Takes the current reference once, so every later step of this run works on the
                // same table.
                DataTable Tablica = TablicaDanych;
                ValueProgressBar = 0;
                Visibility2 = Visibility.Visible;
                int iileRekordow = Properties.Settings.Default.CzyDemo && Tablica.Rows.Count > 5 ? 5 : Tablica.Rows.Count;
                if (Properties.Settings.Default.CzyDemo)
                    MessageBox.Show("Wersja demo ograniczona do 5 wierszy", "Licencja demo", MessageBoxButton.OK, MessageBoxImage.Warning);
                // Set before the write starts, so the progress callbacks compare against the right
                // maximum.
                MaxProgressBar = iileRekordow;
                OperacjeNexo.ZapiszDokumenty(Tablica, DajTyp(), StatuProgressBar, Logi, iileRekordow, DodawajNowy, Wymuszaj);
                // The final counts replace the running "Wczytywanie x z y" text.
                StatusProgressBar = "Wczytano: " + OperacjeNexo.iIleWczytano.ToString() + " Pominięto: " + OperacjeNexo.iIlePominieto.ToString();


            }
            catch (Exception e) { MessageBox.Show("Błąd przy zapisywaniu danych do nexo\n" + e.Message, "Bład "); }
            // Lies outside the try, so the busy flag is cleared after success and after a caught
            // failure alike.
            TrwaWczytywanie = false;

        }
        #region Interfejs
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The setters pass their names explicitly, and CallerMemberName only fills the name when a
        /// caller leaves it out.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
