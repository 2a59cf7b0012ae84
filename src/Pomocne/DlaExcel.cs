using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;

namespace i_ImpDokExlNexo.Pomocne
{
    /// <summary>
    /// Reads an Excel file through the OLE DB ACE provider. Only the first sheet is read, and its
    /// first row holds the column headers. OLE DB errors (a missing provider among them) are not
    /// caught here: the callers catch OleDbException and offer to install OLE DB.
    /// </summary>
    public class DlaExcel
    {
        /// <summary>
        /// Connection string for the file: "Excel 8.0" for .xls, "Excel 12.0 Xml" for anything
        /// else (.xlsx). HDR=YES takes the first row as headers, IMEX=1 reads mixed columns as text.
        /// </summary>
        public string GetConnectionString(string sciezka)
        {
            string wersja = string.Equals(Path.GetExtension(sciezka), ".xls", StringComparison.OrdinalIgnoreCase) ? "Excel 8.0" : "Excel 12.0 Xml";
            return "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + sciezka + ";Extended Properties=\"" + wersja + ";HDR=YES;IMEX=1\"";
        }

        /// <summary>
        /// Gives a data set whose first table has the columns of the first sheet, in sheet order,
        /// and no rows.
        /// </summary>
        public DataSet CzytajKolumnyExcel(string polaczenie)
        {
            DataSet ds = new DataSet();
            using (OleDbConnection conn = new OleDbConnection(polaczenie))
            {
                conn.Open();
                using (OleDbDataAdapter adapter = new OleDbDataAdapter("SELECT * FROM [" + PierwszyArkusz(conn) + "]", conn))
                {
                    adapter.FillSchema(ds, SchemaType.Source);
                }
            }
            return ds;
        }

        /// <summary>
        /// Runs the caller's SELECT list against the first sheet. The query comes without FROM,
        /// e.g. "SELECT [Nr] as [Numer]", and the sheet is appended here.
        /// </summary>
        public DataTable CzytajDane(string polaczenie, string zapytanie)
        {
            DataTable dt = new DataTable();
            using (OleDbConnection conn = new OleDbConnection(polaczenie))
            {
                conn.Open();
                using (OleDbDataAdapter adapter = new OleDbDataAdapter(zapytanie + " FROM [" + PierwszyArkusz(conn) + "]", conn))
                {
                    adapter.Fill(dt);
                }
            }
            return dt;
        }

        /// <summary>
        /// Name of the first sheet as the provider lists it, e.g. "Arkusz1$" or "'Arkusz 1$'".
        /// Named ranges are listed too, without the closing '$', and are passed over. The provider
        /// sorts the list by name, so "first" means first by name, not by tab position.
        /// </summary>
        private string PierwszyArkusz(OleDbConnection conn)
        {
            DataTable arkusze = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
            return arkusze.Rows.Cast<DataRow>().Select(x => x["TABLE_NAME"].ToString()).First(x => x.EndsWith("$") || x.EndsWith("$'"));
        }
    }
}
