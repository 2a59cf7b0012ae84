/*
 * Imports spreadsheet rows into the Nexo database as documents. ZapiszDokumenty turns a DataTable
 * into row objects, groups them by document number and hands each group to the save routine for
 * the chosen document type. ZapiszFS builds one sales invoice from a group: header fields come
 * from the group's first row, one position comes from each row, and payments are added before the
 * save. Each group reports through two caller-supplied callbacks, one advancing progress by the
 * group's row count and one receiving the log entries, one per row. The static counters
 * iIleWczytano and iIlePominieto are shared by all calls, and this code only adds to them.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using NexoHelperClass.Core;
using InsERT.Moria.DaneDomyslne;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using System.Windows;
using InsERT.Mox.ObiektyBiznesowe;
using InsERT.Moria.Numeracja;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Waluty;

using System.Data;
using i_ImpDokExlNexo.ViewModel;

namespace i_ImpDokExlNexo.Models
{
    public static partial class OperacjeNexo
    {
        /// <summary>
        /// Running total of rows whose document was saved, increased by the document's full row
        /// count after each successful save.
        /// </summary>
        public static int iIleWczytano = 0;
        /// <summary>
        /// Running total of rows whose document was not saved, whether through a reservation
        /// warning, a failed save or an exception inside the save routine.
        /// </summary>
        public static int iIlePominieto = 0;
        /// <summary>
        /// Entry point for one import. ilewierszy is passed through to the conversion, Aktualizuj
        /// is the progress callback and aktualizujLogi the log callback. dodawajNowy and wymuszaj
        /// go unchanged to the per-type routine and decide how the document number is set.
        /// </summary>
        public static void ZapiszDokumenty(DataTable dt, TypDokumentu typ, PageChooseFileExcel_ViewModel.AktualizujStatus Aktualizuj, PageChooseFileExcel_ViewModel.AktualizujLogi aktualizujLogi, int ilewierszy, bool dodawajNowy, bool wymuszaj)
        {
            try
            {
                List<LogiZapisu> listaLogow = new List<LogiZapisu>();
                List<PropertyClassAll> list = ZamienDataTableNaObject(dt, ilewierszy);
                if (list != null && list.Count > 0)
                {
                    int licznik = 0;
                    foreach (PropertyClassAll item in list)
                    {
                        // A row whose number contains AUTO in one of these three spellings gets a
                        // running counter appended, so each such row becomes a separate document:
                        // three rows numbered AUTO become AUTO0, AUTO1 and AUTO2. The counter is
                        // shared, so AUTO and Auto rows cannot collide either. Other spellings,
                        // such as aUTO, are not matched.
                        if (item.Numer.Contains("AUTO") || item.Numer.Contains("Auto") || item.Numer.Contains("auto"))
                        {
                            item.Numer = item.Numer + licznik;
                            licznik = licznik + 1;
                        }
                    }

                    List<string> numeryDokumentow = list.Select(x => x.Numer).Distinct().ToList();
                    for (int i = 0; i < numeryDokumentow.Count; i++)
                    {
                        // Each group holds every row with exactly this number (case-sensitive), in
                        // sheet order, so the group's first row is the one that supplies the
                        // header.
                        List<PropertyClassAll> pozycjeDokumentu = list.Where(x => x.Numer == numeryDokumentow[i]).ToList();
                        if(pozycjeDokumentu != null && pozycjeDokumentu.Count > 0)
                        {
                            // A type with no branch in this chain produces no document and no log
                            // entry for its rows.
                            if (typ == TypDokumentu.FS) ZapiszFS(pozycjeDokumentu,Aktualizuj,aktualizujLogi, dodawajNowy, wymuszaj);
                            else if (typ == TypDokumentu.PA) ZapiszPA(pozycjeDokumentu, Aktualizuj, aktualizujLogi, dodawajNowy, wymuszaj);
                            else if (typ == TypDokumentu.PAi) ZapiszPAi(pozycjeDokumentu, Aktualizuj, aktualizujLogi,dodawajNowy,wymuszaj);
                            else if (typ == TypDokumentu.FZ) ZapiszFZ(pozycjeDokumentu, Aktualizuj, aktualizujLogi, dodawajNowy, wymuszaj);
                            else if (typ == TypDokumentu.FRR) ZapiszFRR(pozycjeDokumentu, Aktualizuj, aktualizujLogi, dodawajNowy, wymuszaj);
                            else if (typ == TypDokumentu.ZK) ZapiszZK(pozycjeDokumentu, Aktualizuj, aktualizujLogi, dodawajNowy, wymuszaj);
                            else if (typ == TypDokumentu.FP) ZapiszFP(pozycjeDokumentu, Aktualizuj, aktualizujLogi, dodawajNowy, wymuszaj);
                            else if (typ == TypDokumentu.ZD) ZapiszZD(pozycjeDokumentu, Aktualizuj, aktualizujLogi, dodawajNowy, wymuszaj);
                            else if (typ == TypDokumentu.WZ) ZapiszWZ(pozycjeDokumentu, Aktualizuj, aktualizujLogi, dodawajNowy, wymuszaj);
                            else if (typ == TypDokumentu.WZv) ZapiszWZv(pozycjeDokumentu, Aktualizuj, aktualizujLogi, dodawajNowy, wymuszaj);
                            else if (typ == TypDokumentu.RW) ZapiszRW(pozycjeDokumentu, Aktualizuj, aktualizujLogi, dodawajNowy, wymuszaj);
                            else if (typ == TypDokumentu.PZ) ZapiszPZ(pozycjeDokumentu, Aktualizuj, aktualizujLogi, dodawajNowy, wymuszaj);
                            else if (typ == TypDokumentu.PZv) ZapiszPZv(pozycjeDokumentu, Aktualizuj, aktualizujLogi, dodawajNowy, wymuszaj);
                            else if (typ == TypDokumentu.PW) ZapiszPW(pozycjeDokumentu, Aktualizuj, aktualizujLogi, dodawajNowy, wymuszaj);
                        }
                    }
                }
                else
                {
                    // Reached when the conversion returns null or no rows. The log callback then
                    // gets this single entry, with no LP set.
                    listaLogow.Add(new LogiZapisu { Komunikat = " Nie można odczytać danych lub ich brak w zbiorze" });
                    aktualizujLogi(listaLogow);
                }
            }
            catch (Exception ex)
            {
                // An exception that escapes a per-type routine ends the whole import at this
                // point: document groups not yet processed are not attempted.
                aktualizujLogi(new List<LogiZapisu> { new LogiZapisu { Komunikat = " Błąd krytyczny importu: " + ex.Message } });
            }
        }
        #region FS
        /// <summary>
        /// Builds and saves one sales invoice from the rows that share one document number. Log
        /// entries are collected in listaLogow and handed to logiAktualizuj once at the end, so the
        /// caller receives all entries of a document together.
        /// </summary>
        private static void ZapiszFS(List<PropertyClassAll> dane, PageChooseFileExcel_ViewModel.AktualizujStatus status, PageChooseFileExcel_ViewModel.AktualizujLogi logiAktualizuj, bool dodawajNowy, bool wymuszaj)
        {
            List<LogiZapisu> listaLogow = new List<LogiZapisu>();
            try
            {
                InsERT.Moria.Sfera.Uchwyt uchwyt = NexoHelperClass.Core.NexoHelperClass.Sfera;
                
                // The using block disposes the document when the group is finished, whether or not
                // it was saved.
                using (IDokumentSprzedazy dokument = uchwyt.PodajObiektTypu<IDokumentySprzedazy>().UtworzFaktureSprzedazy())
                {
                    // Header fields are read only from the first row. The same columns in later
                    // rows are ignored.
                    PropertyClassAll daneNaglowka = dane[0];
                    
                    #region rzutowanie
                    if(!string.IsNullOrEmpty(daneNaglowka.Magazyn))
                    dokument.Dane.Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Znajdz(daneNaglowka.Magazyn).Dane;
                    // The issue date is set only when the text is non-empty and
                    // ZamienStringNaDataTime accepts it. Otherwise the document keeps the value it
                    // had when created.
                    if (!string.IsNullOrEmpty(daneNaglowka.DataWystawienia) && ZamienStringNaDataTime(daneNaglowka.DataWystawienia))
                    dokument.Dane.DataWydaniaWystawienia = Convert.ToDateTime(daneNaglowka.DataWystawienia);

                    // The delivery end date is the sale date.
                    if (!string.IsNullOrEmpty(daneNaglowka.DataZakonczeniaDostawy) && ZamienStringNaDataTime(daneNaglowka.DataZakonczeniaDostawy))
                        dokument.Dane.DataSprzedazy = Convert.ToDateTime(daneNaglowka.DataZakonczeniaDostawy);

                    // With dodawajNowy set, the number is left to the document's own numbering.
                    // Without it, the number from the sheet is reserved only when wymuszaj is also
                    // set. With neither flag, nothing is reserved.
                    if (dodawajNowy)
                    {
                    }
                    else
                    {
                        if (wymuszaj)
                        {
                            // Numer has to parse as an integer here. Text such as AUTO0 makes
                            // Convert.ToInt32 throw, and the outer catch then marks every row of
                            // the document as failed.
                            dokument.ZarezerwujNumer(Convert.ToInt32(daneNaglowka.Numer));
                        }
                    }
                    // A non-empty warning text stops the document before any buyer or position is
                    // set. The else branch logs that text against every row.
                    var ostrzezenia = dokument.SprawdzOstrzezeniaRezerwacji();
                    if (string.IsNullOrEmpty(ostrzezenia))
                    {
                        
                        //ustawienie reszty
                        Podmiot podmiot = null;
                        // The buyer found here becomes both the document's subject and its buyer.
                        // The recipient lookup reuses the same variable but assigns it only when
                        // its own lookup succeeds.
                        if (!string.IsNullOrEmpty(daneNaglowka.Nabywca) && ZnajdzPodmiot(daneNaglowka.Nabywca, out podmiot))
                        {
                            dokument.Dane.Podmiot = podmiot;
                            dokument.Dane.NabywcaSprzedawca = podmiot;
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.Odbiorca) && ZnajdzPodmiot(daneNaglowka.Odbiorca, out podmiot))
                            dokument.Dane.Odbiorca = podmiot;
                        if (!string.IsNullOrEmpty(daneNaglowka.Waluta))
                            dokument.Dane.Waluta = uchwyt.PodajObiektTypu<IWaluty>().Znajdz(daneNaglowka.Waluta).Dane;
                        if (!string.IsNullOrEmpty(daneNaglowka.Transakcja))
                            dokument.Dane.TransakcjaHandlowa = ZnajdzTransakcjeHandlowa(daneNaglowka.Transakcja);
                        if (!string.IsNullOrEmpty(daneNaglowka.StatusDokumentu))
                            dokument.Dane.StatusDokumentu = ZnajdzStatusDokumentuSprzedazy(daneNaglowka.StatusDokumentu);
                        if (!string.IsNullOrEmpty(daneNaglowka.Kategoria))
                            dokument.Dane.KategoriaDokumentu = ZnajdzKategorie(daneNaglowka.Kategoria);
                        if (!string.IsNullOrEmpty(daneNaglowka.Tytul))
                            dokument.Dane.Tytul = daneNaglowka.Tytul;
                        if (!string.IsNullOrEmpty(daneNaglowka.Podtytul))
                            dokument.Dane.Podtytul = daneNaglowka.Podtytul;
                        if (!string.IsNullOrEmpty(daneNaglowka.Uwagi))
                            dokument.Dane.Uwagi = daneNaglowka.Uwagi;
                        if (!string.IsNullOrEmpty(daneNaglowka.Odebral))
                        {
                            dokument.Dane.Odebral = daneNaglowka.Odebral;
                        }



                        #endregion

                        #region dodawanie pozycji

                        // Every row of the group, the first one included, becomes one position.
                        for (int i = 0; i < dane.Count; i++)
                        {
                            PozycjaDokumentu pozycjaDokumentu = null;
                            try
                            {
                                // Lookup starts with the symbol. If nothing is found, supplier code,
                                // barcode and name are tried in that order, each one that is filled,
                                // until one finds the product.
                                Asortyment asortyment = (!string.IsNullOrEmpty(dane[i].Symbol)) ? NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].Symbol, NexoRozpoznajTowarPo.Symbol) : null;
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].SymbolUDostawcy))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].SymbolUDostawcy, NexoRozpoznajTowarPo.SymbolDostawcy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].KodKreskowy))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].KodKreskowy, NexoRozpoznajTowarPo.KodKreskowy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].NazwaProduktu))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].NazwaProduktu, NexoRozpoznajTowarPo.Nazwa);
                                // The quantity is parsed once, so a product position and a one-off
                                // service both use the same value.
                                decimal ilosc = ZamienStringNaDecimal(dane[i].Ilosc);
                                JednostkaMiaryAsortymentu jm = (!string.IsNullOrEmpty(dane[i].JM) ? ZnajdzJednostkeMiaryAsortymentu(dane[i].JM) : null);
                                if (asortyment != null)
                                {
                                    // A unit named in the sheet takes precedence over the
                                    // product's sales unit. The sales unit is used when the column
                                    // is empty or the lookup returns null.
                                    pozycjaDokumentu = dokument.Pozycje.Dodaj(asortyment, ilosc, jm != null ? jm : asortyment.JednostkaSprzedazy);
                                    if (!string.IsNullOrEmpty(dane[i].OpisPozycji))
                                        pozycjaDokumentu.Opis = dane[i].OpisPozycji;
                                    if (!string.IsNullOrEmpty(dane[i].MagazynPozycji))
                                        pozycjaDokumentu.Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Znajdz(dane[i].MagazynPozycji).Dane;
                                    if (!string.IsNullOrEmpty(dane[i].RabatProcentowy))
                                    {
                                        decimal rabat = ZamienStringNaDecimal(dane[i].RabatProcentowy);
                                        // Discounts above 1 are read as percentages and scaled
                                        // down: 15 becomes 0.15, while 0.15 is kept as it is. A
                                        // value of exactly 1 stays 1.
                                        pozycjaDokumentu.Cena.RabatProcent = rabat > 1 ? rabat / 100 : rabat;
                                    }
                                    // When both net and gross prices are given, the gross price is
                                    // set last.
                                    if (!string.IsNullOrEmpty(dane[i].CenaNetto))
                                        pozycjaDokumentu.Cena.NettoPoRabacie = ZamienStringNaDecimal(dane[i].CenaNetto);
                                    if (!string.IsNullOrEmpty(dane[i].CenaBrutto))
                                        pozycjaDokumentu.Cena.BruttoPoRabacie = ZamienStringNaDecimal(dane[i].CenaBrutto);
                                    if (!string.IsNullOrEmpty(dane[i].StawkaVAT))
                                        pozycjaDokumentu.StawkaVat = ZnajdzStawkeVAT(dane[i].StawkaVAT);
                                    //jeśli chcemy sparować z istniejącymi kodami dostawy to trzeba użyć rozbicia pozycji
                                    //https://wiki.insert.com.pl/pl/sfera,api,programowanie,rozbicie-pozycji-rozchodowej.html
                                    if(!string.IsNullOrEmpty(dane[i].KodDostawy))
                                    {
                                        // Linking a position to an existing delivery code is done
                                        // by splitting the position.
                                        var doc = dokument as IDokumentZRozbiciem;
                                        var rozbicie = doc.RozpocznijRozbicie(pozycjaDokumentu) as IRozbiciePozycjiRozchodowe;
                                        //inicjalizuj pozycje
                                        var pozRozbicia = rozbicie.Pozycje.ToList();
                                        for(int j = 0; j < pozRozbicia.Count; j++)
                                        {
                                            // Every split line is zeroed first, so the full
                                            // quantity lands only on the line with the matching
                                            // code. If no line has that code, the exception goes
                                            // to this row's catch, which removes the position
                                            // again.
                                            rozbicie.Pozycje.ToList()[j].Ilosc = 0;
                                        }
                                        (rozbicie.Pozycje.Where(p => p.KodDostawy == dane[i].KodDostawy).FirstOrDefault() ?? throw new Exception("Brak dostawy o kodzie " + dane[i].KodDostawy)).Ilosc = ilosc;
                                        rozbicie.ZakonczRozbicie();
                                    }
                                }
                                else
                                {
                                    // A row whose product is not found by any key becomes a
                                    // one-off service. Row 7 with no name, for example, gets the
                                    // name Usługa jednorazowa dla pozycji 7 z Excel. The unit text
                                    // and the description are passed as given, and
                                    // pozycjaDokumentu stays null, so the catch has nothing to
                                    // remove for such a row.
                                    dokument.Pozycje.DodajUslugeJednorazowa(string.IsNullOrEmpty(dane[i].NazwaProduktu)? "Usługa jednorazowa dla pozycji " + dane[i].Lp + " z Excel" : dane[i].NazwaProduktu, ilosc, dane[i].JM, dane[i].OpisPozycji);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed row is logged and skipped. The document is still saved
                                // with the remaining rows.
                                // A position already added for this row is taken off again.
                                if (pozycjaDokumentu != null)
                                    dokument.Pozycje.Usun(pozycjaDokumentu);
                                LogiZapisu log = new LogiZapisu
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = string.Format(" Błąd dodawania asortymentu do pozycji: {0}", ex.Message)
                                };
                                listaLogow.Add(log);
                                continue;
                            }
                        }

                        #endregion

                        #region platnosci
                        // Holds the amount of the immediate payment so the deferred payment can
                        // subtract it. It stays 0 when the immediate payment is added without an
                        // amount.
                        decimal zaplaconoTeraz = 0;
                        if (!string.IsNullOrEmpty(daneNaglowka.PlatneTeraz))
                        {
                            // Payment forms are matched by name, ignoring letter case. A name that
                            // matches nothing adds no immediate payment.
                            var formaPlatnosci = uchwyt.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == daneNaglowka.PlatneTeraz.ToLower()).FirstOrDefault();
                            decimal kwota = 0;
                            try
                            {
                                // If parsing throws, the error is swallowed and kwota stays 0, so
                                // the immediate payment is added without an explicit amount.
                                kwota = ZamienStringNaDecimal(daneNaglowka.PlatneTerazKwota);
                            }
                            catch
                            {
                            }
                            if (formaPlatnosci != null && kwota > 0)
                                dokument.Platnosci.DodajPlatnoscNatychmiastowa(formaPlatnosci, zaplaconoTeraz = kwota);
                            else if (formaPlatnosci != null)
                                dokument.Platnosci.DodajPlatnoscNatychmiastowa(formaPlatnosci);
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.Odroczone))
                        {
                            var formaPlatnosciOdroczonej = uchwyt.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == daneNaglowka.Odroczone.ToLower()).FirstOrDefault();
                            // The deferred amount is a gross total rebuilt from all positions,
                            // services included. For each VAT group, the net after discount is
                            // multiplied by the group's Stawka, added back to the net and rounded
                            // to 2 places. Net 100 with Stawka 0.23 and net 50 with Stawka 0.08
                            // give 123.00 + 54.00 = 177.00. With 50 paid now, the deferred payment
                            // is 127.00.
                            var grupyVat = dokument.Dane.Pozycje.GroupBy(x => x.StawkaVat);
                            decimal kwotaOdroczona = grupyVat.Select(grupa =>
                            {
                                var sumaGrupy = grupa.Sum(pozycja => pozycja.Wartosc.NettoPoRabacie);
                                var wartoscPrzeliczona = sumaGrupy * grupa.Key.Stawka;
                                return Math.Round(sumaGrupy + wartoscPrzeliczona, 2);
                            }).Sum();

                            // No deferred payment for an unknown form, as for the immediate one. It
                            // pays what the immediate payment leaves to pay.
                            if (formaPlatnosciOdroczonej != null)
                                dokument.Platnosci.DodajPlatnoscOdroczona(formaPlatnosciOdroczonej, kwotaOdroczona - zaplaconoTeraz);
                        }
                        // Default cash is added only when both payment columns are empty. A column
                        // that names an unknown form therefore also suppresses this default, and
                        // if no other payment was added the document is left without one.
                        if (string.IsNullOrEmpty(daneNaglowka.PlatneTeraz) && string.IsNullOrEmpty(daneNaglowka.Odroczone))
                        {
                            var formaPlatnosci = uchwyt.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().DaneDomyslne.GotowkaPLN;
                            dokument.Platnosci.DodajPlatnoscNatychmiastowa(formaPlatnosci);
                        }



                        #endregion

                        #region zapis dokumentu do bazy
                        // On a failed save, the error text from getBledy is logged against every
                        // row after WypiszBledy, and all rows count as skipped. Rows already
                        // logged for a position error get a second entry.
                        if (!dokument.Zapisz())
                        {
                            dokument.WypiszBledy();
                            var err = NexoHelperClass.Core.Rozszerzenia.getBledy();

                            for(int i = 0;i< dane.Count; i++)
                            {
                                
                            LogiZapisu log = new LogiZapisu()
                            {
                                LP = dane[i].Lp,
                                Komunikat = string.Format(" Błąd zapisu dokumentu: {0}", err)
                            };
                            listaLogow.Add(log);
                            }

                            iIlePominieto += dane.Count;
                        }

                        else
                        {
                            // On success, every row is logged with the saved document's full
                            // signature and counted as loaded, including rows whose position
                            // failed earlier.
                            for (int i = 0; i < dane.Count; i++)
                            {
                                LogiZapisu log = new LogiZapisu()
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = string.Format(" Zapis dokumentu {0} poprawny", dokument.Dane.NumerWewnetrzny.PelnaSygnatura)
                                };
                                listaLogow.Add(log);
                            }
                            iIleWczytano += dane.Count;
                        }

                        #endregion
                    }
                    else
                    {
                        dokument.Dispose();
                        for (int i = 0; i < dane.Count; i++)
                        {
                            LogiZapisu log = new LogiZapisu()
                            {
                                LP = dane[i].Lp,
                                Komunikat = string.Format(" Błąd zapisu dokumentu: {0}", ostrzezenia)
                            };
                            listaLogow.Add(log);
                        }
                        iIlePominieto += dane.Count;
                    }
                    // Progress advances by the document's row count whether it was saved or not,
                    // and also when the outer catch is reached.
                    status.Invoke(dane.Count);
                }
            }
            catch (Exception e)
            {
                // An exception outside the per-row handling marks every row of the document as a
                // critical failure and counts it as skipped.
                for (int i = 0; i < dane.Count; i++)
                {
                    LogiZapisu log = new LogiZapisu()
                    {
                        LP = dane[i].Lp,
                        Komunikat = string.Format(" Błąd krytyczny zapisu dokumentu: {0}", e.Message)
                    };
                    listaLogow.Add(log);
                }
                iIlePominieto += dane.Count;
                status.Invoke(dane.Count);
            }
            // Runs after both the normal path and the outer catch, so the document's log entries
            // reach the caller in either case.
            logiAktualizuj.Invoke(listaLogow);
        }
        #endregion
    }
}
