using System.Data.SqlClient;
using System.Runtime.CompilerServices;

// The tests set CzyDemo for themselves through Settings.Default.
[assembly: InternalsVisibleTo("i_ImpDokExlNexo.Tests")]

namespace i_ImpDokExlNexo.Properties
{
    internal sealed partial class Settings
    {
        private SqlConnection _sSqlConn;

        /// <summary>
        /// One connection to the nexo database, made from PolaczenieSQL on first use and shared by
        /// every caller. Callers open it when it is not open and close it when they are done.
        /// </summary>
        public SqlConnection sSqlConn
        {
            get
            {
                if (_sSqlConn == null)
                    _sSqlConn = new SqlConnection(PolaczenieSQL);
                return _sSqlConn;
            }
        }
    }
}
