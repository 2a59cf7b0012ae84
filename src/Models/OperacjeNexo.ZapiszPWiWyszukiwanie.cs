/*
 * Builds and saves one internal receipt document from a group of spreadsheet rows, and supplies
 * the lookups that turn cell text into business objects. ZapiszPW takes the header fields from the
 * first row only. It may reserve a number and checks reservation warnings, then adds one position
 * per row; a row that fails is logged and skipped, and the document is still saved. Every path
 * writes one outcome entry per row, adds the row count to the class's static iIleWczytano or
 * iIlePominieto counters, calls the status callback and hands the log to logiAktualizuj. The
 * Znajdz helpers mostly turn a failed lookup into null, while ZamienListeLogowNaString groups log
 * entries by line number into one text.
 */
using InsERT.Moria.Dokumenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Sfera;
using InsERT.Moria.Waluty;
using InsERT.Mox.ObiektyBiznesowe;
using i_ImpDokExlNexo.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using static i_ImpDokExlNexo.ViewModel.PageChooseFileExcel_ViewModel;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Slowniki;
using InsERT.Moria.Kasa;
using InsERT.Moria.DaneDomyslne;
using NexoHelperClass.Core;
using System.Windows;

namespace i_ImpDokExlNexo.Models
{
    public static partial class OperacjeNexo
    {
        /// <summary>
        /// Saves one document for the whole group in dane, so all rows share one outcome for the
        /// counters and the progress callback. dodawajNowy takes precedence over wymuszaj: a forced
        /// number is reserved only when dodawajNowy is false.
        /// </summary>
        static void ZapiszPW(List<PropertyClassAll> dane, AktualizujStatus status, AktualizujLogi logiAktualizuj, bool dodawajNowy, bool wymuszaj)
        {
            // Collects entries from every path and is delivered once, after the try/catch, through
            // logiAktualizuj.
            List<LogiZapisu> log = new List<LogiZapisu>();
            try
            {
                Uchwyt uchwyt = NexoHelperClass.Core.NexoHelperClass.Sfera;
                Konfiguracja konfiguracja = uchwyt.PodajObiektTypu<IKonfiguracje>().DaneDomyslne.PrzychodWewnetrzny;

                using (IPrzychodWewnetrzny dokument = uchwyt.PodajObiektTypu<IPrzychodyWewnetrzne>().Utworz(konfiguracja))
                {
                    // Header fields come from the first row, and the same fields in later rows are
                    // ignored. An empty list throws here; the outer catch then loops zero times,
                    // adds zero to the counter and reports status(0).
                    PropertyClassAll daneNaglowka = dane[0];
                    if (!string.IsNullOrEmpty(daneNaglowka.Magazyn))
                        dokument.Dane.Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Znajdz(daneNaglowka.Magazyn).Dane;
                    // The date is set only when the text passes the ZamienStringNaDataTime check;
                    // otherwise the document keeps the date it was created with.
                    if (!string.IsNullOrEmpty(daneNaglowka.DataWystawienia) && daneNaglowka.DataWystawienia.ZamienStringNaDataTime())
                        dokument.Dane.DataWydaniaWystawienia = Convert.ToDateTime(daneNaglowka.DataWystawienia);
                    if (dodawajNowy)
                    {
                    }
                    else if (wymuszaj)
                    {
                        // Convert.ToInt32 throws on text that is not a whole number, which lands
                        // in the outer catch and fails every row.
                        dokument.ZarezerwujNumer(Convert.ToInt32(daneNaglowka.Numer));
                    }
                    // An empty result means the number or reservation raised no warning. Any text
                    // skips building positions and is logged against every row.
                    string sprawdz = dokument.SprawdzOstrzezeniaRezerwacji();
                    if (string.IsNullOrEmpty(sprawdz))
                    {
                        if (!string.IsNullOrEmpty(daneNaglowka.Kategoria))
                            dokument.Dane.KategoriaDokumentu = daneNaglowka.Kategoria.ZnajdzKategorie();
                        if (!string.IsNullOrEmpty(daneNaglowka.Tytul))
                            dokument.Dane.Tytul = daneNaglowka.Tytul;
                        if (!string.IsNullOrEmpty(daneNaglowka.Podtytul))
                            dokument.Dane.Podtytul = daneNaglowka.Podtytul;
                        if (!string.IsNullOrEmpty(daneNaglowka.Uwagi))
                            dokument.Dane.Uwagi = daneNaglowka.Uwagi;
                        // Loads all cash stations and matches Symbol exactly, case included; with
                        // no match the field is set to null.
                        if (!string.IsNullOrEmpty(daneNaglowka.Stanowisko))
                            dokument.Dane.StanowiskoKasowe = uchwyt.PodajObiektTypu<IStanowiskaKasowe>().Dane.Wszystkie().ToList().Where(x => x.Symbol == daneNaglowka.Stanowisko).FirstOrDefault();
                        if (!string.IsNullOrEmpty(daneNaglowka.Odebral))
                            dokument.Dane.Odebral = daneNaglowka.Odebral;


                        for (int i = 0; i < dane.Count; i++)
                        {
                            PozycjaDokumentu poz = null;
                            try
                            {
                                Asortyment asortyment = null;
                                // Symbol is tried first because it is the primary key of the
                                // lookup chain.
                                if (!string.IsNullOrEmpty(dane[i].Symbol)) asortyment = dane[i].Symbol.Asortyment_Szukaj(NexoRozpoznajTowarPo.Symbol);
                                // If the Symbol lookup fails, supplier symbol, barcode and name are
                                // tried in that order, each one that is filled, until one finds the
                                // product.
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].SymbolUDostawcy)) asortyment = dane[i].SymbolUDostawcy.Asortyment_Szukaj(NexoRozpoznajTowarPo.SymbolDostawcy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].KodKreskowy)) asortyment = dane[i].KodKreskowy.Asortyment_Szukaj(NexoRozpoznajTowarPo.KodKreskowy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].NazwaProduktu)) asortyment = dane[i].NazwaProduktu.Asortyment_Szukaj(NexoRozpoznajTowarPo.Nazwa);
                                // The quantity is parsed once and reused both for the position and
                                // for the delivery split below.
                                decimal ilosc = dane[i].Ilosc.ZamienStringNaDecimal();
                                // An empty JM cell, or a unit the lookup cannot resolve, leaves
                                // jedn null so the product's sales unit is used.
                                JednostkaMiaryAsortymentu jedn = !string.IsNullOrEmpty(dane[i].JM) ? dane[i].JM.ZnajdzJednostkeMiaryAsortymentu() : null;

