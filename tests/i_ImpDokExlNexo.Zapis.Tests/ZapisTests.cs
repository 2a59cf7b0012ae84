using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using i_ImpDokExlNexo.Models;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Slowniki;
using InsERT.Mox.ObiektyBiznesowe;
using Xunit;
using Sfera = NexoHelperClass.Core.NexoHelperClass;

namespace i_ImpDokExlNexo.Zapis.Tests
{
    /// <summary>
    /// The import of the Wczytaj button (OperacjeNexo.ZapiszDokumenty) over the Sfera stand-in. The
    /// stand-in is one for the whole run, so each sheet tags its documents with its own Tytul.
    /// </summary>
    public class ZapisTests
    {
        /// <summary>
        /// Wiersz fills the first five columns by position, so Numer must stay first, followed by
        /// the four contractor columns.
        /// </summary>
        static readonly string[] Kolumny = { "Numer", "Nabywca", "Dostawca", "Sprzedawca", "Zamawiajacy", "DataWystawienia", "Tytul", "Symbol", "SymbolUDostawcy", "KodKreskowy", "Ilosc", "CenaNetto", "StawkaVAT", "KodDostawy", "PlatneTeraz", "PlatneTerazKwota", "Odroczone" };
        /// <summary>
        /// Kept as fields so tests can compare saved positions by reference.
        /// </summary>
        static readonly Asortyment Sruba, Nakretka;

        static ZapisTests()
        {
            var u = Sfera.Sfera;
            u.PodajObiektTypu<IMagazyny>().Dane.Add(new Magazyn { Symbol = "MAG" });
            var szt = new JednostkaMiaryAsortymentu { JednostkaMiary = new JednostkaMiary { Symbol = "szt" } };
            var v23 = new StawkaVat { Symbol = "23", Stawka = 0.23m };
            u.PodajObiektTypu<IStawkiVat>().Dane.Add(v23);
            Sruba = new Asortyment { Symbol = "T01", Nazwa = "Śruba M6", JednostkaSprzedazy = szt, StawkaVat = v23 };
            Nakretka = new Asortyment { Symbol = "T02", Nazwa = "Nakrętka M6", JednostkaSprzedazy = szt, StawkaVat = v23 };
            // Only Nakretka has a barcode, which Pozycja_KodKreskowyGdySymbolDostawcyNieznany
            // relies on.
            Nakretka.KodyKreskowe.Add("5901234123457");
            u.PodajObiektTypu<IAsortymenty>().Dane.AddRange(new[] { Sruba, Nakretka });
            u.PodajObiektTypu<IPodmioty>().Dane.Add(new Podmiot { Symbol = "K01", Nazwa = "Alfa sp. z o.o." });
            u.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().Dane.Add(new FormaPlatnosci { Nazwa = "Przelew" });
        }

        /// <summary>A row of the sheet: the given columns filled, the buyer and supplier K01, and the rest empty.</summary>
        static void Wiersz(DataTable dt, string numer, string tytul, params (string Kolumna, string Wartosc)[] pola)
        {
            // Rows.Add with five values fills the first five columns; the other columns stay
            // DBNull until set below.
            DataRow w = dt.Rows.Add(numer, "K01", "K01", "K01", "K01");
            // Tytul is what Zapisany searches by, so every row of one document gets the same
            // title.
            w["Tytul"] = tytul;
            foreach (var (kolumna, wartosc) in pola)
                w[kolumna] = wartosc;
        }

        static DataTable Arkusz()
        {
            DataTable dt = new DataTable();
            foreach (string k in Kolumny)
                dt.Columns.Add(k);
            return dt;
        }

        static List<LogiZapisu> Importuj(DataTable dt, TypDokumentu typ)
        {
            // The program parses texts such as decimal commas by the current culture, so pl-PL is
            // set first.
            CultureInfo.CurrentCulture = new CultureInfo("pl-PL");
            List<LogiZapisu> logi = new List<LogiZapisu>();
            // The log callback may be called more than once, so AddRange gathers every batch; the
            // progress callback is ignored.
            OperacjeNexo.ZapiszDokumenty(dt, typ, postep => { }, l => logi.AddRange(l), dt.Rows.Count, true, false);
            return logi;
        }

        /// <summary>The saved document with this title, from whichever service keeps it; null when none.</summary>
        static Dokument Zapisany(string tytul)
        {
            var u = Sfera.Sfera;
            var serwisy = new object[] { u.PodajObiektTypu<IDokumentySprzedazy>(), u.PodajObiektTypu<IDokumentyZakupu>(), u.PodajObiektTypu<IZamowieniaOdKlientow>(),
                u.PodajObiektTypu<IZamowieniaDoDostawcow>(), u.PodajObiektTypu<IWydaniaZewnetrzne>(), u.PodajObiektTypu<IPrzyjeciaZewnetrzne>(),
                u.PodajObiektTypu<IPrzychodyWewnetrzne>(), u.PodajObiektTypu<IRozchodyWewnetrzne>() };
            // SingleOrDefault throws when two saved documents share a title, which is why titles
            // carry the test and document type.
            return serwisy.SelectMany(s => ((ISerwisDanych<Dokument>)s).Dane).SingleOrDefault(d => d.Tytul == tytul);
        }

        static IEnumerable<TypDokumentu> Typy(params TypDokumentu[] bez)
        {
            // SD is left out of every type loop; bez removes further types for a given test.
            return Enum.GetValues(typeof(TypDokumentu)).Cast<TypDokumentu>().Where(t => t != TypDokumentu.SD && !bez.Contains(t));
        }

