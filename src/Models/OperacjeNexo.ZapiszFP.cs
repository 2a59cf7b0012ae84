/*
 * Builds one pro forma invoice in the nexo Sfera, created from the customer-orders object, out of
 * a group of parsed spreadsheet rows. The first row supplies the header, the numbering and the
 * payments, and every row becomes one position. The header is filled first, then the positions,
 * then the payments, because the deferred amount is summed from the positions already added. A
 * position that fails is removed and logged, but the document is still saved with the remaining
 * positions. Every outcome goes into a local log list that is passed to logiAktualizuj once at the
 * end, and the shared counters and the status callback advance by the row count.
 */
using i_ImpDokExlNexo;
using i_ImpDokExlNexo.ViewModel;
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
using Sfera = InsERT.Moria.Sfera;

namespace i_ImpDokExlNexo.Models
{
    public static partial class OperacjeNexo
    {

        /// <summary>
        /// When dodawajNowy is set, numbering is left to the system. Otherwise, when wymuszaj is
        /// set, the number from the first row's Numer is reserved. When both are false, neither
        /// step runs. Every row in dane ends up in this single document.
        /// </summary>
        private static void ZapiszFP(List<PropertyClassAll> dane, PageChooseFileExcel_ViewModel.AktualizujStatus status, PageChooseFileExcel_ViewModel.AktualizujLogi logiAktualizuj, bool dodawajNowy, bool wymuszaj)
        {
            // Collects the entries of every path. It is handed to logiAktualizuj only after the
            // try/catch, so both the normal path and the critical-error path report through it.
            List<LogiZapisu> logi = new List<LogiZapisu>();
            try
            {
                Uchwyt uchwyt = NexoHelperClass.Core.NexoHelperClass.Sfera;
                // The using block disposes the created document on every exit, including when an
                // exception reaches the outer catch.
                using (var dokument = uchwyt.PodajObiektTypu<IZamowieniaOdKlientow>().UtworzFaktureProForma())
                {



                    // An empty dane throws here. The outer catch then logs no rows and calls
                    // status(0).
                    PropertyClassAll firstRow = dane[0];
                    //dodawanie magazynu

                    if (!String.IsNullOrEmpty(firstRow.Magazyn)) dokument.Dane.Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Znajdz(firstRow.Magazyn).Dane;
                    // Each date is assigned only when ZamienStringNaDataTime returns true for the
                    // text, and only then is Convert.ToDateTime applied.
                    if (!String.IsNullOrEmpty(firstRow.DataWystawienia) && ZamienStringNaDataTime(firstRow.DataWystawienia)) dokument.Dane.DataWydaniaWystawienia = Convert.ToDateTime(firstRow.DataWystawienia);
                    if (!String.IsNullOrEmpty(firstRow.TerminRealizacji) && ZamienStringNaDataTime(firstRow.TerminRealizacji)) dokument.Dane.TerminRealizacji = Convert.ToDateTime(firstRow.TerminRealizacji);
                    if (dodawajNowy)
                    {
                    }
                    else if (wymuszaj)
                    {
                        // A non-numeric Numer makes Convert.ToInt32 throw. The outer catch then
                        // logs every row as a critical error.
                        dokument.ZarezerwujNumer(Convert.ToInt32(firstRow.Numer));
                    }
                    // An empty result means the reservation raised no warnings. Any other text
                    // abandons the whole document and becomes every row's error message.
                    string bledy = dokument.SprawdzOstrzezeniaRezerwacji();
                    if (String.IsNullOrEmpty(bledy))
                    {
                        Podmiot podmiot = null;
                        // The same podmiot variable serves all three lookups. A party that is not
                        // found leaves its field on the document unchanged.
                        if (!String.IsNullOrEmpty(firstRow.Zamawiajacy) && ZnajdzPodmiot(firstRow.Zamawiajacy, out podmiot)) dokument.Dane.Podmiot = podmiot;
                        if (!String.IsNullOrEmpty(firstRow.Odbiorca) && ZnajdzPodmiot(firstRow.Odbiorca, out podmiot)) dokument.Dane.Odbiorca = podmiot;
                        if (!String.IsNullOrEmpty(firstRow.Nabywca) && ZnajdzPodmiot(firstRow.Nabywca, out podmiot)) dokument.Dane.NabywcaSprzedawca = podmiot;
                        if (!String.IsNullOrEmpty(firstRow.Oryginal)) dokument.Dane.NumerZewnetrzny = firstRow.Oryginal;
                        if (!String.IsNullOrEmpty(firstRow.Transakcja)) dokument.Dane.TransakcjaHandlowa = ZnajdzTransakcjeHandlowa(firstRow.Transakcja);
                        if (!String.IsNullOrEmpty(firstRow.StatusDokumentu)) dokument.Dane.StatusDokumentu = ZnajdzStatusDokumentuZamowienia(firstRow.StatusDokumentu);
                        if (!String.IsNullOrEmpty(firstRow.Kategoria)) dokument.Dane.KategoriaDokumentu = ZnajdzKategorie(firstRow.Kategoria);
                        if (!String.IsNullOrEmpty(firstRow.Tytul)) dokument.Dane.Tytul = firstRow.Tytul;
                        if (!String.IsNullOrEmpty(firstRow.Podtytul)) dokument.Dane.Podtytul = firstRow.Podtytul;
                        if (!String.IsNullOrEmpty(firstRow.Uwagi)) dokument.Dane.Uwagi = firstRow.Uwagi;
                        if (!String.IsNullOrEmpty(firstRow.Odebral)) dokument.Dane.Odebral = firstRow.Odebral;


                        //dodawanie pozycji
                        for (var i = 0; i < dane.Count; i++)
                        {
                            // Declared outside the try so the catch can remove a position that was
                            // already added before a later step failed.
                            PozycjaDokumentu pozycja = null;
                            try
                            {
                                // Lookups run in this order: symbol, supplier symbol, barcode,
                                // then name, and the first match wins. For example, an unknown
                                // symbol with a matching barcode resolves by barcode. A row that
                                // matches nothing becomes a one-time service position.
                                var asor = !String.IsNullOrEmpty(dane[i].Symbol) ? NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].Symbol, NexoRozpoznajTowarPo.Symbol) : null;
                                if (asor == null && !String.IsNullOrEmpty(dane[i].SymbolUDostawcy)) asor = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].SymbolUDostawcy, NexoRozpoznajTowarPo.SymbolDostawcy);
                                if (asor == null && !String.IsNullOrEmpty(dane[i].KodKreskowy)) asor = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].KodKreskowy, NexoRozpoznajTowarPo.KodKreskowy);
                                if (asor == null && !String.IsNullOrEmpty(dane[i].NazwaProduktu)) asor = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].NazwaProduktu, NexoRozpoznajTowarPo.Nazwa);

                                // Any exception from parsing, lookups or position setup lands in
                                // this row's catch and does not stop the other rows.
                                decimal ilosc = ZamienStringNaDecimal(dane[i].Ilosc);
                                var jednMiary = !String.IsNullOrEmpty(dane[i].JM) ? ZnajdzJednostkeMiaryAsortymentu(dane[i].JM) : null;

                                if (asor != null)
                                {
                                    // Without a JM column, or when ZnajdzJednostkeMiaryAsortymentu
                                    // returns null, the product's sales unit is used.
                                    pozycja = dokument.Pozycje.Dodaj(asor, ilosc, jednMiary != null ? jednMiary : asor.JednostkaSprzedazy);
                                    if (!String.IsNullOrEmpty(dane[i].OpisPozycji)) pozycja.Opis = dane[i].OpisPozycji;
                                    if (!String.IsNullOrEmpty(dane[i].MagazynPozycji)) pozycja.Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Znajdz(dane[i].MagazynPozycji).Dane;
                                    //Sprawdzenie wprowdzonych cen
                                    if (!String.IsNullOrEmpty(dane[i].CenaNetto)) pozycja.Cena.NettoPoRabacie = ZamienStringNaDecimal(dane[i].CenaNetto);
                                    // When both prices are given, the gross price is assigned
                                    // after the net price.
                                    if (!String.IsNullOrEmpty(dane[i].CenaBrutto)) pozycja.Cena.BruttoPoRabacie = ZamienStringNaDecimal(dane[i].CenaBrutto);
                                    if (!String.IsNullOrEmpty(dane[i].RabatProcentowy))
                                    {
                                        decimal rabat = ZamienStringNaDecimal(dane[i].RabatProcentowy);
                                        // Percentages above 1 are read as whole numbers: 15
                                        // becomes 0.15, while 0.15 is kept as it is.
                                        pozycja.Cena.RabatProcent = rabat > 1 ? rabat / 100 : rabat;
                                    }
                                    if (!String.IsNullOrEmpty(dane[i].StawkaVAT)) pozycja.StawkaVat = ZnajdzStawkeVAT(dane[i].StawkaVAT);

                                    //przydzielanie dostawy
                                    if (!String.IsNullOrEmpty(dane[i].KodDostawy))
                                    {
                                        // Delivery assignment goes through the document's split
                                        // interface. A failed cast is caught per row.
                                        var dokumentZRozbiciem = (IDokumentZRozbiciem)dokument;


                                        var rozbicie = dokumentZRozbiciem.RozpocznijRozbicie(pozycja) as IRozbiciePozycjiRozchodowe;

                                        // If no split line carries the requested delivery code, an
                                        // exception is thrown. The row catch then removes the
                                        // position and logs the message.
                                        var pozycjeRozbicia = rozbicie.Pozycje.ToList();
                                        for (int p = 0; p < pozycjeRozbicia.Count(); p++)
                                        {
                                            // Every split line is set to zero first, so the full
                                            // quantity goes to the one chosen delivery and none
                                            // stays on the others.
                                            rozbicie.Pozycje.ToList()[p].Ilosc = 0;
                                        }
                                        (rozbicie.Pozycje.Where(p => p.KodDostawy == dane[i].KodDostawy).FirstOrDefault() ?? throw new Exception("Brak dostawy o kodzie " + dane[i].KodDostawy)).Ilosc = ilosc;
                                        // The split is finished only after the quantities are set,
                                        // so the final zero and non-zero values are the ones it
                                        // commits.
                                        rozbicie.ZakonczRozbicie();
                                    }
                                }
                                else
                                {
                                    //dodanie pozycji usługowej
                                    pozycja = dokument.Pozycje.DodajUslugeJednorazowa(String.IsNullOrEmpty(dane[i].NazwaProduktu) ? "Usługa jednorazowa dla pozycji " + dane[i].Lp + " z Excel" : dane[i].NazwaProduktu, ilosc, dane[i].JM, dane[i].OpisPozycji);

                                }





                            }
                            catch (Exception ex)
                            {
                                //log błąd zapisu pozycji
                                // A position already added for this row is taken off again.
                                if (pozycja != null)
                                    dokument.Pozycje.Usun(pozycja);
                                // Because the document is still saved afterwards, this row also
                                // gets the save result entry, so it can appear in the log twice.
                                LogiZapisu logZapisu = new LogiZapisu
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = String.Format(" Błąd dodawania asortymentu do pozycji: {0}", ex.Message)
                                };

                                logi.Add(logZapisu);
                            }
                        }


                        // Holds the amount actually paid now. It stays 0 unless an amount is
                        // given, and it is subtracted from the deferred payment.
                        decimal zaplaconoTeraz = 0;
                        if (!String.IsNullOrEmpty(firstRow.PlatneTeraz))
                        {
                            // All payment forms are read and matched by lower-cased name. The
                            // first match is used, and an unknown name gives null.
                            FormaPlatnosci formaPlatnosci = uchwyt.PodajObiektTypu<IFormyPlatnosci>().Dane.Wszystkie().ToList().FirstOrDefault(x => x.Nazwa.ToLower() == firstRow.PlatneTeraz.ToLower());
                            decimal kwota = 0;
                            // A parse failure is swallowed and leaves kwota at 0. The immediate
                            // payment is then added without an explicit amount.
                            try { kwota = ZamienStringNaDecimal(firstRow.PlatneTerazKwota); } catch { }
                            // The assignment inside the call records the paid amount for the
                            // deferred calculation.
                            if (formaPlatnosci != null && kwota > 0) dokument.Platnosci.DodajPlatnoscNatychmiastowa(formaPlatnosci, zaplaconoTeraz = kwota);
                            else if (formaPlatnosci != null) dokument.Platnosci.DodajPlatnoscNatychmiastowa(formaPlatnosci);
                        }
                        if (!String.IsNullOrEmpty(firstRow.Odroczone))
                        {
                            FormaPlatnosci formaPlatnosci = uchwyt.PodajObiektTypu<IFormyPlatnosci>().Dane.Wszystkie().ToList().FirstOrDefault(x => x.Nazwa.ToLower() == firstRow.Odroczone.ToLower());
                            // Grouping uses the document's own positions, so service positions and
                            // prices already applied by the library are included.
                            var grupowaniePoStawce = dokument.Dane.Pozycje.GroupBy(x => x.StawkaVat);

                            // Iteracja po grupach i sumowanie wartości pozycji
                            decimal kwotaOdroczona = grupowaniePoStawce.Sum(grupa =>
                            {
                                // Example: net positions of 100 at a rate of 0.23 give 123.00, and
                                // 50 at a rate of 0.08 give 54.00. The total is 177, and with 50
                                // paid now the deferred payment is 127.
                                decimal sumaPozycjiBezVAT = grupa.Sum(pozycja => pozycja.Wartosc.NettoPoRabacie); //OBLICZANIE WARTOŚCI Z BAZY (NIE LICZAC PODATKU RYCZAŁTOWEGO !!)
                                decimal wartoscVAT = sumaPozycjiBezVAT * grupa.Key.Stawka;
                                return Math.Round(sumaPozycjiBezVAT + wartoscVAT, 2);
                            });
                            // No deferred payment for an unknown form, as for the immediate one. It
                            // pays what the immediate payment leaves to pay.
                            if (formaPlatnosci != null)
                                dokument.Platnosci.DodajPlatnoscOdroczona(formaPlatnosci, kwotaOdroczona - zaplaconoTeraz);
                        }
                        // The default cash payment is chosen only when both payment columns are
                        // empty.
                        if (String.IsNullOrEmpty(firstRow.PlatneTeraz) && String.IsNullOrEmpty(firstRow.Odroczone))
                        {
                            // The library's default cash form in PLN.
                            var formaPlatnosciGotowka = uchwyt.PodajObiektTypu<IFormyPlatnosci>().DaneDomyslne.GotowkaPLN;
                            dokument.Platnosci.DodajPlatnoscNatychmiastowa(formaPlatnosciGotowka);
                        }



                        // When Zapisz returns false, the document is not saved and its errors are
                        // collected instead.
                        if (!dokument.Zapisz())
                        {
                            //obsługa błędów z dokumentu
                            dokument.WypiszBledy();
                            // The same error text from Rozszerzenia.getBledy is written into every
                            // row's entry.
                            var bledyDok = Rozszerzenia.getBledy();
                            for (var i = 0; i < dane.Count; i++)
                            {
                                //log błąd zapisu dokumentu
                                LogiZapisu logZapisu = new LogiZapisu
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = String.Format(" Błąd zapisu dokumentu: {0}", bledyDok)
                                };

                                logi.Add(logZapisu);

                            }
                            // Every row of the group counts as skipped, because the document is
                            // saved either whole or not at all.
                            iIlePominieto += dane.Count;

                        }
                        else
                        {

                            // Each row's entry carries the full signature of the saved document's
                            // internal number.
                            for (var i = 0; i < dane.Count; i++)
                            {
                                //log zapis dokumentu poprawny
                                LogiZapisu logZapisu = new LogiZapisu
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = String.Format(" Zapis dokumentu {0} poprawny", dokument.Dane.NumerWewnetrzny.PelnaSygnatura)
                                };

                                logi.Add(logZapisu);

                            }
                            // Counts every row as loaded, even rows whose position failed and was
                            // removed.
                            iIleWczytano += dane.Count;
                        }

                    }
                    else
                    {
                        //Usunięcie rezerwacji w przypadku wystąpienia błędu zapisu dokumentu
                        dokument.Dispose();
                        // The entries repeat the reservation warnings returned earlier, one per
                        // row.
                        for (var i = 0; i < dane.Count; i++)
                        {
                            //log błąd zapisu dokumentu
                            LogiZapisu logZapisu = new LogiZapisu
                            {
                                LP = dane[i].Lp,
                                Komunikat = String.Format(" Błąd zapisu dokumentu: {0}", bledy)
                            };

                            logi.Add(logZapisu);
                        }
                        iIlePominieto += dane.Count;

                    }
                    // Progress advances by the row count whether the document was saved or
                    // skipped. After a critical error the outer catch advances it.
                    status(dane.Count);


                }
            }
            catch (Exception ex)
            {
                // Any exception outside the per-row catch lands here, for example a lookup failing
                // in the header or during saving. Every row is logged with its message.
                for (var i = 0; i < dane.Count; i++)
                {
                    //log błąd błąd zapisu dokumentu
                    LogiZapisu logZapisu = new LogiZapisu
                    {
                        LP = dane[i].Lp,
                        Komunikat = String.Format(" Błąd krytyczny zapisu dokumentu: {0}", ex.Message)
                    };

                    logi.Add(logZapisu);
                }
                iIlePominieto += dane.Count;
                // The status callback advances here because the exception skipped the status call
                // inside the try.
                status(dane.Count);
            }
            // Runs once on every path, whether the document was saved, skipped or hit a critical
            // error, so all collected entries are delivered.
            logiAktualizuj(logi);


        }
    }
}
