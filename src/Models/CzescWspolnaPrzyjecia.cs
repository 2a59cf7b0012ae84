/*
 * Holds a flat set of string properties, each tagged with a DisplayAttribute that gives its shown
 * label, a sort Order and a GroupName section, and each using the same TypeConverter, MyConverter.
 * The class has no logic, constructor or defaults, so every property is null until something sets
 * it. Sections occupy Order bands 30–33, 40–41, 101–117, 130–135 and 200–204. Wherever Order is
 * honoured, the number decides placement, not the property's position in the source.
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
    /// Has the same members, labels, Orders and groups as CzescWspolnaWydania, plus TerminWaznosci
    /// and OpisDostawy, so keeping the two aligned means editing both classes.
    /// </summary>
    public class CzescWspolnaPrzyjecia
    {
        #region SPOSÓB LICZENIA DOKUMENTU
        /// <summary>
        /// Order values in this section run 30–33. A new entry needs an unused number in the band
        /// where it should appear, because two equal Order values leave their relative placement to
        /// whatever reads the attributes.
        /// </summary>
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
        /// This GroupName is spelled differently from the region heading above. The attribute
        /// string, not the region, places the entry, so StatusDokumentu and Transakcja share a
        /// section only because both repeat this exact text.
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
        /// Entries in this section use Orders 101–117, with 105, 113 and 114 unused. Only relative
        /// order counts, so an entry can be inserted into a gap without renumbering the others.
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
        /// Quantities, prices, the discount and the VAT rate are held as strings like every other
        /// property here, so this class does no parsing or range check on them.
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

        [Display(Name = "Kod dostawy",
                   Order = 115,
                   GroupName = "POZYCJE")]
        [TypeConverter(typeof(MyConverter))]
        public string KodDostawy { get; set; }

        /// <summary>
        /// TerminWaznosci (116) and OpisDostawy (117) exist only in this class and have no
        /// counterpart in CzescWspolnaWydania.
        /// </summary>
        [Display(Name = "Termin ważnosci",
                   Order = 116,
                   GroupName = "POZYCJE")]
        [TypeConverter(typeof(MyConverter))]
        public string TerminWaznosci { get; set; }

        [Display(Name = "Opis dostawy",
                   Order = 117,
                   GroupName = "POZYCJE")]
        [TypeConverter(typeof(MyConverter))]
        public string OpisDostawy { get; set; }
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
        /// Order 134 is unused, so Odebral sorts directly after Uwagi.
        /// </summary>
        [Display(Name = "Odebrał",
                   Order = 135,
                   GroupName = "PODSUMOWANIE")]
        [TypeConverter(typeof(MyConverter))]
        public string Odebral { get; set; }

        #endregion

        #region PŁATNOŚCI
        /// <summary>
        /// The payment section starts at 200 and leaves 201 unused. Every other Order in the class
        /// is 135 or lower, so these four entries sort after all the others.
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