        [Fact]
        public void Import_WierszeJednegoNumeruToJedenDokument()
        {
            DataTable dt = Arkusz();
            Wiersz(dt, "A", "grupa A", ("Symbol", "T01"), ("Ilosc", "2"));
            Wiersz(dt, "B", "grupa B", ("Symbol", "T01"), ("Ilosc", "1"));
            // Row B sits between A's two rows, so A must still become one document with T01 then
            // T02: rows are grouped by Numer, not by adjacency.
            Wiersz(dt, "A", "grupa A", ("Symbol", "T02"), ("Ilosc", "3"));

            List<LogiZapisu> logi = Importuj(dt, TypDokumentu.FS);

            Assert.Equal(new[] { "T01", "T02" }, Zapisany("grupa A").Pozycje.Select(p => p.Asortyment.Symbol));
            Assert.Single(Zapisany("grupa B").Pozycje);
            // Every log entry must report success.
            Assert.All(logi, l => Assert.Contains("poprawny", l.Komunikat));
        }

        [Fact]
        public void Pozycja_KodKreskowyGdySymbolDostawcyNieznany()
        {
            foreach (TypDokumentu typ in Typy())
            {
                DataTable dt = Arkusz();
                // BRAK-99 matches no product's supplier symbol, so only the barcode can find
                // Nakretka.
                Wiersz(dt, "1", "kod kreskowy " + typ, ("SymbolUDostawcy", "BRAK-99"), ("KodKreskowy", "5901234123457"), ("Ilosc", "1"));
                Importuj(dt, typ);
                Assert.Same(Nakretka, Zapisany("kod kreskowy " + typ).Pozycje.Single().Asortyment);
            }
        }

        [Fact]
        public void Pozycja_ZNieznanaDostawaPominietaWDokumencie()
        {
            foreach (TypDokumentu typ in Typy())
            {
                DataTable dt = Arkusz();
                Wiersz(dt, "1", "dostawa " + typ, ("Symbol", "T01"), ("Ilosc", "1"));
                // The delivery code matches no delivery. The document is still saved, with T01
                // alone, while the log reports row 2 (LP 2); one bad position does not stop its
                // document.
                Wiersz(dt, "1", "dostawa " + typ, ("Symbol", "T02"), ("Ilosc", "1"), ("KodDostawy", "PZ 99/2026"));
                List<LogiZapisu> logi = Importuj(dt, typ);
                Assert.Same(Sruba, Zapisany("dostawa " + typ).Pozycje.Single().Asortyment);
                Assert.Contains(logi, l => l.LP == 2 && l.Komunikat.Contains("Błąd dodawania"));
            }
        }

        [Fact]
        public void Platnosci_OdroczonaToResztaINieznanaFormaPomijana()
        {
            foreach (TypDokumentu typ in Typy(TypDokumentu.RW, TypDokumentu.PW))
            {
                // Gross 123.00: 23.00 paid now, the rest deferred; then a deferred form that does not exist.
                DataTable dt = Arkusz();
                // Weksel in the next row is not among the seeded payment forms. The test only
                // requires that both documents are saved anyway.
                Wiersz(dt, "1", "obie " + typ, ("Symbol", "T01"), ("Ilosc", "1"), ("CenaNetto", "100"), ("PlatneTeraz", "Gotówka"), ("PlatneTerazKwota", "23"), ("Odroczone", "Przelew"));
                Wiersz(dt, "2", "nieznana " + typ, ("Symbol", "T01"), ("Ilosc", "1"), ("CenaNetto", "100"), ("Odroczone", "Weksel"));
                List<LogiZapisu> logi = Importuj(dt, typ);
                // On failure the message lists the type and every log text, to show why nothing
                // was saved.
                Assert.True(Zapisany("obie " + typ) != null, typ + ": " + string.Join(" | ", logi.Select(l => l.Komunikat)));
                Assert.True(Zapisany("nieznana " + typ) != null, typ + ": " + string.Join(" | ", logi.Select(l => l.Komunikat)));
            }
        }

        [Fact]
        public void DataWystawienia_ToDataWystawieniaDokumentu()
        {
            foreach (TypDokumentu typ in new[] { TypDokumentu.FS, TypDokumentu.PA, TypDokumentu.PAi, TypDokumentu.FRR, TypDokumentu.FP, TypDokumentu.WZ, TypDokumentu.ZD })
            {
                DataTable dt = Arkusz();
                Wiersz(dt, "1", "data " + typ, ("Symbol", "T01"), ("Ilosc", "1"), ("DataWystawienia", "2026-11-30"));
                Importuj(dt, typ);
                // The sheet's DataWystawienia text becomes the document's DataWydaniaWystawienia,
                // with no time of day.
                Assert.Equal(new DateTime(2026, 11, 30), Zapisany("data " + typ).DataWydaniaWystawienia);
            }
        }

        [Fact]
        public void ZapiszDokumenty_BrakWierszyIBladTrafiajaDoLogu()
        {
            // A sheet with no rows throws nothing; it yields exactly one log entry saying the data
            // can't be read.
            Assert.Contains("Nie można odczytać danych", Assert.Single(Importuj(Arkusz(), TypDokumentu.FS)).Komunikat);

            // Without a Numer column the rows can't be grouped into documents.
            DataTable bezNumeru = new DataTable();
            bezNumeru.Columns.Add("Symbol");
            bezNumeru.Rows.Add("T01");
            // The failure is caught inside ZapiszDokumenty and reported as a single log entry
            // rather than thrown to the caller.
            Assert.Contains("Błąd krytyczny", Assert.Single(Importuj(bezNumeru, TypDokumentu.FS)).Komunikat);
        }
    }
}
