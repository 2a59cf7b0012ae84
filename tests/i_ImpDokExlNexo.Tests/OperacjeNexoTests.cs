using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using i_ImpDokExlNexo.Models;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Dokumenty;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Slowniki;
using Xunit;
using Sfera = NexoHelperClass.Core.NexoHelperClass;
using Ustawienia = i_ImpDokExlNexo.Properties.Settings;

namespace i_ImpDokExlNexo.Tests
{
    /// <summary>The import's private steps: reading rows, numbers, and lookups over the Sfera stand-in.</summary>
    public class OperacjeNexoTests
    {
        /// <summary>
        /// Columns added by name alone are of type string, so every cell holds text, as in a read
        /// sheet.
        /// </summary>
        static DataTable Arkusz(params string[] kolumny)
        {
            DataTable dt = new DataTable();
            foreach (string k in kolumny)
                dt.Columns.Add(k);
            return dt;
        }

        /// <summary>
        /// The second argument is the row count passed to the import; Wiersze_LimitDemo shows when
        /// it limits the rows read.
        /// </summary>
        static List<PropertyClassAll> Czytaj(DataTable dt, int ileWierszy)
        {
            return (List<PropertyClassAll>)Prywatne.Nexo("ZamienDataTableNaObject", dt, ileWierszy);
        }

        [Fact]
        public void Wiersze_CzytaneWgNazwMapowania()
        {
            // Columns named as WyciaganieDanychWgMapingu aliases them; JM is not in the sheet.
            DataTable dt = Arkusz("Numer", "Nabywca", "Symbol", "Nazwa", "Ilosc", "CenaNetto", "DataOrginalu", "Orginal");
            dt.Rows.Add("FZ 1", "K01", "T01", "Śruba", "2", "1,50", "2024-05-01", "ORG/1");
            // "0,20" is asserted unchanged below, so reading rows copies text and parses no
            // numbers.
            dt.Rows.Add("FZ 1", "K01", "T02", "Nakrętka", "4", "0,20", "2024-05-01", "ORG/1");

            List<PropertyClassAll> wiersze = Czytaj(dt, dt.Rows.Count);

            // Lp numbers the rows from 1 in sheet order.
            Assert.Equal(new[] { 1, 2 }, wiersze.Select(w => w.Lp));
            PropertyClassAll w1 = wiersze[1];
            Assert.Equal(("FZ 1", "K01", "T02", "4", "0,20"), (w1.Numer, w1.Nabywca, w1.Symbol, w1.Ilosc, w1.CenaNetto));
            // The Nazwa and Orginal columns land in NazwaProduktu and Oryginal, so reading goes by
            // the mapping's aliases, not by plain property names.
            Assert.Equal("Nakrętka", w1.NazwaProduktu);
            Assert.Equal("2024-05-01", w1.DataOrginalu);
            Assert.Equal("ORG/1", w1.Oryginal);
            // A column absent from the sheet leaves the field null, not an empty text.
            Assert.Null(w1.JM);
        }

        [Fact]
        public void Wiersze_LimitDemo()
        {
            DataTable dt = Arkusz("Numer");
            dt.Rows.Add("A");
            dt.Rows.Add("B");
            dt.Rows.Add("C");
            // Settings.Default is shared by all tests, so the value is saved here and restored in
            // finally.
            bool demo = Ustawienia.Default.CzyDemo;
            try
            {
                Ustawienia.Default.CzyDemo = true;
                // With demo on, only the given count is read: 2 of the 3 rows. With it off, the
                // count is ignored and all 3 rows come back.
                Assert.Equal(new[] { "A", "B" }, Czytaj(dt, 2).Select(w => w.Numer));
                Ustawienia.Default.CzyDemo = false;
                Assert.Equal(new[] { "A", "B", "C" }, Czytaj(dt, 2).Select(w => w.Numer));
            }
            finally
            {
                Ustawienia.Default.CzyDemo = demo;
            }
        }

        [Fact]
        public void Liczby_KropkaPrzecinekTekstPusty()
        {
            // Under pl-PL, "1 234.50" gives 1234.50: the space is dropped and the dot is still
            // read as the decimal point.
            Assert.Equal(1234.50m, Prywatne.Nexo("ZamienStringNaDecimal", "1 234.50"));
            Assert.Equal(12.5m, Prywatne.Nexo("ZamienStringNaDecimal", "12,5"));
            // Text that is not a number, and empty text, give 0 instead of throwing.
            Assert.Equal(0m, Prywatne.Nexo("ZamienStringNaDecimal", "dwa"));
            Assert.Equal(0m, Prywatne.Nexo("ZamienStringNaDecimal", ""));
            // Where the dot is the decimal separator, a comma is not read as a thousands one.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            // Invoked directly rather than through Prywatne, which would reset the culture to
            // pl-PL and defeat the en-US case.
            Assert.Equal(12.5m, typeof(OperacjeNexo).GetMethod("ZamienStringNaDecimal", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { "12,5" }));
        }

