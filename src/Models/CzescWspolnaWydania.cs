/*
 * Holds string properties, each labelled, ordered and grouped by a DisplayAttribute and each using
 * MyConverter as its TypeConverter. The class carries no behaviour: values start null and are only
 * stored and read. Its members match CzescWspolnaPrzyjecia entry for entry, with the same Orders
 * and GroupNames, except that the delivery section ends at KodDostawy. Placement follows the
 * numeric Order bands 30–33, 40–41, 101–115, 130–135 and 200–204.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Windows;
using Telerik.Windows.Controls;
using System.Data.SqlClient;
using System.Security.AccessControl;
using InsERT.Moria.Sfera;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace i_ImpDokExlNexo.Models
{
    /// <summary>
    /// Mirrors CzescWspolnaPrzyjecia minus TerminWaznosci and OpisDostawy. A shared entry changed
    /// in one class keeps its old label, Order or group in the other until it is edited there too.
    /// </summary>
    public class CzescWspolnaWydania
    {
        #region SPOSÓB LICZENIA DOKUMENTU
        [Display(Name = "Liczony od",
                   Order = 30,
                   GroupName = "SPOSÓB LICZENIA DOKUMENTU")]
        [TypeConverter(typeof(MyConverter))]
        public string LiczonyOD { get; set; }

        [Display(Name = "Waluta",
                   Order = 31,
                   GroupName = "SPOSÓB LICZENIA DOKUMENTU")]
        [TypeConverter(typeof(MyConverter))]
        public string Waluta { get; set; }

        [Display(Name = "Kurs",
                   Order = 32,
                   GroupName = "SPOSÓB LICZENIA DOKUMENTU")]
        [TypeConverter(typeof(MyConverter))]
        public string Kurs { get; set; }

        [Display(Name = "Cena",
                   Order = 33,
                   GroupName = "SPOSÓB LICZENIA DOKUMENTU")]
        [TypeConverter(typeof(MyConverter))]
        public string Cena { get; set; }
        #endregion

        #region POZOSTAŁE
        /// <summary>
        /// As in the sibling class, this GroupName text differs from the region heading. Grouping
        /// follows the attribute string, so any new entry for this section must repeat it exactly.
        /// </summary>
        [Display(Name = "Status dokumentu",
         Order = 40,
         GroupName = "POSOSTAŁE")]
        [TypeConverter(typeof(MyConverter))]
        public string StatusDokumentu { get; set; }
        [Display(Name = "Transakcja",
               Order = 41,
               GroupName = "POSOSTAŁE")]
        [TypeConverter(typeof(MyConverter))]
        public string Transakcja { get; set; }
        #endregion

        #region POZYCJE
        /// <summary>
        /// This section's Orders are 101–115, leaving 105, 113 and 114 unused, so new entries can
        /// slot between existing ones without shifting any numbers.
        /// </summary>
        [Display(Name = "Symbol",
                   Order = 101,
                   GroupName = "POZYCJE")]
        [TypeConverter(typeof(MyConverter))]
        public string Symbol { get; set; }

        [Display(Name = "Symbol u dostawcy",
                   Order = 102,
                   GroupName = "POZYCJE")]
        [TypeConverter(typeof(MyConverter))]
        public string SymbolUDostawcy { get; set; }

        [Display(Name = "Nazwa",
                   Order = 103,
                   GroupName = "POZYCJE")]
        [TypeConverter(typeof(MyConverter))]
        public string Nazwa { get; set; }

        [Display(Name = "Opis pozycji",
                   Order = 104,
                   GroupName = "POZYCJE")]
        [TypeConverter(typeof(MyConverter))]
        public string OpisPozycji { get; set; }

        [Display(Name = "Kod kreskowy",
                   Order = 106,
                   GroupName = "POZYCJE")]
        [TypeConverter(typeof(MyConverter))]
        public string KodKreskowy { get; set; }

        /// <summary>
        /// Numeric-looking values such as quantity and prices are plain strings. Nothing here
        /// validates them, so empty or non-numeric text is stored as given.
        /// </summary>
        [Display(Name = "Ilość",
                   Order = 107,
                   GroupName = "POZYCJE")]
        [TypeConverter(typeof(MyConverter))]
        public string Ilosc { get; set; }

        [Display(Name = "Jednostka miary",
                   Order = 108,
                   GroupName = "POZYCJE")]
        [TypeConverter(typeof(MyConverter))]
        public string JM { get; set; }

        [Display(Name = "Cena netto",
                   Order = 109,
                   GroupName = "POZYCJE")]
        [TypeConverter(typeof(MyConverter))]
        public string CenaNetto { get; set; }

        [Display(Name = "Cena brutto",
                   Order = 110,
                   GroupName = "POZYCJE")]
        [TypeConverter(typeof(MyConverter))]
        public string CenaBrutto { get; set; }

        [Display(Name = "Rabat procentowy",
                   Order = 111,
                   GroupName = "POZYCJE")]
        [TypeConverter(typeof(MyConverter))]
        public string RabatProcentowy { get; set; }

        [Display(Name = "Stawka VAT",
                   Order = 112,
                   GroupName = "POZYCJE")]
        [TypeConverter(typeof(MyConverter))]
        public string StawkaVAT { get; set; }

        /// <summary>
        /// KodDostawy is the last entry of this section here. Orders 116 and 117, used by the
        /// sibling class, are unused in this one.
        /// </summary>
        [Display(Name = "Kod dostawy",
                   Order = 115,
                   GroupName = "POZYCJE")]
        [TypeConverter(typeof(MyConverter))]
        public string KodDostawy { get; set; }

        #endregion

        #region PODSUMOWANIE
        [Display(Name = "Kategoria",
               Order = 130,
               GroupName = "PODSUMOWANIE")]
        [TypeConverter(typeof(MyConverter))]
        public string Kategoria { get; set; }

        [Display(Name = "Tytuł",
                   Order = 131,
                   GroupName = "PODSUMOWANIE")]
        [TypeConverter(typeof(MyConverter))]
        public string Tytul { get; set; }

        [Display(Name = "Podtytuł",
                   Order = 132,
                   GroupName = "PODSUMOWANIE")]
        [TypeConverter(typeof(MyConverter))]
        public string Podtytul { get; set; }

        [Display(Name = "Uwagi",
                   Order = 133,
                   GroupName = "PODSUMOWANIE")]
        [TypeConverter(typeof(MyConverter))]
        public string Uwagi { get; set; }

        /// <summary>
        /// Order 134 is unused, so Odebral directly follows Uwagi, at 133.
        /// </summary>
        [Display(Name = "Odebrał",
                   Order = 135,
                   GroupName = "PODSUMOWANIE")]
        [TypeConverter(typeof(MyConverter))]
        public string Odebral { get; set; }

        #endregion

        #region PŁATNOŚCI
        /// <summary>
        /// Starting at 200 puts the four payment entries after every other entry, whose Orders stop
        /// at 135. Order 201 is unused.
        /// </summary>
        [Display(Name = "Płatne teraz",
           Order = 200,
           GroupName = "PŁATNOŚCI")]
        [TypeConverter(typeof(MyConverter))]
        public string PlatneTeraz { get; set; }

        [Display(Name = "Płatne teraz kwota",
                   Order = 202,
                   GroupName = "PŁATNOŚCI")]
        [TypeConverter(typeof(MyConverter))]
        public string PlatneTerazKwota { get; set; }

        [Display(Name = "Odroczone",
                   Order = 203,
                   GroupName = "PŁATNOŚCI")]
        [TypeConverter(typeof(MyConverter))]
        public string Odroczone { get; set; }

        [Display(Name = "Odroczone kwota",
                   Order = 204,
                   GroupName = "PŁATNOŚCI")]
        [TypeConverter(typeof(MyConverter))]
        public string OdroczoneKwota { get; set; }
        #endregion
    }
}
