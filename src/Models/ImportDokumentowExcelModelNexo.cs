/*
 * Declares the import's plain data holders: a numbered message pair, a profile record, and six
 * classes whose string properties name the spreadsheet columns mapped for each kind of document.
 * Four of those classes derive from CzescWspolnaPrzyjecia and two from CzescWspolnaWydania, and
 * each adds its header fields on top of that base. Every such property carries Display metadata
 * (label, group PODSTAWOWE, position) and a MyConverter type converter. The property names also
 * serve as DataTable column keys when rows are read back into PropertyClassAll, so renaming one
 * without updating that reader leaves the field empty.
 */
using System.Data.SqlClient;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using System.Windows;
using InsERT.Moria.DaneDomyslne;
using Telerik.Windows.Controls;

namespace i_ImpDokExlNexo.Models
{
    /// <summary>
    /// Only two settable members, with no logic or checks; LP is not validated for range or
    /// uniqueness, and Komunikat may be null.
    /// </summary>
    public class LogiZapisu
    {
        public int LP { get; set; }
        public string Komunikat { get; set; }
    }

    /// <summary>
    /// The five members are independent auto-properties; nothing here ties SciezkaDoPliku to
    /// ConnectionDoPliku or checks the UstawieniaMapowania text. Every string starts as null until
    /// it is set.
    /// </summary>
    public class ProfilClass
    {
        public string UstawieniaMapowania { get; set; }
        public TypDokumentu TypDok { get; set; }
        public string SciezkaDoPliku { get; set; }
        public string ConnectionDoPliku { get; set; }
        public string NazwaProfilu { get; set; }
    }

    /// <summary>
    /// Shares CzescWspolnaPrzyjecia with PropertyZakupy, PropertyPrzyjecia and PropertyZlecenia,
    /// while PropertyWydania and PropertyZamowienia build on CzescWspolnaWydania. Only the header
    /// fields below are declared in this class.
    /// </summary>
    public class PropertySprzedaz : CzescWspolnaPrzyjecia
    {
        /// <summary>
        /// Every property in these classes repeats the same pair of attributes. Display sets the
        /// label, the PODSTAWOWE group and the sort position, and TypeConverter attaches
        /// MyConverter for any code that converts values through TypeDescriptor. When adding a
        /// property, copy both attributes so that it lands in the same group and is handled the
        /// same way.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Numer", GroupName = "PODSTAWOWE", Order = 1)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Numer { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Nabywca", GroupName = "PODSTAWOWE", Order = 2)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Nabywca { get; set; } 
        [System.ComponentModel.DataAnnotations.Display(Name = "Odbiorca", GroupName = "PODSTAWOWE", Order = 3)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Odbiorca { get; set; }
        /// <summary>
        /// Order goes from 3 to 5 here and later from 5 to 7. Sorting by Order still places this
        /// field after Odbiorca and before DataZakonczeniaDostawy, because only the relative values
        /// count.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Data wystawienia", GroupName = "PODSTAWOWE", Order = 5)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string DataWystawienia { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Data zakończenia dostawy", GroupName = "PODSTAWOWE", Order = 7)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string DataZakonczeniaDostawy { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Magazyn", GroupName = "PODSTAWOWE", Order = 8)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Magazyn { get; set; }
    }

