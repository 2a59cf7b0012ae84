using i_ImpDokExlNexo.Models;
using Pomocne;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace i_ImpDokExlNexo.ViewModel
{
    /// <summary>
    /// Backs the window that picks a saved profile. Profiles are stored under their document-type
    /// prefix followed by the name the user gave, so "FS_" + "Hurtownia" for a sales invoice.
    /// </summary>
    public class ZaladujProfil_ViewModel
    {
        /// <summary>
        /// Names of the user's profiles of one type, prefix stripped.
        /// </summary>
        public List<string> ListaProfili { get; set; }
        /// <summary>
        /// The name selected in the list, or null.
        /// </summary>
        public string WybranyProfil { get; set; }
        public ZaladujProfil_ViewModel()
        {
            ListaProfili = new List<string>();
        }
        /// <summary>
        /// The prefix under which profiles of this type are stored. The underscore keeps the
        /// prefixes apart, so "PA_" never matches a "PAi_" profile.
        /// </summary>
        public string ZamienTypNaString(TypDokumentu typ)
        {
            return typ.ToString() + "_";
        }
        /// <summary>
        /// Reads the names of the user's profiles for this application and keeps those of the
        /// given type, without the prefix. An empty list means none was found or the read failed.
        /// </summary>
        public List<string> PobierzNazwyProfili(TypDokumentu typ)
        {
            List<string> wynik = new List<string>();
            try
            {
                string prefiks = ZamienTypNaString(typ);
                using (SqlCommand comSQL = PolecenieProfili("[__i-sys_Pobierz_Liste_Parametrow]"))
                {
                    using (SqlDataReader reader = comSQL.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string nazwa = reader["NazwaProfilu"].ToString();
                            if (nazwa.StartsWith(prefiks, StringComparison.Ordinal))
                                wynik.Add(nazwa.Substring(prefiks.Length));
                        }
                        reader.Close();
                    }
                }
                if (Properties.Settings.Default.sSqlConn.State == ConnectionState.Open)
                    Properties.Settings.Default.sSqlConn.Close();
            }
            catch { }
            return wynik;
        }
        /// <summary>
        /// A stored-procedure command on the shared sSqlConn, opened here when it is not open, with
        /// the application's name and the user's id as @nazwa_app and @id_usera. The user id is
        /// taken as PobierzProfil takes it: the first '|'-separated field of the decrypted sUser
        /// setting. The caller closes the connection when done.
        /// </summary>
        public static SqlCommand PolecenieProfili(string procedura)
        {
            int iIDUser = Convert.ToInt32(Szyfrowanie.Deszyfrujv2(Properties.Settings.Default.sUser).Split('|')[0]);
            if (Properties.Settings.Default.sSqlConn.State != ConnectionState.Open)
                Properties.Settings.Default.sSqlConn.Open();
            SqlCommand comSQL = new SqlCommand();
            comSQL.CommandType = CommandType.StoredProcedure;
            comSQL.Connection = Properties.Settings.Default.sSqlConn;
            comSQL.CommandText = procedura;
            SqlParameter PPNazwa_App = new SqlParameter();
            PPNazwa_App.ParameterName = "@nazwa_app";
            PPNazwa_App.SqlDbType = SqlDbType.NVarChar;
            PPNazwa_App.Value = Properties.Settings.Default.Nazwa;
            comSQL.Parameters.Add(PPNazwa_App);

            SqlParameter PPIdUsera = new SqlParameter();
            PPIdUsera.ParameterName = "@id_usera";
            PPIdUsera.SqlDbType = SqlDbType.Int;
            PPIdUsera.Value = iIDUser;
            comSQL.Parameters.Add(PPIdUsera);
            return comSQL;
        }
    }
}
