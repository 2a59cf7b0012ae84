/*
 * Builds one customer order from a group of imported rows and saves it through the Sfera handle.
 * The first row supplies the header and payment data, and every row supplies one position. The
 * order is filled with dates, an optional reserved number, parties and text fields, then
 * positions, payments and a save attempt. Each outcome becomes one log entry per row and raises
 * iIleWczytano or iIlePominieto by the row count. The caller learns of progress through the status
 * callback and gets all entries through a single call of the log callback at the end.
 */
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Numeracja;
using InsERT.Moria.Sfera;
using InsERT.Mox.ObiektyBiznesowe;
using NexoHelperClass.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using i_ImpDokExlNexo.Properties;
using static i_ImpDokExlNexo.ViewModel.PageChooseFileExcel_ViewModel;

namespace i_ImpDokExlNexo.Models
{
    public static partial class OperacjeNexo
    {
        /// <summary>
        /// dane must hold at least one row. An empty list makes dane[0] throw, and the outer catch
        /// handles it. That catch loops over zero rows, so no entries are written, status(0) is
        /// reported and an empty log list is passed on. dodawajNowy and wymuszaj together decide
        /// only whether a number from the file is reserved.
        /// </summary>
        private static void ZapiszZK(List<PropertyClassAll> dane, AktualizujStatus status, AktualizujLogi logiAktualizuj, bool dodawajNowy, bool wymuszaj)
        {
            // Entries from every branch gather here, including row failures, save errors and
            // critical failures. They are handed over together at the end.
            List<LogiZapisu> logi = new List<LogiZapisu>();
            try
            {
                Uchwyt sfera = NexoHelperClass.Core.NexoHelperClass.Sfera;

                // The using block disposes the order on every exit path, including exceptions that
                // go to the outer catch.
                using (var dokument = sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IZamowieniaOdKlientow>().UtworzZamowienieOdKlienta())
                {
                    // Header fields are read only from the first row. The same fields in later
                    // rows are ignored.
                    PropertyClassAll daneNaglowka = dane[0];

                    if (!string.IsNullOrEmpty(daneNaglowka.DataWystawienia))
                    {
                        // A date is set only when ZamienStringNaDataTime accepts the text.
                        // Otherwise the document keeps its own value. The same guard applies to
                        // the next two dates.
                        if (ZamienStringNaDataTime(daneNaglowka.DataWystawienia)) dokument.Dane.DataWprowadzenia = Convert.ToDateTime(daneNaglowka.DataWystawienia);
                    }
                    if (!string.IsNullOrEmpty(daneNaglowka.DataOrginalu))
                    {
                        if (ZamienStringNaDataTime(daneNaglowka.DataOrginalu)) dokument.Dane.DataWydaniaWystawienia = Convert.ToDateTime(daneNaglowka.DataOrginalu);
                    }
                    if (!string.IsNullOrEmpty(daneNaglowka.TerminRealizacji))
                    {
                        if (ZamienStringNaDataTime(daneNaglowka.TerminRealizacji)) dokument.Dane.TerminRealizacji = Convert.ToDateTime(daneNaglowka.TerminRealizacji);
                    }

                    // No number is reserved when adding new, so numbering is left to the document.
                    // A reservation happens only when dodawajNowy is false and wymuszaj is true. A
                    // non-numeric Numer makes Convert.ToInt32 throw, and the whole group then
                    // fails as critical.
                    if (dodawajNowy)
                    {

                    }
                    else if (wymuszaj)
                    {
                        dokument.ZarezerwujNumer(Convert.ToInt32(daneNaglowka.Numer));
                    }

                    // Any non-empty warning text blocks the whole order. The else branch writes
                    // that text for every row.
                    string bledyHeader = dokument.SprawdzOstrzezeniaRezerwacji();

                    if (string.IsNullOrEmpty(bledyHeader))
                    {
                        // One variable serves all three party lookups. A party is assigned only
                        // when ZnajdzPodmiot succeeds, so an unknown name leaves that field as it
                        // was.
                        Podmiot podmiot;
                        if (!string.IsNullOrEmpty(daneNaglowka.Zamawiajacy))
                        {
                            if (ZnajdzPodmiot(daneNaglowka.Zamawiajacy, out podmiot)) dokument.Dane.Podmiot = podmiot;
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.Odbiorca))
                        {
                            if (ZnajdzPodmiot(daneNaglowka.Odbiorca, out podmiot)) dokument.Dane.Odbiorca = podmiot;
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.Nabywca))
                        {
                            if (ZnajdzPodmiot(daneNaglowka.Nabywca, out podmiot)) dokument.Dane.NabywcaSprzedawca = podmiot;
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.Oryginal))
                        {
                            dokument.Dane.NumerZewnetrzny = daneNaglowka.Oryginal;
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.Transakcja))
                        {
                            // Unlike the parties, transaction, status and category are assigned
                            // whatever their lookup returns.
                            dokument.Dane.TransakcjaHandlowa = ZnajdzTransakcjeHandlowa(daneNaglowka.Transakcja);
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.StatusDokumentu))
                        {
                            dokument.Dane.StatusDokumentu = ZnajdzStatusDokumentuZamowienia(daneNaglowka.StatusDokumentu);
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.Kategoria))
                        {
                            dokument.Dane.KategoriaDokumentu = ZnajdzKategorie(daneNaglowka.Kategoria);
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.Tytul))
                        {
                            dokument.Dane.Tytul = daneNaglowka.Tytul;
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.Podtytul))
                        {
                            dokument.Dane.Podtytul = daneNaglowka.Podtytul;
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.Uwagi))
                        {
                            dokument.Dane.Uwagi = daneNaglowka.Uwagi;
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.Odebral))
                        {
                            dokument.Dane.Odebral = daneNaglowka.Odebral;
                        }

                        // The loop starts at 0, so the header row also yields the first position.
                        for (int i = 0; i < dane.Count; i++)
                        {
                            // This is declared outside the try so the catch can remove a position
                            // that was added before a later step failed.
                            PozycjaDokumentu nowaPozycja = null;
                            try
                            {
                                // The symbol is tried first. When it finds nothing, supplier
                                // symbol, barcode and name are tried in that order, each one that
                                // is filled, until one finds the product.
                                Asortyment asortyment = (!string.IsNullOrEmpty(dane[i].Symbol)) ?

                                        NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].Symbol, NexoRozpoznajTowarPo.Symbol)

                                        : null;

                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].SymbolUDostawcy))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].SymbolUDostawcy, NexoRozpoznajTowarPo.SymbolDostawcy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].KodKreskowy))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].KodKreskowy, NexoRozpoznajTowarPo.KodKreskowy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].NazwaProduktu))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].NazwaProduktu, NexoRozpoznajTowarPo.Nazwa);
                                // The quantity is parsed before the product check. If parsing
                                // throws, the row goes to the catch with nothing added.
                                decimal ilosc = ZamienStringNaDecimal(dane[i].Ilosc);

                                // When no unit is given or none is found, the product's sales unit
                                // is used when the position is added.
                                JednostkaMiaryAsortymentu jm = (!string.IsNullOrEmpty(dane[i].JM)) ? ZnajdzJednostkeMiaryAsortymentu(dane[i].JM) : null;

                                if (asortyment != null)
                                {
                                    nowaPozycja = dokument.Pozycje.Dodaj(asortyment, ilosc, jm ?? asortyment.JednostkaSprzedazy);
                                    if (!string.IsNullOrEmpty(dane[i].OpisPozycji))
                                        nowaPozycja.Opis = dane[i].OpisPozycji;
                                    if (!string.IsNullOrEmpty(dane[i].MagazynPozycji))
                                        nowaPozycja.Magazyn = sfera.PodajObiektTypu<InsERT.Moria.ModelOrganizacyjny.IMagazyny>().Znajdz(dane[i].MagazynPozycji).Dane;
                                    if (!string.IsNullOrEmpty(dane[i].CenaNetto))
                                        nowaPozycja.Cena.NettoPoRabacie = ZamienStringNaDecimal(dane[i].CenaNetto);
                                    if (!string.IsNullOrEmpty(dane[i].CenaBrutto))
                                        nowaPozycja.Cena.BruttoPoRabacie = ZamienStringNaDecimal(dane[i].CenaBrutto);
                                    if (!string.IsNullOrEmpty(dane[i].RabatProcentowy))
                                    {
                                        decimal rabatProcentowy = ZamienStringNaDecimal(dane[i].RabatProcentowy);
                                        // Values above 1 are read as percents and values up to 1
                                        // as fractions. For example, 15 becomes 0.15, 0.15 stays
                                        // 0.15, and 1 stays 1, which is a full discount.
                                        nowaPozycja.Cena.RabatProcent = rabatProcentowy > 1 ? rabatProcentowy / 100 : rabatProcentowy;
                                    }
                                    if (!string.IsNullOrEmpty(dane[i].StawkaVAT))
                                    {
                                        nowaPozycja.StawkaVat = ZnajdzStawkeVAT(dane[i].StawkaVAT);
                                    }
                                    if (!string.IsNullOrEmpty(dane[i].KodDostawy))
                                    {
                                        // The position is split by delivery. Every part is set to
                                        // zero, and then the full quantity goes to the part with
                                        // the given delivery code. For example, a quantity of 5
                                        // with deliveries A and B and code B leaves A at 0 and B
                                        // at 5. An unknown code throws, so the row is dropped.
                                        InsERT.Moria.Dokumenty.Logistyka.IRozbiciePozycjiRozchodowe rozbiciePozycji = ((IDokumentZRozbiciem)dokument).RozpocznijRozbicie(nowaPozycja) as IRozbiciePozycjiRozchodowe;
                                        var pozycjeRozbicia = rozbiciePozycji.Pozycje.ToList();
                                        for (int jj = 0; jj < pozycjeRozbicia.Count; jj++)
                                        {
                                            rozbiciePozycji.Pozycje.ToList()[jj].Ilosc = decimal.Zero;
                                        }
                                        (rozbiciePozycji.Pozycje.Where(p => p.KodDostawy == dane[i].KodDostawy).FirstOrDefault() ?? throw new Exception("Brak dostawy o kodzie " + dane[i].KodDostawy)).Ilosc = ilosc;
                                        rozbiciePozycji.ZakonczRozbicie();
                                    }
                                }
                                else
                                {
                                    // A row with no matching product becomes a one-time service.
                                    // Its name comes from NazwaProduktu, or from a text built with
                                    // the row's Lp. The raw JM text and description are passed as
                                    // they are.
                                    dokument.Pozycje.DodajUslugeJednorazowa(string.IsNullOrEmpty(dane[i].NazwaProduktu) ? $"Usługa jednorazowa dla pozycji {dane[i].Lp} z Excel" : dane[i].NazwaProduktu, ilosc, dane[i].JM, dane[i].OpisPozycji);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing row is logged and left out, but the order is still
                                // saved with the other rows. After a successful save this row also
                                // gets the success entry.
                                // A position already added for this row is taken off again.
                                if (nowaPozycja != null)
                                    dokument.Pozycje.Usun(nowaPozycja);
                                LogiZapisu log = new LogiZapisu
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = $" Błąd dodawania asortymentu do pozycji: {ex.Message}"
                                };
                                logi.Add(log);
                            }
                        }

                        // This stays 0 unless a positive amount with a known form is added. It is
                        // subtracted from the deferred payment below.
                        decimal zaplaconoTeraz = 0;
                        if (!string.IsNullOrEmpty(daneNaglowka.PlatneTeraz))
                        {

                            // The form name is matched without regard to letter case, and the
                            // first match wins. When no form matches, no immediate payment is
                            // added.
                            InsERT.Moria.ModelDanych.FormaPlatnosci formaPlatnosci = sfera.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == daneNaglowka.PlatneTeraz.ToLower()).FirstOrDefault();

                            decimal kwota = 0;
                            // An amount that cannot be parsed is ignored and kwota stays 0. That
                            // case adds the payment with no amount.
                            try
                            {
                                kwota = ZamienStringNaDecimal(daneNaglowka.PlatneTerazKwota);
                            }
                            catch { }

                            // The assignment inside the argument records the amount and passes it
                            // in one step.
                            if (formaPlatnosci != null && kwota > 0)
                                dokument.Platnosci.DodajPlatnoscNatychmiastowa(formaPlatnosci, zaplaconoTeraz = kwota);
                            else if (formaPlatnosci != null)
                                dokument.Platnosci.DodajPlatnoscNatychmiastowa(formaPlatnosci);
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.Odroczone))
                        {
                            InsERT.Moria.ModelDanych.FormaPlatnosci formaPlatnosci = sfera.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == daneNaglowka.Odroczone.ToLower()).FirstOrDefault();

                            // Each VAT group adds net plus net × rate and is rounded to 2 places
                            // before summing. For example, 100.00 at 0.23 gives 123.00 and 50.00
                            // at 0.08 gives 54.00, so the total is 177.00.
                            var pozycjeGrupowaneWgVat = dokument.Dane.Pozycje.GroupBy(x => x.StawkaVat);

                            decimal sumaBrutto = pozycjeGrupowaneWgVat
                                    .Select(grupa =>
                                    {
                                        // The net value after discount is summed per rate. The
                                        // rate is used directly as a multiplier.
                                        decimal sumaNettoWgVAt = grupa.Sum(pozycja => pozycja.Wartosc.NettoPoRabacie);
                                        decimal kwotaVat = sumaNettoWgVAt * grupa.Key.Stawka;
                                        return Math.Round(sumaNettoWgVAt + kwotaVat, 2);
                                    }).Sum();

                            // No deferred payment for an unknown form, as for the immediate one. It
                            // pays what the immediate payment leaves to pay.
                            if (formaPlatnosci != null)
                                dokument.Platnosci.DodajPlatnoscOdroczona(formaPlatnosci, sumaBrutto - zaplaconoTeraz);
                        }
                        // The default cash payment applies only when both payment fields are
                        // empty. A filled field whose form is not found gets no fallback.
                        if (string.IsNullOrEmpty(daneNaglowka.PlatneTeraz) && string.IsNullOrEmpty(daneNaglowka.Odroczone))
                        {
                            InsERT.Moria.ModelDanych.FormaPlatnosci formaPlatnosci = sfera.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().DaneDomyslne.GotowkaPLN;
                            dokument.Platnosci.DodajPlatnoscNatychmiastowa(formaPlatnosci);
                        }

                        // When the save fails, WypiszBledy runs first. Then Rozszerzenia.getBledy
                        // supplies the text, and every row gets the same message.
                        if (!dokument.Zapisz())
                        {
                            dokument.WypiszBledy();
                            string errorMessage = Rozszerzenia.getBledy();
                            for (int jj = 0; jj < dane.Count; jj++)
                            {
                                LogiZapisu log = new LogiZapisu
                                {
                                    LP = dane[jj].Lp,
                                    Komunikat = $" Błąd zapisu dokumentu: {errorMessage}"
                                };
                                logi.Add(log);
                            }
                            // The whole group counts as skipped, including rows that were added
                            // without error.
                            iIlePominieto += dane.Count;
                        }
                        else
                        {
                            // Every row gets the success entry, even one already logged as failed
                            // in the position loop.
                            for (int jj = 0; jj < dane.Count; jj++)
                            {
                                LogiZapisu log = new LogiZapisu
                                {
                                    LP = dane[jj].Lp,
                                    Komunikat = $" Zapis dokumentu {dokument.Dane.NumerWewnetrzny.PelnaSygnatura} poprawny"
                                };
                                logi.Add(log);
                            }
                            // All rows of the group count as loaded.
                            iIleWczytano += dane.Count;
                        }
                    }
                    else
                    {
                        // The order is released here before the log entries are written. The using
                        // block disposes it again on exit.
                        dokument.Dispose();
                        for (int jj = 0; jj < dane.Count; jj++)
                        {
                            LogiZapisu log = new LogiZapisu
                            {
                                LP = dane[jj].Lp,
                                Komunikat = $" Błąd zapisu dokumentu: {bledyHeader}"
                            };
                            logi.Add(log);
                        }
                        iIlePominieto += dane.Count;
                    }
                    // Progress is reported here when the order was built without an unhandled
                    // exception, and by the outer catch otherwise.
                    status(dane.Count);
                }
            }
            catch (Exception ex)
            {
                // A critical failure logs every row and counts it as skipped.
                for (int jj = 0; jj < dane.Count; jj++)
                {
                    // The exception text goes into the entry of every row of the group.
                    LogiZapisu log = new LogiZapisu
                    {
                        LP = dane[jj].Lp,
                        Komunikat = $" Błąd krytyczny zapisu dokumentu: {ex.Message}"
                    };
                    logi.Add(log);
                }
                // The count covers every row of the group, including any that were still being
                // processed when the failure happened.
                iIlePominieto += dane.Count;
                // Progress still advances by the full group count, so the caller's total stays in
                // step after a failure.
                status(dane.Count);
            }
            // This runs after either path and hands over every entry collected for this group in
            // one call.
            logiAktualizuj(logi);
        }
    }
}
