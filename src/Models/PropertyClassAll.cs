/*
 * A plain holder with no logic of its own: every member is an auto-property with no checks,
 * conversion or defaults, so whatever trimming or parsing a field needs is done by the code that
 * fills or reads it.
 */
namespace i_ImpDokExlNexo.Models
{
    /// <summary>
    /// One sheet row as ZamienDataTableNaObject reads it, every field kept as text. The savers in
    /// OperacjeNexo take the header fields from the first row of a document and the position
    /// fields from every row. Lp is the row's 1-based place in the table and keys its log entries.
    /// </summary>
    public class PropertyClassAll
    {
        /// <summary>
        /// The only member that is not text. Being an int, it starts at 0, a value no read row
        /// carries, since places in the table count from 1.
        /// </summary>
        public int Lp { get; set; }
        /// <summary>
        /// From here on every member is a string that stays null until it is set, so code reading
        /// any field has to allow for null as well as empty text.
        /// </summary>
        public string Numer { get; set; }
        public string Oryginal { get; set; }
        public string Potwierdzenie { get; set; }
        public string Oddzial { get; set; }
        public string Stanowisko { get; set; }
        public string Magazyn { get; set; }
        public string Podmiot { get; set; }
        public string Zamawiajacy { get; set; }
        public string Nabywca { get; set; }
        public string Odbiorca { get; set; }
        public string Platnik { get; set; }
        public string Sprzedawca { get; set; }
        public string Dostawca { get; set; }
        /// <summary>
        /// Date fields, like every other field here, stay as text in whatever form the cell was
        /// read, and nothing in this class turns them into DateTime or decimal values.
        /// </summary>
        public string DataOtrzymania { get; set; }
        public string DataWystawienia { get; set; }
        public string DataOrginalu { get; set; }
        public string DataPotwierdzenia { get; set; }
        public string DataPrzyjecia { get; set; }
        public string DataZakonczeniaDostawy { get; set; }
        public string TerminFakturowania { get; set; }
        public string TerminRealizacji { get; set; }
        public string LiczonyOD { get; set; }
        public string Waluta { get; set; }
        public string Kurs { get; set; }
        public string Cena { get; set; }
        public string StatusDokumentu { get; set; }
        public string Transakcja { get; set; }
        public string Rodzaj { get; set; }
        public string Symbol { get; set; }
        public string SymbolUDostawcy { get; set; }
        public string NazwaProduktu { get; set; }
        public string OpisPozycji { get; set; }
        public string MagazynPozycji { get; set; }
        public string KodKreskowy { get; set; }
        public string Ilosc { get; set; }
        public string JM { get; set; }
        public string CenaNetto { get; set; }
        public string CenaBrutto { get; set; }
        public string RabatProcentowy { get; set; }
        public string StawkaVAT { get; set; }
        public string WartoscNetto { get; set; }
        public string WartoscBrutto { get; set; }
        public string KodDostawy { get; set; }
        public string TerminWaznosci { get; set; }
        public string OpisDostawy { get; set; }
        public string Kategoria { get; set; }
        public string Tytul { get; set; }
        public string Podtytul { get; set; }
        public string Uwagi { get; set; }
        public string Wystawil { get; set; }
        public string Odebral { get; set; }
        public string PlatneTeraz { get; set; }
        public string PlatneTerazKwota { get; set; }
        public string Odroczone { get; set; }
        public string OdroczoneKwota { get; set; }
    }
}