                                if (asortyment != null)
                                {
                                    // poz is assigned here so that a later failure in this row can
                                    // remove the position in the catch.
                                    poz = dokument.Pozycje.Dodaj(asortyment, ilosc, jedn != null ? jedn : asortyment.JednostkaSprzedazy);
                                    if (!string.IsNullOrEmpty(dane[i].OpisPozycji))
                                        poz.Opis = dane[i].OpisPozycji;
                                    if (!string.IsNullOrEmpty(dane[i].MagazynPozycji))
                                        poz.Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Znajdz(dane[i].MagazynPozycji).Dane;
                                    // When both prices are filled, the gross price is assigned
                                    // after the net price.
                                    if (!string.IsNullOrEmpty(dane[i].CenaNetto))
                                        poz.Cena.NettoPoRabacie = dane[i].CenaNetto.ZamienStringNaDecimal();
                                    if (!string.IsNullOrEmpty(dane[i].CenaBrutto))
                                        poz.Cena.BruttoPoRabacie = dane[i].CenaBrutto.ZamienStringNaDecimal();
                                    if (!string.IsNullOrEmpty(dane[i].RabatProcentowy))
                                    {
                                        decimal rabat = dane[i].RabatProcentowy.ZamienStringNaDecimal();
                                        // Values above 1 are read as percent and values up to 1 as
                                        // a fraction: "23" becomes 0.23, "0.5" stays 0.5 and "1"
                                        // stays 1.
                                        poz.Cena.RabatProcent = rabat > 1 ? rabat / 100 : rabat;
                                    }
                                    // An unknown VAT symbol throws, so the row's catch removes the
                                    // position and logs the error.
                                    if (!string.IsNullOrEmpty(dane[i].StawkaVAT))
                                        poz.StawkaVat = dane[i].StawkaVAT.ZnajdzStawkeVAT();

                                    // A delivery code forces the whole quantity onto one delivery:
                                    // every split line is zeroed first, and then the line whose
                                    // KodDostawy matches gets the full quantity.
                                    if (!string.IsNullOrEmpty(dane[i].KodDostawy))
                                    {
                                        var dokumentZRozbiciem = (IDokumentZRozbiciem)dokument;
                                        var rozbicie = dokumentZRozbiciem.RozpocznijRozbicie(poz) as IRozbiciePozycjiRozchodowe;
                                        var pozycjeRoz = rozbicie.Pozycje.ToList();
                                        for (int j = 0; j < pozycjeRoz.Count; j++)
                                        {
                                            // Zeroing first matters because the split may already
                                            // have spread the quantity over several deliveries.
                                            rozbicie.Pozycje.ToList()[j].Ilosc = 0;
                                        }
                                        (rozbicie.Pozycje.Where(p => p.KodDostawy == dane[i].KodDostawy).FirstOrDefault() ?? throw new Exception("Brak dostawy o kodzie " + dane[i].KodDostawy)).Ilosc = ilosc;
                                        // A missing code throws before this call. The split is
                                        // then left unfinished, and the catch removes the
                                        // position.
                                        rozbicie.ZakonczRozbicie();
                                    }
                                }
                                else
                                {
                                    // With no product found, the row becomes a one-off service
                                    // named after the product name, or after the row number when
                                    // that is empty. JM is passed as raw text here, not as a
                                    // resolved unit.
                                    dokument.Pozycje.DodajUslugeJednorazowa(string.IsNullOrEmpty(dane[i].NazwaProduktu) ? $"Usługa jednorazowa dla pozycji {dane[i].Lp} z Excel" : dane[i].NazwaProduktu, ilosc, dane[i].JM, dane[i].OpisPozycji);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A position already added for this row is taken off again.
                                if (poz != null)
                                    dokument.Pozycje.Usun(poz);
                                // The row keeps its Lp, so ZamienListeLogowNaString can group this
                                // error with the save outcome logged later for the same line.
                                LogiZapisu x = new LogiZapisu { LP = dane[i].Lp, Komunikat = $"\u00A0\u200C Błąd dodawania asortymentu do pozycji: {ex.Message}" };
                                log.Add(x);
                            }
                        }
                        // Saving runs even if some rows failed, so the document can hold fewer
                        // positions than there are rows.
                        if (!dokument.Zapisz())
                        {
                            dokument.WypiszBledy();
                            // The error text is read after WypiszBledy, and the same text is
                            // logged against every row.
                            string bledy = Rozszerzenia.getBledy();
                            for (int i = 0; i < dane.Count; i++)
                            {
                                LogiZapisu x = new LogiZapisu { LP = dane[i].Lp, Komunikat = $"\u00A0\u200C Błąd zapisu dokumentu: {bledy}" };
                                log.Add(x);
                            }
                            // On a failed save the whole group counts as skipped, including rows
                            // that had been added without error.
                            iIlePominieto += dane.Count;
                        }
                        else
                        {
                            for (int i = 0; i < dane.Count; i++)
                            {
                                // Every row gets the success entry with the full signature,
                                // including rows that already logged their own failure.
                                LogiZapisu x = new LogiZapisu { LP = dane[i].Lp, Komunikat = $"\u00A0\u200C Zapis dokumentu {dokument.Dane.NumerWewnetrzny.PelnaSygnatura}" + " poprawny" };
                                log.Add(x);
                            }
                            iIleWczytano += dane.Count;
                        }
                    }
                    else
                    {
                        // The document is not saved on this path; nothing built so far is kept.
                        dokument.Dispose();
                        for (int i = 0; i < dane.Count; i++)
                        {
                            LogiZapisu x = new LogiZapisu { LP = dane[i].Lp, Komunikat = $"\u00A0\u200C Błąd zapisu dokumentu: {sprawdz}" };
                            log.Add(x);
                        }
                        iIlePominieto += dane.Count;
                    }
                    // Progress advances by the full row count whatever the outcome, in the outer
                    // catch too.
                    status(dane.Count);
                }
            }
            catch (Exception ex)
            {
                for (int i = 0; i < dane.Count; i++)
                {
                    // Reached for failures outside the per-row catch, such as an empty list, a bad
                    // forced number or a failed document creation. Every row then gets the same
                    // message.
                    LogiZapisu x = new LogiZapisu { LP = dane[i].Lp, Komunikat = $"\u00A0\u200C Błąd krytyczny zapisu dokumentu: {ex.Message}" };
                    log.Add(x);

                }
                iIlePominieto += dane.Count;
                // Keeps progress moving by the same count as the normal path.
                status(dane.Count);
            }
            logiAktualizuj(log);
        }
        /// <summary>
        /// Any exception from the contractor search is swallowed, leaving podmiot null and
        /// returning false. A search that finds nothing gives the same result.
        /// </summary>
        static bool ZnajdzPodmiot(string fraza, out Podmiot podmiot)
        {
            bool czyZnaleziono = false;
            podmiot = null;
            try
            {
                podmiot = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(fraza);
                czyZnaleziono = podmiot != null;
            }
            catch { }
            return czyZnaleziono;
        }
        static Waluta ZnajdzWalute(this string symbol)
        {
            Waluta waluta = null;
            // pln domyslna, upewnij się ze jest
            try
            {
                // Empty or null input is looked up as "PLN"; a failed lookup returns null.
                if (string.IsNullOrEmpty(symbol)) symbol = "PLN";
                waluta = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IWaluty>().Znajdz(symbol).Dane;
            }
            catch { }
            return waluta;
        }

        /// <summary>
        /// Empty input is looked up as "szt". The unit of measure is found first, then the product
        /// unit built on it; a failure at either step returns null.
        /// </summary>
        static JednostkaMiaryAsortymentu ZnajdzJednostkeMiaryAsortymentu(this string symbol)
        {
            JednostkaMiaryAsortymentu jednostkaMiary = null;
            try
            {
                if (string.IsNullOrEmpty(symbol)) symbol = "szt";
                var jm = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IJednostkiMiar>().Znajdz(symbol).Dane;
                jednostkaMiary = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IJednostkiMiarAsortymentu>().ZnajdzJednostkeMiary(jm);
            }
            catch { }
            return jednostkaMiary;
        }
        /// <summary>
        /// An unknown symbol throws, so the row's catch logs it.
        /// </summary>
        static StawkaVat ZnajdzStawkeVAT(this string symbol)
        {
            StawkaVat stawkaVat = null;
            try
            {
                stawkaVat = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IStawkiVat>().Znajdz(symbol).Dane;
            }
            catch { throw new Exception("Brak stawki VAT o symbolu " + symbol); }
            return stawkaVat;
        }

        static TransakcjaHandlowa ZnajdzTransakcjeHandlowa(this string symbol)
        {
            // Loads all trade transactions and takes the first whose Symbol or Nazwa equals the
            // text exactly. Any exception in either step leaves th null.
            TransakcjaHandlowa th = null;
            try
            {
                var transakcja = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<ITransakcjeHandlowe>().Dane.Wszystkie().ToList().Where(x => x.Symbol == symbol || x.Nazwa == symbol).FirstOrDefault();
                th = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<ITransakcjeHandlowe>().Znajdz(transakcja).Dane;
            }
            catch
            {
            }
            return th;
        }
        static StatusDokumentu ZnajdzStatusDokumentuZamowienia(this string status)
        {
            // Lowering happens outside the try, so a null status throws to the caller instead of
            // returning null. Checks use Contains and run top to bottom, so earlier branches win
            // when several words fit: the partial and stock checks come before "rezerwacja", as in
            // the sales mapping. Text that matches no branch gets the final default, an order without
            // reservation.
            status = status.ToLower();
            StatusDokumentu statusDokumentu = null;
            try
            {
                var domyslne = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                // Example: "częściowa rezerwacja" misses "a" and "b", then matches the c branch by
                // Contains, before the r branch could catch it through "rezerwacja". "pelna
                // rezerwacja" reaches the r branch, and "rezerwacja stanu" stops at s.
                if (status == "a" || status.Contains("anulowane")) statusDokumentu = domyslne.ZamowienieOdKlienta_Anulowane;
                else if (status == "b" || status == "bez rezerwacji" || status.Contains("bezrezerwacji") || status.Contains("rezerawacja")) statusDokumentu = domyslne.ZamowienieOdKlienta_BezRezerwacji;
                else if (status == "c" || status.Contains("czesciowa rezerwacja") || status.Contains("częściowa rezerwacja")) statusDokumentu = domyslne.ZamowienieOdKlienta_CzesciowaRezerwacjaDostawy;
                else if (status == "s" || status.Contains("rezerwacja stanu") || status.Contains("rezerwacjastanu")) statusDokumentu = domyslne.ZamowienieOdKlienta_RezerwacjaStanu;
                else if (status == "r" || status.Contains("pelna rezerwacja") || status.Contains("rezerwacja")) statusDokumentu = domyslne.ZamowienieOdKlienta_RezerwacjaDostawy;
                else if (status == "z" || status.Contains("zrealizowane") || status.Contains("zrealizowane")) statusDokumentu = domyslne.ZamowienieOdKlienta_Zamkniete;
                else statusDokumentu = domyslne.ZamowienieOdKlienta_BezRezerwacji;
            }
            catch { }
            return statusDokumentu;
        }
        /// <summary>
        /// Maps a sales status code or phrase, checked top to bottom on lowered text.
        /// Contains("bez") is in the first branch, so "bez rezerwacji" becomes a sale without
        /// release; anything unmatched becomes postponed execution. A null status throws at the
        /// lowering call.
        /// </summary>
        static StatusDokumentu ZnajdzStatusDokumentuSprzedazyOld(this string status)
        {
            status = status.ToLower();
            StatusDokumentu statusDokumentu = null;
            try
            {
                var domyslne = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                if (status == "b" || status.Contains("bezwydania") || status.Contains("bez") || status.Contains("blokada")) statusDokumentu = domyslne.Sprzedaz_BezWydania;
                else if (status == "c" || status == "cr" || status.Contains("czesciowarezerwacja") || status.Contains("częściowarezerwacja")) statusDokumentu = domyslne.Sprzedaz_CzesciowaRezerwacjaDostawy;
                else if (status == "n" || status.Contains("niepelne") || status.Contains("niepełne")) statusDokumentu = domyslne.Sprzedaz_NiepelneWydanie;
                else if (status == "r" || status.Contains("rezerwowanie") || status.Contains("rezerwowane")) statusDokumentu = domyslne.Sprzedaz_RezerwowaneDostawy;
                else if (status == "u" || status.Contains("uniewazniona") || status.Contains("unieważniona")) statusDokumentu = domyslne.Sprzedaz_Uniewazniona;
                else if (status == "w" || status.Contains("wydano") || status.Contains("wykonano")) statusDokumentu = domyslne.Sprzedaz_WydanoWykonano;
                else if (status == "o" || status.Contains("odlozone") || status.Contains("odłożone")) statusDokumentu = domyslne.Sprzedaz_OdlozoneWykonanie;
                else statusDokumentu = domyslne.Sprzedaz_OdlozoneWykonanie;
            }
            catch { }
            return statusDokumentu;
        }
        /// <summary>
        /// Maps a production order status. "do realizacji" matches the first branch, and
        /// "zrealizowane" or any text containing "realizowane" gives the received-goods status.
        /// Unmatched text, including the empty string, falls to released goods; a null status
        /// throws.
        /// </summary>
        static StatusDokumentu ZnajdzStatusDokumentuZlecenia(this string status)
        {
            status = status.ToLower();
            StatusDokumentu statusDokumentu = null;
            try
            {
                var domyslne = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                if (status == "d" || status.Contains("do realizacji")) statusDokumentu = domyslne.ZlecenieProdukcyjne_DoRealizacji;
                else if (status == "z" || status == "zrealizowane" || status.Contains("realizowane")) statusDokumentu = domyslne.ZlecenieProdukcyjne_PrzyjetyTowar;
                else if (status == "a" || status.Contains("anulowane")) statusDokumentu = domyslne.ZlecenieProdukcyjne_Uniewazniony;
                else statusDokumentu = domyslne.ZlecenieProdukcyjne_WydanyTowar;
            }
            catch { }
            return statusDokumentu;
        }
        /// <summary>
        /// Maps a sales status code or phrase, checked top to bottom on lowered text. "częściowa"
        /// is checked before "rezerwacja", so "częściowa rezerwacja" gives partial reservation,
        /// while "w" or "wydany" gives released. Unmatched text becomes postponed execution, and a
        /// null status throws at the lowering call.
        /// </summary>
        static StatusDokumentu ZnajdzStatusDokumentuSprzedazy(this string status)
        {
            status = status.ToLower();
            StatusDokumentu statusDokumentu = null;
            try
            {
                var domyslne = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                if (status == "b" || status.Contains("blokada")) statusDokumentu = domyslne.Sprzedaz_BezWydania;
                else if (status == "c" || status == "czesciowa" || status.Contains("częściowa") || status.Contains("częściowarezerwacja")) statusDokumentu = domyslne.Sprzedaz_CzesciowaRezerwacjaDostawy;
                else if (status == "r" || status.Contains("pelna rezerwacja") || status.Contains("rezerwacja")) statusDokumentu = domyslne.Sprzedaz_RezerwowaneDostawy;
                else if (status == "w" || status.Contains("wydany") || status.Contains("wykonane")) statusDokumentu = domyslne.Sprzedaz_WydanoWykonano;
                else if (status == "o" || status.Contains("odlozone") || status.Contains("odłożone")) statusDokumentu = domyslne.Sprzedaz_OdlozoneWykonanie;
                else statusDokumentu = domyslne.Sprzedaz_OdlozoneWykonanie;
            }
            catch { }
            return statusDokumentu;
        }
        /// <summary>
        /// Maps an inter-warehouse release status with the same order as the sales mapping, but has
        /// no blocked branch; "b" therefore falls to the postponed default. A null status throws at
        /// the lowering call.
        /// </summary>
        static StatusDokumentu ZnajdzStatusDokumentuWydania(this string status)
        {
            status = status.ToLower();
            StatusDokumentu statusDokumentu = null;
            try
            {
                var domyslne = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                if (status == "c" || status == "czesciowa" || status.Contains("częściowa") || status.Contains("częściowarezerwacja")) statusDokumentu = domyslne.WydanieMiedzymagazynowe_CzescioweRezerwowanieDostawy;
                else if (status == "r" || status.Contains("pelna rezerwacja") || status.Contains("rezerwacja")) statusDokumentu = domyslne.WydanieMiedzymagazynowe_RezerwowanieDostawy;
                else if (status == "w" || status.Contains("wydany") || status.Contains("wykonane")) statusDokumentu = domyslne.WydanieMiedzymagazynowe_WydanoTowar;
                else if (status == "o" || status.Contains("odlozone") || status.Contains("odłożone")) statusDokumentu = domyslne.WydanieMiedzymagazynowe_Odlozone;
                else statusDokumentu = domyslne.WydanieMiedzymagazynowe_Odlozone;
            }
            catch { }
            return statusDokumentu;
        }
        static StatusDokumentu ZnajdzStatusDokumentuZakupu(this string status)
        {
            // Lowering is outside the try, so null input throws. Unmatched text falls to the final
            // default, a purchase with postponed receipt.
            status = status.ToLower();
            StatusDokumentu statusDokumentu = null;
            try
            {
                var domyslne = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                // Example: "P" is lowered to "p" and gives received. "przyjęty towar" reaches the
                // same branch through Contains, while "blokada" gives purchase without receipt.
                if (status == "b" || status.Contains("blokada")) statusDokumentu = domyslne.Zakup_BezPrzyjecia;
                else if (status == "p" || status.Contains("przyjety") || status.Contains("przyjęty")) statusDokumentu = domyslne.Zakup_PrzyjetoOdebrano;
                else if (status == "o" || status.Contains("odłożenie") || status.Contains("odlozenie")) statusDokumentu = domyslne.Zakup_OdlozoneOdebranie;
                else statusDokumentu = domyslne.Zakup_OdlozoneOdebranie;
            }
            catch { }
            return statusDokumentu;
        }
        /// <summary>
        /// Compares names case-insensitively against all document categories and returns the first
        /// match. No match, or any exception, returns null, which leaves the category unset in
        /// ZapiszPW.
        /// </summary>
        static KategoriaDokumentu ZnajdzKategorie(this string nazwa)
        {
            KategoriaDokumentu kat = null;
            try
            {
                kat = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IKategorieDokumentow>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == nazwa.ToLower()).FirstOrDefault();
            }
            catch { }
            return kat;
        }
        /// <summary>
        /// Builds one text from the log, ordered by line number. For entries 3 "A", 1 "B" and 3 "C"
        /// it gives "Numer linii 1. B. \nNumer linii 3. A. \nC. \n". The line prefix appears only
        /// once per number, and entries keep their log order within a line.
        /// </summary>
        static string ZamienListeLogowNaString(List<LogiZapisu> log)
        {
            string komunikat = "";
            try
            {
                // Distinct after OrderBy keeps the ascending order, so each line number is
                // processed once.
                List<int> listaLP = log.Select(x => x.LP).OrderBy(x => x).Distinct().ToList();
                for (int i = 0; i < listaLP.Count; i++)
                {
                    List<LogiZapisu> listaDlaLp = log.Where(x => x.LP == listaLP[i]).ToList();
                    string wpis = "";
                    for (int j = 0; j < listaDlaLp.Count; j++)
                    {
                        if (j == 0) wpis = $"Numer linii {listaDlaLp[j].LP}. {listaDlaLp[j].Komunikat}. \n";
                        else wpis += $"{listaDlaLp[j].Komunikat}. \n";
                    }
                    komunikat += wpis;
                }
            }
            catch { }
            return komunikat;
        }


        /// <summary>
        /// Spaces are removed and case is ignored: " True " and "1" give true, while "yes" and "0"
        /// give false. A null input throws at ToLower and is caught, returning false.
        /// </summary>
        static bool ZamienStringNaBool(string wartosc)
        {
            bool b = false;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (!string.IsNullOrEmpty(wartosc))
                    b = wartosc == "1" || wartosc == "true";
            }
            catch { }
            return b;
        }


    }
}