        [Fact]
        public void Status_CzesciowaRezerwacjaPrzedPelna()
        {
            // DaneDomyslne holds the default status objects; the lookups must return these exact
            // instances.
            var domyslne = Sfera.Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
            // "Częściowa rezerwacja" also contains "rezerwacja", so this checks it is not taken
            // for the full reservation status.
            Assert.Same(domyslne.Sprzedaz_CzesciowaRezerwacjaDostawy, Prywatne.Nexo("ZnajdzStatusDokumentuSprzedazy", "Częściowa rezerwacja"));
            Assert.Same(domyslne.Sprzedaz_RezerwowaneDostawy, Prywatne.Nexo("ZnajdzStatusDokumentuSprzedazy", "Rezerwacja"));
            Assert.Same(domyslne.ZamowienieOdKlienta_CzesciowaRezerwacjaDostawy, Prywatne.Nexo("ZnajdzStatusDokumentuZamowienia", "Częściowa rezerwacja"));
            Assert.Same(domyslne.ZamowienieOdKlienta_RezerwacjaStanu, Prywatne.Nexo("ZnajdzStatusDokumentuZamowienia", "Rezerwacja stanu"));
        }

        [Fact]
        public void Status_NieznanyTekstDajeStatusTegoRodzaju()
        {
            var domyslne = Sfera.Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
            // Unknown text falls back to a status of the document's kind: BezRezerwacji for orders
            // and OdlozoneOdebranie for purchases.
            Assert.Same(domyslne.ZamowienieOdKlienta_BezRezerwacji, Prywatne.Nexo("ZnajdzStatusDokumentuZamowienia", "inny"));
            Assert.Same(domyslne.Zakup_OdlozoneOdebranie, Prywatne.Nexo("ZnajdzStatusDokumentuZakupu", "inny"));
        }

        [Fact]
        public void Kategoria_BezWzgleduNaWielkoscLiter()
        {
            KategoriaDokumentu hurt = new KategoriaDokumentu { Nazwa = "Hurt Północ" };
            Sfera.Sfera.PodajObiektTypu<IKategorieDokumentow>().Dane.Add(hurt);
            // The lookup text differs from the stored name only in case, including the Polish
            // capital P, and still matches the same object.
            Assert.Same(hurt, Prywatne.Nexo("ZnajdzKategorie", "HURT północ"));
        }

        [Fact]
        public void StawkaVat_PoSymbolu()
        {
            var stawki = Sfera.Sfera.PodajObiektTypu<IStawkiVat>().Dane;
            StawkaVat s23 = new StawkaVat { Symbol = "23", Stawka = 0.23m };
            // The 8% rate is added first, so taking the first rate would fail; the match must be
            // by Symbol.
            stawki.Add(new StawkaVat { Symbol = "8", Stawka = 0.08m });
            stawki.Add(s23);
            Assert.Same(s23, Prywatne.Nexo("ZnajdzStawkeVAT", "23"));
        }

        [Fact]
        public void Jednostka_PoSymbolu()
        {
            JednostkaMiary szt = new JednostkaMiary { Symbol = "szt" }, kg = new JednostkaMiary { Symbol = "kg" };
            Sfera.Sfera.PodajObiektTypu<IJednostkiMiar>().Dane.AddRange(new[] { szt, kg });
            JednostkaMiaryAsortymentu jSzt = new JednostkaMiaryAsortymentu { JednostkaMiary = szt };
            JednostkaMiaryAsortymentu jKg = new JednostkaMiaryAsortymentu { JednostkaMiary = kg };
            Sfera.Sfera.PodajObiektTypu<IJednostkiMiarAsortymentu>().Dane.AddRange(new[] { jSzt, jKg });
            // The symbol is matched through each assortment unit's JednostkaMiary; kg is second in
            // the list, so taking the first entry would fail.
            Assert.Same(jKg, Prywatne.Nexo("ZnajdzJednostkeMiaryAsortymentu", "kg"));
        }
    }
}
