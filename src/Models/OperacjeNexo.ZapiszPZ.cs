using System.Collections.Generic;
using static i_ImpDokExlNexo.ViewModel.PageChooseFileExcel_ViewModel;

namespace i_ImpDokExlNexo.Models
{
    public static partial class OperacjeNexo
    {
        /// <summary>
        /// Saves all rows in dane as one plain external receipt (PZ). The work is ZapiszPZv's, on a
        /// receipt made without VAT.
        /// </summary>
        private static void ZapiszPZ(List<PropertyClassAll> dane, AktualizujStatus status, AktualizujLogi logiAktualizuj, bool dodawajNowy, bool wymuszaj)
        {
            ZapiszPZv(dane, status, logiAktualizuj, dodawajNowy, wymuszaj, false);
        }
    }
}
