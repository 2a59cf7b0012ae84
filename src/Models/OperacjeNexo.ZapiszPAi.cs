/*
 * Builds and saves one Nexo sales document, created with UtworzParagonImienny, from a group of
 * imported spreadsheet rows. The first row supplies the header, and each row is tried as a
 * position; payments are then added and the document is saved. Every row gets a log entry, and the
 * entries are handed to logiAktualizuj once at the end. The shared counters iIleWczytano and
 * iIlePominieto grow by the group's row count. A failure in one position is logged for that row
 * alone, while a rejected save, a reservation warning or any other exception marks all rows of the
 * group.
 */
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Dokumenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Numeracja;
using InsERT.Moria.Sfera;
using InsERT.Mox.ObiektyBiznesowe;
using Microsoft.Win32;
using NexoHelperClass.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using static i_ImpDokExlNexo.ViewModel.PageChooseFileExcel_ViewModel;

namespace i_ImpDokExlNexo.Models
{
    public static partial class OperacjeNexo
    {
        /// <summary>
        /// Expects dane to hold the rows of one document, because header fields are read from
        /// dane[0] only and header values in later rows are ignored. An empty list makes dane[0]
        /// throw, which lands in the outer catch: there are no log entries, status(0) is called,
        /// and logiAktualizuj gets an empty list. With dodawajNowy true, numbering is left to Nexo.
        /// The number from the Numer column is reserved only when dodawajNowy is false and wymuszaj
        /// is true.
        /// </summary>
        private static void ZapiszPAi(List<PropertyClassAll> dane, AktualizujStatus status, AktualizujLogi logiAktualizuj, bool dodawajNowy, bool wymuszaj)
        {
            // Gathers every message of this call. It is passed to logiAktualizuj after the try, so
            // it reaches the caller on success and on failure alike.
            List<LogiZapisu> logi = new List<LogiZapisu>();
            try
            {
                var sfera = NexoHelperClass.Core.NexoHelperClass.Sfera;
                // The using block disposes the document on every way out, including exceptions
                // caught by the outer catch.
                using (IDokumentSprzedazy dok = sfera.PodajObiektTypu<IDokumentySprzedazy>().UtworzParagonImienny())
                {
                    PropertyClassAll daneNaglowka = dane[0];
                    //nagłówek
                    if (!string.IsNullOrEmpty(daneNaglowka.Magazyn))
                        dok.Dane.Magazyn = sfera.PodajObiektTypu<IMagazyny>().Znajdz(daneNaglowka.Magazyn).Dane;

                    // A date is written only when the text is non-empty and ZamienStringNaDataTime
                    // returns true; otherwise the field is left as the new document has it.
                    if (!string.IsNullOrEmpty(daneNaglowka.DataWystawienia) && ZamienStringNaDataTime(daneNaglowka.DataWystawienia))
                        dok.Dane.DataWydaniaWystawienia = Convert.ToDateTime(daneNaglowka.DataWystawienia);
                    // The delivery end date is the sale date.
                    if (!string.IsNullOrEmpty(daneNaglowka.DataZakonczeniaDostawy) && ZamienStringNaDataTime(daneNaglowka.DataZakonczeniaDostawy))
                        dok.Dane.DataSprzedazy = Convert.ToDateTime(daneNaglowka.DataZakonczeniaDostawy);

                    if (dodawajNowy)
                    {
                        //nic nie rób - domyślność Nexo, tylko zapis
                    }
                    else
                    {
                        if (wymuszaj)
                        {
                            // Convert.ToInt32 throws on a non-numeric Numer, which ends in the
                            // outer catch and fails the whole group.
                            dok.ZarezerwujNumer(Convert.ToInt32(daneNaglowka.Numer));
                        }
                    }

                    // Runs whether or not a number was reserved. A null or empty result means no
                    // warning, so the document is filled. Any other text becomes the log message
                    // for all rows, and nothing is saved.
                    var sprawdz = dok.SprawdzOstrzezeniaRezerwacji();
                    if (String.IsNullOrEmpty(sprawdz))
                    {
                        // The found entity fills both Podmiot and NabywcaSprzedawca; when
                        // ZnajdzPodmiot returns false, neither is set.
                        if (!string.IsNullOrEmpty(daneNaglowka.Nabywca) && ZnajdzPodmiot(daneNaglowka.Nabywca, out Podmiot podmiot))
                        {
                            dok.Dane.Podmiot = podmiot;
                            dok.Dane.NabywcaSprzedawca = podmiot;
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.Transakcja))
                            dok.Dane.TransakcjaHandlowa = ZnajdzTransakcjeHandlowa(daneNaglowka.Transakcja);
                        if (!string.IsNullOrEmpty(daneNaglowka.StatusDokumentu))
                            dok.Dane.StatusDokumentu = ZnajdzStatusDokumentuSprzedazy(daneNaglowka.StatusDokumentu);
                        if (!string.IsNullOrEmpty(daneNaglowka.Kategoria))
                            dok.Dane.KategoriaDokumentu = ZnajdzKategorie(daneNaglowka.Kategoria);
                        if (!string.IsNullOrEmpty(daneNaglowka.Tytul))
                            dok.Dane.Tytul = daneNaglowka.Tytul;
                        if (!string.IsNullOrEmpty(daneNaglowka.Podtytul))
                            dok.Dane.Podtytul = daneNaglowka.Podtytul;
                        if (!string.IsNullOrEmpty(daneNaglowka.Uwagi))
                            dok.Dane.Uwagi = daneNaglowka.Uwagi;
                        if (!string.IsNullOrEmpty(daneNaglowka.Odebral))
                            dok.Dane.Odebral = daneNaglowka.Odebral;

                        //pozycje
                        for (int i = 0; i < dane.Count; i++)
                        {
                            // The loop starts at index 0, so the header row also gives the first
                            // position. pozycja is declared outside the try so that the catch can
                            // remove a position added before the failure.
                            PozycjaDokumentu pozycja = null;
                            try
                            {
                                var asortyment = !string.IsNullOrEmpty(dane[i].Symbol) ? NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].Symbol, NexoRozpoznajTowarPo.Symbol) : null;
                                // Once Symbol gives nothing, supplier code, barcode and name are
                                // searched in that order, each one that is filled, until one finds
                                // the product.
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].SymbolUDostawcy))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].SymbolUDostawcy, NexoRozpoznajTowarPo.SymbolDostawcy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].KodKreskowy))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].KodKreskowy, NexoRozpoznajTowarPo.KodKreskowy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].NazwaProduktu))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].NazwaProduktu, NexoRozpoznajTowarPo.Nazwa);
                                // Ilosc is parsed before the product check, so the same quantity
                                // also feeds the one-off service branch.
                                decimal ilosc = ZamienStringNaDecimal(dane[i].Ilosc);
                                JednostkaMiaryAsortymentu jm = !string.IsNullOrEmpty(dane[i].JM) ? ZnajdzJednostkeMiaryAsortymentu(dane[i].JM) : null;
                                if (asortyment != null)
                                {
                                    // A unit found from the JM column takes precedence; otherwise
                                    // the product's JednostkaSprzedazy is used.
                                    pozycja = dok.Pozycje.Dodaj(asortyment, ilosc, jm != null ? jm : asortyment.JednostkaSprzedazy);
                                    if (!string.IsNullOrEmpty(dane[i].OpisPozycji))
                                        pozycja.Opis = dane[i].OpisPozycji;
                                    if (!string.IsNullOrEmpty(dane[i].MagazynPozycji))
                                        pozycja.Magazyn = sfera.PodajObiektTypu<IMagazyny>().Znajdz(dane[i].MagazynPozycji).Dane;
                                    // When both net and gross prices are filled, the gross one is
                                    // set last.
                                    if (!string.IsNullOrEmpty(dane[i].CenaNetto))
                                        pozycja.Cena.NettoPoRabacie = ZamienStringNaDecimal(dane[i].CenaNetto);
                                    if (!string.IsNullOrEmpty(dane[i].CenaBrutto))
                                        pozycja.Cena.BruttoPoRabacie = ZamienStringNaDecimal(dane[i].CenaBrutto);
                                    if (!string.IsNullOrEmpty(dane[i].RabatProcentowy))
                                    {
                                        decimal rabat = ZamienStringNaDecimal(dane[i].RabatProcentowy);
                                        // Values above 1 are read as percents and anything else as
                                        // a fraction: 15 becomes 0.15, while 0.15 and 1 pass
                                        // unchanged.
                                        pozycja.Cena.RabatProcent = rabat > 1 ? rabat / 100 : rabat;
                                    }
                                    if (!string.IsNullOrEmpty(dane[i].StawkaVAT))
                                        pozycja.StawkaVat = ZnajdzStawkeVAT(dane[i].StawkaVAT);


                                    if (!string.IsNullOrEmpty(dane[i].KodDostawy))
                                    {
                                        // Ties the position to one delivery. All split positions
                                        // are first set to zero, then the one whose KodDostawy
                                        // matches the row gets the whole row quantity.
                                        var dokumentZRozbiciem = (IDokumentZRozbiciem)dok;
                                        var rozbicie = dokumentZRozbiciem.RozpocznijRozbicie(pozycja) as IRozbiciePozycjiRozchodowe;
                                        var pozycjeRozbicia = rozbicie.Pozycje.ToList();
                                        for (int j = 0; j < pozycjeRozbicia.Count; j++)
                                        {
                                            rozbicie.Pozycje.ToList().ElementAt(j).Ilosc = 0;
                                        }


                                        (rozbicie.Pozycje.Where(p => p.KodDostawy == dane[i].KodDostawy).FirstOrDefault() ?? throw new Exception("Brak dostawy o kodzie " + dane[i].KodDostawy)).Ilosc = ilosc;

                                        // When no split position has the wanted code, the throw
                                        // above skips this call and goes to the row's catch. That
                                        // catch logs the code in a "Brak dostawy" message and
                                        // removes the position.
                                        rozbicie.ZakonczRozbicie();
                                    }
                                }
                                else
                                {
                                    // A row with no matching product becomes a one-off service.
                                    // Without NazwaProduktu, its name is built from Lp; for
                                    // example, Lp 7 gives "Usługa jednorazowa dla pozycji 7 z
                                    // Excel". Here JM is passed as raw text, not as a looked-up
                                    // unit.
                                    dok.Pozycje.DodajUslugeJednorazowa(string.IsNullOrEmpty(dane[i].NazwaProduktu) ? "Usługa jednorazowa dla pozycji " + dane[i].Lp + " z Excel" : dane[i].NazwaProduktu, ilosc, dane[i].JM, dane[i].OpisPozycji);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed row only adds a log entry; the document is still saved
                                // with the remaining rows.
                                // A position already added for this row is taken off again.
                                if (pozycja != null)
                                    dok.Pozycje.Usun(pozycja);
                                // The entry carries the row's Lp so the message can be matched to
                                // its spreadsheet row.
                                LogiZapisu log = new LogiZapisu()
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = $" Błąd dodawania asortymentu do pozycji: {ex.Message}"
                                };
                                logi.Add(log);
                            }
                        }
                        //rozliczenie
                        decimal zaplaconoTeraz = 0;
                        if (!string.IsNullOrEmpty(daneNaglowka.PlatneTeraz))
                        {
                            // Payment forms are matched by name regardless of letter case, by
                            // comparing ToLower results. An unknown name gives null, and no
                            // immediate payment is added.
                            var pNat = sfera.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == daneNaglowka.PlatneTeraz.ToLower()).FirstOrDefault();
                            decimal kwotaPlatne = 0;
                            // A bad or empty amount is swallowed and leaves kwotaPlatne at 0,
                            // which adds the immediate payment without an amount.
                            try
                            {
                                kwotaPlatne = ZamienStringNaDecimal(daneNaglowka.PlatneTerazKwota);
                            }
                            catch { }
                            // The assignment inside the call stores the paid amount in
                            // zaplaconoTeraz so that the deferred payment can subtract it; on the
                            // other branches it stays 0.
                            if (pNat != null && kwotaPlatne > 0)
                                dok.Platnosci.DodajPlatnoscNatychmiastowa(pNat, zaplaconoTeraz = kwotaPlatne);
                            else if (pNat != null)
                                dok.Platnosci.DodajPlatnoscNatychmiastowa(pNat);
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.Odroczone))
                        {
                            var pOdroczona = sfera.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == daneNaglowka.Odroczone.ToLower()).FirstOrDefault();
                            // The total is rebuilt from the positions. For each VAT rate, net
                            // after discount is summed, VAT is added, and the result is rounded to
                            // 2 places; then the groups are added. Example: net 100.00 at 0.23
                            // gives 123.00 and net 10.005 at 0.08 gives 10.81, so 133.81 in all;
                            // with 50 paid now, the deferred amount is 83.81.
                            var grupyVAT = dok.Dane.Pozycje.GroupBy(x => x.StawkaVat);
                            decimal sumaRazemVAT = grupyVAT.Select(grupa => {
                                var netto = grupa.Sum(pozycja => pozycja.Wartosc.NettoPoRabacie);
                                var vat = netto * grupa.Key.Stawka;
                                return Math.Round((netto + vat), 2);
                            }).Sum();
                            // No deferred payment for an unknown form, as for the immediate one. It
                            // pays what the immediate payment leaves to pay.
                            if (pOdroczona != null)
                                dok.Platnosci.DodajPlatnoscOdroczona(pOdroczona, sumaRazemVAT - zaplaconoTeraz);
                        }
                        // Default cash is added only when both payment columns are empty. Names
                        // that are filled but match no form leave the document with no payment at
                        // all.
                        if (String.IsNullOrEmpty(daneNaglowka.PlatneTeraz) && String.IsNullOrEmpty(daneNaglowka.Odroczone))
                        {
                            var gotowka = sfera.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().DaneDomyslne.GotowkaPLN;
                            dok.Platnosci.DodajPlatnoscNatychmiastowa(gotowka);
                        }


                        // A false result means the document was not saved, and all rows share one
                        // error text taken from Rozszerzenia.getBledy after WypiszBledy.
                        if (!dok.Zapisz())
                        {
                            dok.WypiszBledy();
                            string bledy = Rozszerzenia.getBledy();
                            for (int i = 0; i < dane.Count; i++)
                            {
                                LogiZapisu log = new LogiZapisu()
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = $" Błąd zapisu dokumentu: {bledy}"
                                };
                                logi.Add(log);
                            }
                            OperacjeNexo.iIlePominieto += dane.Count;
                        }
                        else
                        {
                            for (int i = 0; i < dane.Count; i++)
                            {
                                // The signature is read after a successful save, so the message
                                // shows the number the document received.
                                LogiZapisu log = new LogiZapisu()
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = $" Zapis dokumentu {dok.Dane.NumerWewnetrzny.PelnaSygnatura} poprawny"
                                };
                                logi.Add(log);
                            }
                            OperacjeNexo.iIleWczytano += dane.Count;
                        }
                    }
                    else
                    {
                        // In this branch nothing is filled or saved. The document is disposed, and
                        // every row is logged with the warning text and counted as skipped.
                        dok.Dispose();
                        for (int i = 0; i < dane.Count; i++)
                        {
                            LogiZapisu log = new LogiZapisu()
                            {
                                LP = dane[i].Lp,
                                Komunikat = $" Błąd zapisu dokumentu: {sprawdz}"
                            };
                            logi.Add(log);
                        }
                        OperacjeNexo.iIlePominieto += dane.Count;
                    }

                    // Progress moves by the row count on every path, the outer catch included,
                    // which counts the rows as skipped.
                    status(dane.Count);
                }
            }
            catch (Exception ex)
            {
                // Any exception not caught per row, such as a non-numeric Numer, marks every row
                // of the group as failed with that exception's message.
                for (int i = 0; i < dane.Count; i++)
                {
                    LogiZapisu log = new LogiZapisu()
                    {
                        LP = dane[i].Lp,
                        Komunikat = $" Błąd krytyczny zapisu dokumentu: {ex.Message}"
                    };
                    logi.Add(log);
                }
                iIlePominieto += dane.Count;
                status(dane.Count);
            }
            // Called once per call, after whichever branch ran, with all entries gathered above.
            logiAktualizuj(logi);
        }
    }
}
