/*
 * Builds and saves one purchase invoice through the Sfera handle from a group of spreadsheet rows
 * that make up one document. Header fields, parties and payments come from the first row only,
 * while every row becomes one position, either a found product or a one-off service. A failing row
 * is logged and left out, a reservation warning or a failed save rejects the whole document, and
 * an unexpected exception is logged for every row. In each outcome the shared loaded or skipped
 * counters grow by the row count, the progress callback gets that count, and the collected logs go
 * to the caller in one call at the end.
 */
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Kasa;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Sfera;
using InsERT.Mox.ObiektyBiznesowe;
using NexoHelperClass.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using Telerik.Windows.Controls;
using i_ImpDokExlNexo.ViewModel;

namespace i_ImpDokExlNexo.Models
{
    public static partial class OperacjeNexo
    {
        /// <summary>
        /// dane holds the rows of one document. An empty list makes dane[0] throw, and the outer
        /// catch then logs nothing and reports zero rows. dodawajNowy false together with wymuszaj
        /// true asks for the number given in the first row's Numer column.
        /// </summary>
        private static void ZapiszFZ(List<PropertyClassAll> dane, PageChooseFileExcel_ViewModel.AktualizujStatus status, PageChooseFileExcel_ViewModel.AktualizujLogi logiAktualizuj, bool dodawajNowy, bool wymuszaj)
        {
            // Entries from all paths gather here and are passed on in one call at the end, so the
            // caller sees nothing before the document is finished.
            List<LogiZapisu> logi = new List<LogiZapisu>();
            try
            {
                Uchwyt uchwyt = NexoHelperClass.Core.NexoHelperClass.Sfera;
                // The using block disposes the document when it ends, whether the document was
                // saved, rejected or left by an exception.
                using (IDokumentZakupu dokument = uchwyt.PodajObiektTypu<IDokumentyZakupu>().UtworzFaktureZakupu())
                {
                    // Only this first row feeds the header, so the same columns in later rows are
                    // ignored.
                    var pierwszyRekordDokument = dane[0];
                    if (!String.IsNullOrEmpty(pierwszyRekordDokument.Magazyn))
                        dokument.Dane.Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Znajdz(pierwszyRekordDokument.Magazyn).Dane;
                    // Each date is set only when its text is filled and ZamienStringNaDataTime
                    // accepts it; otherwise the field is left untouched.
                    if (!String.IsNullOrEmpty(pierwszyRekordDokument.DataOrginalu) && ZamienStringNaDataTime(pierwszyRekordDokument.DataOrginalu))
                        dokument.Dane.DataWydaniaWystawienia = Convert.ToDateTime(pierwszyRekordDokument.DataOrginalu);
                    if (!String.IsNullOrEmpty(pierwszyRekordDokument.DataZakonczeniaDostawy) && ZamienStringNaDataTime(pierwszyRekordDokument.DataZakonczeniaDostawy))
                        dokument.Dane.DataSprzedazy = Convert.ToDateTime(pierwszyRekordDokument.DataZakonczeniaDostawy);
                    if (!String.IsNullOrEmpty(pierwszyRekordDokument.DataOtrzymania) && ZamienStringNaDataTime(pierwszyRekordDokument.DataOtrzymania))
                        dokument.Dane.DataWprowadzenia = Convert.ToDateTime(pierwszyRekordDokument.DataOtrzymania);
                    // Only a forced import with an existing number reserves a number.
                    // Convert.ToInt32 throws on a non-numeric Numer, and that exception goes to
                    // the outer catch.
                    if (!dodawajNowy)
                    {
                        if (wymuszaj)
                        {
                            dokument.ZarezerwujNumer(Convert.ToInt32(pierwszyRekordDokument.Numer));
                        }
                    }
                    // The warnings are read whether or not a number was reserved, and any
                    // non-empty text rejects the whole document in the else branch.
                    string strOstrzezenie = dokument.SprawdzOstrzezeniaRezerwacji();
                    if (string.IsNullOrEmpty(strOstrzezenie))
                    {
                        // Both lookups share one variable, and each field is assigned only when
                        // its ZnajdzPodmiot call reports success.
                        Podmiot podmiotDokument = null;
                        if (!String.IsNullOrEmpty(pierwszyRekordDokument.Sprzedawca) && ZnajdzPodmiot(pierwszyRekordDokument.Sprzedawca, out podmiotDokument))
                            dokument.Dane.Podmiot = podmiotDokument;
                        if (!String.IsNullOrEmpty(pierwszyRekordDokument.Dostawca) && ZnajdzPodmiot(pierwszyRekordDokument.Dostawca, out podmiotDokument))
                            dokument.Dane.Dostawca = podmiotDokument;
                        if (!String.IsNullOrEmpty(pierwszyRekordDokument.Oryginal))
                            dokument.Dane.NumerZewnetrzny = pierwszyRekordDokument.Oryginal;
                        if (!String.IsNullOrEmpty(pierwszyRekordDokument.Transakcja))
                            dokument.Dane.TransakcjaHandlowa = ZnajdzTransakcjeHandlowa(pierwszyRekordDokument.Transakcja);
                        if (!String.IsNullOrEmpty(pierwszyRekordDokument.StatusDokumentu))
                            dokument.Dane.StatusDokumentu = ZnajdzStatusDokumentuZakupu(pierwszyRekordDokument.StatusDokumentu);
                        if (!String.IsNullOrEmpty(pierwszyRekordDokument.Kategoria))
                            dokument.Dane.KategoriaDokumentu = ZnajdzKategorie(pierwszyRekordDokument.Kategoria);
                        if (!String.IsNullOrEmpty(pierwszyRekordDokument.Tytul))
                            dokument.Dane.Tytul = pierwszyRekordDokument.Tytul;
                        if (!String.IsNullOrEmpty(pierwszyRekordDokument.Podtytul))
                            dokument.Dane.Podtytul = pierwszyRekordDokument.Podtytul;
                        if (!String.IsNullOrEmpty(pierwszyRekordDokument.Uwagi))
                            dokument.Dane.Uwagi = pierwszyRekordDokument.Uwagi;
                        if (!String.IsNullOrEmpty(pierwszyRekordDokument.Odebral))
                            dokument.Dane.Odebral = pierwszyRekordDokument.Odebral;
                        for (int i = 0; i < dane.Count; i++)
                        {
                            PozycjaDokumentu p = null;
                            try
                            {
                                // The product symbol is tried first, and a null result passes the
                                // row on to the next key.
                                var asortyment = !string.IsNullOrEmpty(dane[i].Symbol) ? NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].Symbol, NexoRozpoznajTowarPo.Symbol) : null;
                                // Supplier symbol, barcode and name are tried in that order, each
                                // one that is filled, until one finds the product.
                                if (asortyment is null && !String.IsNullOrEmpty(dane[i].SymbolUDostawcy))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].SymbolUDostawcy, NexoRozpoznajTowarPo.SymbolDostawcy);
                                if (asortyment is null && !String.IsNullOrEmpty(dane[i].KodKreskowy))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].KodKreskowy, NexoRozpoznajTowarPo.KodKreskowy);
                                if (asortyment is null && !String.IsNullOrEmpty(dane[i].NazwaProduktu))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].NazwaProduktu, NexoRozpoznajTowarPo.Nazwa);

                                // Parsed before the product check because both the product
                                // position and the one-off service need the quantity.
                                var ilosc = ZamienStringNaDecimal(dane[i].Ilosc);
                                // An empty or unknown unit gives null, and the product's sales
                                // unit is used instead.
                                var jm = !string.IsNullOrEmpty(dane[i].JM) ? ZnajdzJednostkeMiaryAsortymentu(dane[i].JM) : null;
                                if (asortyment != null)
                                {
                                    // p is kept so the row catch can remove this position if a
                                    // later step for the same row throws.
                                    p = dokument.Pozycje.Dodaj(asortyment, ilosc, jm != null ? jm : asortyment.JednostkaSprzedazy);
                                    if (!String.IsNullOrEmpty(dane[i].OpisPozycji))
                                        p.Opis = dane[i].OpisPozycji;
                                    if (!String.IsNullOrEmpty(dane[i].MagazynPozycji))
                                        p.Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Znajdz(dane[i].MagazynPozycji).Dane;
                                    // When both prices are filled, the gross price is applied
                                    // after the net one.
                                    if (!String.IsNullOrEmpty(dane[i].CenaNetto))
                                        p.Cena.NettoPoRabacie = ZamienStringNaDecimal(dane[i].CenaNetto);
                                    if (!String.IsNullOrEmpty(dane[i].CenaBrutto))
                                        p.Cena.BruttoPoRabacie = ZamienStringNaDecimal(dane[i].CenaBrutto);
                                    if (!String.IsNullOrEmpty(dane[i].RabatProcentowy))
                                    {
                                        decimal rabat = ZamienStringNaDecimal(dane[i].RabatProcentowy);
                                        // Values above 1 are taken as percents and others as
                                        // fractions: 15 becomes 0.15, while 0.15 stays 0.15.
                                        p.Cena.RabatProcent = rabat > 1 ? rabat / 100 : rabat;
                                    }
                                    if (!String.IsNullOrEmpty(dane[i].StawkaVAT))
                                        p.StawkaVat = ZnajdzStawkeVAT(dane[i].StawkaVAT);
                                    if (!String.IsNullOrEmpty(dane[i].KodDostawy))
                                    {
                                        // Every batch share is set to zero, then the full quantity
                                        // goes to the batch with the matching delivery code. If no
                                        // batch has that code, the row throws and the row catch
                                        // logs it.
                                        IDokumentZRozbiciem dokumentRozbicie = (IDokumentZRozbiciem)dokument;
                                        IRozbiciePozycjiRozchodowe rozbicie = dokumentRozbicie.RozpocznijRozbicie(p) as IRozbiciePozycjiRozchodowe;
                                        // The cast above throws if the document does not support
                                        // splitting, and the as conversion gives null for any
                                        // other split type, which fails here; the row catch
                                        // handles both.
                                        List<IPozycjaRozbiciaRozchodowa> pozycjeRozbicia = rozbicie.Pozycje.ToList();
                                        for (int j = 0; j < pozycjeRozbicia.Count; j++)
                                        {
                                            rozbicie.Pozycje.ToList()[j].Ilosc = Decimal.Zero;
                                        }
                                        (rozbicie.Pozycje.Where(pozycjaRozbicia => pozycjaRozbicia.KodDostawy == dane[i].KodDostawy).FirstOrDefault() ?? throw new Exception("Brak dostawy o kodzie " + dane[i].KodDostawy)).Ilosc = ilosc;
                                        rozbicie.ZakonczRozbicie();
                                    }
                                }
                                else
                                {
                                    // The one-off service takes the row's name, or a generated
                                    // name built from the row's Lp when the name is empty. p stays
                                    // null on this path, so the row catch has no position to
                                    // remove.
                                    dokument.Pozycje.DodajUslugeJednorazowa(String.IsNullOrEmpty(dane[i].NazwaProduktu) ? "Usługa jednorazowa dla pozycji " + dane[i].Lp + " z Excel" : dane[i].NazwaProduktu, ilosc, dane[i].JM, dane[i].OpisPozycji);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing row is logged but does not stop the document, which is
                                // still saved without it.
                                // A position already added for this row is taken off again.
                                if (p != null)
                                    dokument.Pozycje.Usun(p);
                                // The row is left out of the document but is not counted as
                                // skipped, because the counters only change for the whole
                                // document.
                                LogiZapisu log = new LogiZapisu { LP = dane[i].Lp, Komunikat = $" Błąd dodawania asortymentu do pozycji: {ex.Message}" };
                                logi.Add(log);
                            }
                        }
                        // Stays zero unless an immediate payment is added with an explicit
                        // positive amount; the deferred payment subtracts it.
                        decimal zaplaconoTeraz = 0;
                        if (!String.IsNullOrEmpty(pierwszyRekordDokument.PlatneTeraz))
                        {
                            // Payment forms are matched by name regardless of case and the first
                            // match wins; when nothing matches, no immediate payment is added.
                            var platnoscNaTeraz = uchwyt.PodajObiektTypu<IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == pierwszyRekordDokument.PlatneTeraz.ToLower()).FirstOrDefault();
                            decimal platnoscCena = 0;
                            try
                            {
                                // An empty or unreadable amount is swallowed and leaves zero, so
                                // the payment is still added, but without an amount.
                                platnoscCena = ZamienStringNaDecimal(pierwszyRekordDokument.PlatneTerazKwota);
                            }
                            catch { }
                            // The assignment inside the call records the paid amount for the
                            // deferred part.
                            if (platnoscNaTeraz != null && platnoscCena > 0)
                                dokument.Platnosci.DodajPlatnoscNatychmiastowa(platnoscNaTeraz, zaplaconoTeraz = platnoscCena);
                            else if (platnoscNaTeraz != null)
                                dokument.Platnosci.DodajPlatnoscNatychmiastowa(platnoscNaTeraz);
                        }
                        if (!String.IsNullOrEmpty(pierwszyRekordDokument.Odroczone))
                        {
                            var platnoscOdroczona = uchwyt.PodajObiektTypu<IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == pierwszyRekordDokument.Odroczone.ToLower()).FirstOrDefault();
                            // The total is built from the positions now on the document, so rows
                            // removed by the row catch do not count.
                            var groupByStawkaVat = dokument.Dane.Pozycje.GroupBy(x => x.StawkaVat);

                            // Each VAT group adds its net after discount times the rate, rounded
                            // to two places. For example, 100.00 net at a rate of 0.23 gives
                            // 123.00 and 50.00 at 0.08 gives 54.00, so the total is 177.00; with
                            // 20.00 paid now, the deferred payment gets 157.00.
                            var sumaStawekVat = groupByStawkaVat.Select(grupa =>
                            {
                                decimal sumNetto = grupa.Sum(pozycja => pozycja.Wartosc.NettoPoRabacie);
                                decimal vat = sumNetto * grupa.Key.Stawka;
                                return Math.Round(sumNetto + vat, 2);
                            }).Sum();
                            // No deferred payment for an unknown form, as for the immediate one. It
                            // pays what the immediate payment leaves to pay.
                            if (platnoscOdroczona != null)
                                dokument.Platnosci.DodajPlatnoscOdroczona(platnoscOdroczona, sumaStawekVat - zaplaconoTeraz);
                        }
                        // Cash in PLN is the fallback only when both payment columns are empty, so
                        // a filled but unmatched name leaves the document without that payment.
                        if (String.IsNullOrEmpty(pierwszyRekordDokument.PlatneTeraz) && String.IsNullOrEmpty(pierwszyRekordDokument.Odroczone))
                        {
                            var platnoscPLN = uchwyt.PodajObiektTypu<IFormyPlatnosci>().DaneDomyslne.GotowkaPLN;
                            dokument.Platnosci.DodajPlatnoscNatychmiastowa(platnoscPLN);
                        }
                        if (!dokument.Zapisz())
                        {
                            dokument.WypiszBledy();
                            // The same error text is attached to every row because the whole
                            // document failed.
                            var bledy = Rozszerzenia.getBledy();
                            for (int i = 0; i < dane.Count; i++)
                            {
                                LogiZapisu log = new LogiZapisu { LP = dane[i].Lp, Komunikat =$" Błąd zapisu dokumentu: {bledy}" };
                                logi.Add(log);
                            }
                            // iIlePominieto and iIleWczytano are counters shared by the class, and
                            // they count rows, not documents.
                            iIlePominieto += dane.Count;
                        }
                        else
                        {
                            for (int i = 0; i < dane.Count; i++)
                            {
                                // Each row's message carries the full signature of the saved
                                // document's internal number.
                                LogiZapisu log = new LogiZapisu { LP = dane[i].Lp, Komunikat = $" Zapis dokumentu {dokument.Dane.NumerWewnetrzny.PelnaSygnatura} poprawny" };
                                logi.Add(log);
                            }
                            iIleWczytano += dane.Count;
                        }
                    }
                    else
                    {
                        // A reservation warning ends the document before any party, position or
                        // payment is set.
                        dokument.Dispose();
                        for (int i = 0; i < dane.Count; i++)
                        {
                            LogiZapisu log = new LogiZapisu { LP = dane[i].Lp, Komunikat = $" Błąd zapisu dokumentu: {strOstrzezenie}" };
                            logi.Add(log);
                        }
                        iIlePominieto += dane.Count;
                    }
                    // Progress advances by the row count on both save paths and on rejection, and
                    // when an exception reaches the outer catch.
                    status(dane.Count);
                }
            }
            catch (Exception ex)
            {
                // A critical error logs every row and counts it as skipped.
                for (int i = 0; i < dane.Count; i++)
                {
                    // The exception message goes to every row, including rows that may already
                    // have their own row-level entries.
                    LogiZapisu log = new LogiZapisu { LP = dane[i].Lp, Komunikat = $" Błąd krytyczny zapisu dokumentu: {ex.Message}" };
                    logi.Add(log);
                }
                iIlePominieto += dane.Count;
                status(dane.Count);
            }
            // Runs once per call, after both the normal path and the outer catch.
            logiAktualizuj(logi);
        }
    }
}