    /// <summary>
    /// Nine properties with Order 1 through 9 and no gaps; Sprzedawca comes before Dostawca here,
    /// the reverse of PropertyPrzyjecia.
    /// </summary>
    public class PropertyZakupy : CzescWspolnaPrzyjecia
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "Numer", GroupName = "PODSTAWOWE", Order = 1)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Numer { get; set; }
        /// <summary>
        /// Oryginal is the column name the row reader tries first. PropertyZamowienia spells the
        /// same field Orginal, and the reader falls back to that column only when Oryginal is
        /// absent.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Oryginał", GroupName = "PODSTAWOWE", Order = 2)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Oryginal { get; set; } 
        [System.ComponentModel.DataAnnotations.Display(Name = "Sprzedawca", GroupName = "PODSTAWOWE", Order = 3)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Sprzedawca { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Dostawca", GroupName = "PODSTAWOWE", Order = 4)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Dostawca { get; set; }
        /// <summary>
        /// The name DataOrginalu, unlike its label, is the exact column key read back into
        /// PropertyClassAll, and the same spelling is used in every class that has it. Keep it
        /// unchanged.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Data oryginału", GroupName = "PODSTAWOWE", Order = 5)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string DataOrginalu { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Data zakończenia dostawy", GroupName = "PODSTAWOWE", Order = 6)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string DataZakonczeniaDostawy { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Data otrzymania", GroupName = "PODSTAWOWE", Order = 7)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string DataOtrzymania { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Miejsce wystawienia", GroupName = "PODSTAWOWE", Order = 8)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string MiejsceWystawienia { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Magazyn", GroupName = "PODSTAWOWE", Order = 9)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Magazyn { get; set; }
    }

    /// <summary>
    /// Same base class as PropertySprzedaz. Order applies only within this class, so Dostawca at 3
    /// and Sprzedawca at 4 do not affect how PropertyZakupy is arranged.
    /// </summary>
    public class PropertyPrzyjecia : CzescWspolnaPrzyjecia
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "Numer", GroupName = "PODSTAWOWE", Order = 1)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Numer { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Oryginał", GroupName = "PODSTAWOWE", Order = 2)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Oryginal { get; set; } 
        [System.ComponentModel.DataAnnotations.Display(Name = "Dostawca", GroupName = "PODSTAWOWE", Order = 3)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Dostawca { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Sprzedawca", GroupName = "PODSTAWOWE", Order = 4)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Sprzedawca { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Odbiorca", GroupName = "PODSTAWOWE", Order = 5)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Odbiorca { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Data orginału", GroupName = "PODSTAWOWE", Order = 6)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string DataOrginalu { get; set; }
        /// <summary>
        /// DataPrzyjecia appears only in this class, and the reader copies it into
        /// PropertyClassAll.DataPrzyjecia under the same name.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Data przyjęcia", GroupName = "PODSTAWOWE", Order = 7)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string DataPrzyjecia { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Magazyn", GroupName = "PODSTAWOWE", Order = 8)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Magazyn { get; set; }
    }

    /// <summary>
    /// Builds on CzescWspolnaWydania rather than CzescWspolnaPrzyjecia. Its Order values skip 4.
    /// </summary>
    public class PropertyWydania : CzescWspolnaWydania
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "Numer", GroupName = "PODSTAWOWE", Order = 1)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Numer { get; set; } 
        [System.ComponentModel.DataAnnotations.Display(Name = "Odbiorca", GroupName = "PODSTAWOWE", Order = 2)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Odbiorca { get; set; } 
        [System.ComponentModel.DataAnnotations.Display(Name = "Nabywca", GroupName = "PODSTAWOWE", Order = 3)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Nabywca { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Data wystawienia", GroupName = "PODSTAWOWE", Order = 5)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string DataWystawienia { get; set; }
        /// <summary>
        /// Of the six mapping classes, only this one declares TerminFakturowania; the reader still
        /// looks for the column for every document kind and leaves the field unset when it is
        /// missing.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Termin fakturowania", GroupName = "PODSTAWOWE", Order = 6)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string TerminFakturowania { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Magazyn", GroupName = "PODSTAWOWE", Order = 7)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Magazyn { get; set; }
    }

    /// <summary>
    /// Ten properties, the most of the six classes. Order skips 6, and the field names here follow
    /// the spelling Orginal rather than Oryginal.
    /// </summary>
    public class PropertyZamowienia : CzescWspolnaWydania
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "Numer", GroupName = "PODSTAWOWE", Order = 1)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Numer { get; set; } 
        /// <summary>
        /// This spelling sets the column name Orginal, and the reader uses that column only when
        /// the table has no Oryginal column. Renaming the property changes which of the two
        /// branches of that lookup is taken.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Orginał", GroupName = "PODSTAWOWE", Order = 2)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Orginal { get; set; } 
        /// <summary>
        /// Zamawiajacy is declared only here, and the reader copies the column of the same name
        /// into PropertyClassAll.Zamawiajacy.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Zamawiający", GroupName = "PODSTAWOWE", Order = 3)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Zamawiajacy { get; set; } 
        [System.ComponentModel.DataAnnotations.Display(Name = "Odbiorca", GroupName = "PODSTAWOWE", Order = 4)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Odbiorca { get; set; } 
        [System.ComponentModel.DataAnnotations.Display(Name = "Nabywca", GroupName = "PODSTAWOWE", Order = 5)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Nabywca { get; set; } 
        [System.ComponentModel.DataAnnotations.Display(Name = "Data wystawienia", GroupName = "PODSTAWOWE", Order = 7)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string DataWystawienia { get; set; } 
        [System.ComponentModel.DataAnnotations.Display(Name = "Data orginału", GroupName = "PODSTAWOWE", Order = 8)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string DataOrginalu { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Termin realizacji", GroupName = "PODSTAWOWE", Order = 9)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string TerminRealizacji { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Magazyn", GroupName = "PODSTAWOWE", Order = 10)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Magazyn { get; set; } 
    }

    /// <summary>
    /// Uses the same base as PropertyPrzyjecia. Potwierdzenie and DataPotwierdzenia appear only in
    /// this class, and both are read back from columns of the same names.
    /// </summary>
    public class PropertyZlecenia : CzescWspolnaPrzyjecia
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "Numer", GroupName = "PODSTAWOWE", Order = 1)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Numer { get; set; } 
        [System.ComponentModel.DataAnnotations.Display(Name = "Potwierdzenie", GroupName = "PODSTAWOWE", Order = 2)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Potwierdzenie { get; set; } 
        [System.ComponentModel.DataAnnotations.Display(Name = "Dostawca", GroupName = "PODSTAWOWE", Order = 3)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Dostawca { get; set; } 
        [System.ComponentModel.DataAnnotations.Display(Name = "Odbiorca", GroupName = "PODSTAWOWE", Order = 4)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Odbiorca { get; set; } 
        [System.ComponentModel.DataAnnotations.Display(Name = "Data wystawienia", GroupName = "PODSTAWOWE", Order = 5)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string DataWystawienia { get; set; } 
        [System.ComponentModel.DataAnnotations.Display(Name = "Data potwierdzenia", GroupName = "PODSTAWOWE", Order = 6)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string DataPotwierdzenia { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Termin realizacji", GroupName = "PODSTAWOWE", Order = 7)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string TerminRealizacji { get; set; } 
        /// <summary>
        /// Each of the six classes declares Magazyn. The reader copies this column into
        /// PropertyClassAll.Magazyn, which is separate from the per-line MagazynPozycji column.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Magazyn", GroupName = "PODSTAWOWE", Order = 8)]
        [System.ComponentModel.TypeConverter(typeof(MyConverter))]
        public string Magazyn { get; set; }
    }
}
