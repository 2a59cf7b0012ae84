/*
 * Builds and saves one supplier order through the InsERT Moria (Sfera) API from a group of
 * spreadsheet rows. The first row supplies the header fields (warehouse, date, parties, titles,
 * payments), and each row becomes one document position. A row's product is looked up by symbol,
 * supplier symbol, barcode and then name; a row with no match becomes a one-off service line, and
 * a row that throws is logged and left out. Each row gets an outcome log entry, the class-level
 * loaded or skipped counter grows by the row count, and the progress and log callbacks are called
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using i_ImpDokExlNexo.ViewModel;
using i_ImpDokExlNexo.Views;
using InsERT.Moria.Klienci;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Sfera;
using InsERT.Moria.DaneDomyslne;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Kasa;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Dokumenty;
using NexoHelperClass.Core;

namespace i_ImpDokExlNexo.Models
{
    public static partial class OperacjeNexo
    {
        //Klasa w której znajdują się metody tworzenia poszczególnych dokumentów
        /// <summary>
        /// Zapis zamówień do dostawcy
        /// </summary>
        private static void ZapiszZD(List<PropertyClassAll> dane,
            PageChooseFileExcel_ViewModel.AktualizujStatus status,
            PageChooseFileExcel_ViewModel.AktualizujLogi logiAktualizuj,
            bool dodawajNowy,
            bool wymuszaj)
        {
            //Log zapisów
            List<LogiZapisu> dziennikLogowania = new List<LogiZapisu>();
            // Any exception not caught per row, including dane[0] on an empty list or a bad number
            // for reservation, lands in the outer catch, which logs every row as a critical error.
            try
            {
                //Ustanawiam połączenie
                Uchwyt uchwytGłówny = NexoHelperClass.Core.NexoHelperClass.Sfera;
                //Domyślny typ dokumentu
                Konfiguracja domyslnyTypDok = uchwytGłówny.PodajObiektTypu<IKonfiguracje>().DaneDomyslne.ZamowienieDoDostawcy;
                // A new order is created from the default supplier-order configuration; the using
                // block releases it on every path.
                using (var dokument = uchwytGłówny.PodajObiektTypu<IZamowieniaDoDostawcow>().Utworz(domyslnyTypDok))
                {
                    // Header fields are read only from the first row, so values in the same
                    // columns of later rows are ignored.
                    var pierwszyElement = dane[0];
                    // A warehouse is set only when a name is given; otherwise the document keeps
                    // the one from its default configuration.
                    if (!string.IsNullOrEmpty(pierwszyElement.Magazyn))
                    {
                        dokument.Dane.Magazyn = uchwytGłówny.PodajObiektTypu<IMagazyny>().Znajdz(pierwszyElement.Magazyn).Dane;
                    }
                    if (!string.IsNullOrEmpty(pierwszyElement.DataWystawienia))
                    {
                        // The date is only assigned when ZamienStringNaDataTime accepts the text;
                        // unparsable text is skipped silently, leaving the default date.
                        if (ZamienStringNaDataTime(pierwszyElement.DataWystawienia))
                            dokument.Dane.DataWydaniaWystawienia = Convert.ToDateTime(pierwszyElement.DataWystawienia);
                    }
                    //Sprawdzenie czy dodawać nowy dokument czy wedle mojej konfiguracji
                    if (dodawajNowy)
                    {

                    }
                    else if (wymuszaj)
                    {
                        // Only when dodawajNowy is false and wymuszaj is true is the row's Numer
                        // reserved; Convert.ToInt32 throws on non-numeric text, which ends in the
                        // outer catch.
                        dokument.ZarezerwujNumer(Convert.ToInt32(pierwszyElement.Numer));
                    }

                    // A non-empty warning text from the reservation check means nothing is added
                    // and every row is logged with that text as skipped.
                    string ostrzezenia = dokument.SprawdzOstrzezeniaRezerwacji();
                    if (string.IsNullOrEmpty(ostrzezenia))
                    {

                        //Sprawdzenie czy podmiot wewnętrzny, zewnętrzny czy nabywca
                        Podmiot podmiot = null;
                        // The same podmiot variable is reused for all three lookups; each
                        // assignment happens only when its own lookup succeeds.
                        if (!string.IsNullOrEmpty(pierwszyElement.Dostawca) && ZnajdzPodmiot(pierwszyElement.Dostawca, out podmiot))
                            dokument.Dane.Podmiot = podmiot;
                        if (!string.IsNullOrEmpty(pierwszyElement.Odbiorca) && ZnajdzPodmiot(pierwszyElement.Odbiorca, out podmiot))
                            dokument.Dane.Odbiorca = podmiot;
                        if (!string.IsNullOrEmpty(pierwszyElement.Nabywca) && ZnajdzPodmiot(pierwszyElement.Nabywca, out podmiot))
                            dokument.Dane.NabywcaSprzedawca = podmiot;
                        if (!string.IsNullOrEmpty(pierwszyElement.Potwierdzenie))
                            dokument.Dane.NumerZewnetrzny = pierwszyElement.Potwierdzenie;
                        if (!string.IsNullOrEmpty(pierwszyElement.Transakcja))
                            dokument.Dane.TransakcjaHandlowa = ZnajdzTransakcjeHandlowa(pierwszyElement.Transakcja);
                        if (!string.IsNullOrEmpty(pierwszyElement.Kategoria))
                            dokument.Dane.KategoriaDokumentu = ZnajdzKategorie(pierwszyElement.Kategoria);
                        if (!string.IsNullOrEmpty(pierwszyElement.Tytul))
                            dokument.Dane.Tytul = pierwszyElement.Tytul;
                        if (!string.IsNullOrEmpty(pierwszyElement.Podtytul))
                            dokument.Dane.Podtytul = pierwszyElement.Podtytul;
                        if (!string.IsNullOrEmpty(pierwszyElement.Uwagi))
                            dokument.Dane.Uwagi = pierwszyElement.Uwagi;
                        if (!string.IsNullOrEmpty(pierwszyElement.Odebral))
                            dokument.Dane.Odebral = pierwszyElement.Odebral;

                        // Every row, including the first, is added as a position, so a header-only
                        // first row still needs position data.
                        for (int i = 0; i < dane.Count; i++)
                        {
                            // Kept outside the try so the catch can remove a position that was
                            // already added before a later step of this row failed.
                            PozycjaDokumentu pozycja = null;
                            //znajdź asortyment
                            try
                            {
                                // Lookup starts with the symbol; an empty symbol skips straight to
                                // the next key.
                                Asortyment asortyment = !string.IsNullOrEmpty(dane[i].Symbol) ? NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].Symbol, NexoRozpoznajTowarPo.Symbol) : null;
                                // After the symbol, supplier symbol, barcode and name are tried in
                                // that order, each one that is filled, until one finds the
                                // product.
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].SymbolUDostawcy))
                                {
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].SymbolUDostawcy, NexoRozpoznajTowarPo.SymbolDostawcy);
                                }
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].KodKreskowy))
                                {
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].KodKreskowy, NexoRozpoznajTowarPo.KodKreskowy);
                                }
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].NazwaProduktu))
                                {
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].NazwaProduktu, NexoRozpoznajTowarPo.Nazwa);
                                }
                                // The quantity is parsed even for service lines, because both
                                // branches pass it on.
                                decimal ilosc = ZamienStringNaDecimal(dane[i].Ilosc);
                                // When no unit is named, or the named one is not found, the
                                // product's sales unit is used below.
                                JednostkaMiaryAsortymentu jm = !string.IsNullOrEmpty(dane[i].JM) ? ZnajdzJednostkeMiaryAsortymentu(dane[i].JM) : null;
                                if (asortyment != null)
                                {


                                    //Dodaj pozycje
                                    pozycja = dokument.Pozycje.Dodaj
                                        (
                                            asortyment,
                                            ilosc,
                                            jm != null ? jm : asortyment.JednostkaSprzedazy
                                        );
                                    // Optional row fields are applied only when filled, so empty
                                    // cells keep the values the new position got by default.
                                    if (!string.IsNullOrEmpty(dane[i].OpisPozycji))
                                        pozycja.Opis = dane[i].OpisPozycji;
                                    if (!string.IsNullOrEmpty(dane[i].MagazynPozycji))
                                        pozycja.Magazyn = uchwytGłówny.PodajObiektTypu<IMagazyny>().Znajdz(dane[i].MagazynPozycji).Dane;
                                    // If both net and gross prices are filled, the gross price is
                                    // assigned last.
                                    if (!string.IsNullOrEmpty(dane[i].CenaNetto))
                                        pozycja.Cena.NettoPoRabacie = ZamienStringNaDecimal(dane[i].CenaNetto);
                                    if (!string.IsNullOrEmpty(dane[i].CenaBrutto))
                                        pozycja.Cena.BruttoPoRabacie = ZamienStringNaDecimal(dane[i].CenaBrutto);
                                    if (!string.IsNullOrEmpty(dane[i].RabatProcentowy))
                                    {
                                        decimal rabat = ZamienStringNaDecimal(dane[i].RabatProcentowy);
                                        // Values above one are read as percentages: "15" gives
                                        // 0.15, while "0.15" stays 0.15 and a value of exactly 1
                                        // is kept as 1.
                                        pozycja.Cena.RabatProcent = rabat > decimal.One ? rabat / 100 : rabat;
                                    }
                                    if (!string.IsNullOrEmpty(dane[i].StawkaVAT))
                                        pozycja.StawkaVat = ZnajdzStawkeVAT(dane[i].StawkaVAT);
                                    // A delivery code sends the whole row quantity onto the one
                                    // matching delivery batch.
                                    if (!string.IsNullOrEmpty(dane[i].KodDostawy))
                                    {
                                        //Pobierz rozbicie pozycji
                                        IDokumentZRozbiciem dokumentZRozbiciem = dokument as IDokumentZRozbiciem;
                                        // The position is split through the document's split
                                        // interface; the split is closed with ZakonczRozbicie once
                                        // quantities are set.
                                        IRozbiciePozycjiRozchodowe rozbicie = dokumentZRozbiciem.RozpocznijRozbicie(pozycja) as IRozbiciePozycjiRozchodowe;

                                        var pozycjeRozbicia = rozbicie.Pozycje.ToList<IPozycjaRozbiciaRozchodowa>();
                                        // Every batch is zeroed first, so the whole quantity ends
                                        // up on the one batch whose delivery code matches. If no
                                        // batch matches, the row fails into the catch below.
                                        for (int j = 0; j < pozycjeRozbicia.Count; j++)
                                        {
                                            // The list is taken again from rozbicie.Pozycje for
                                            // each index, so the j-th element matches
                                            // pozycjeRozbicia in count and order.
                                            rozbicie.Pozycje.ToList<IPozycjaRozbiciaRozchodowa>()[j].Ilosc = decimal.Zero;
                                        }
                                        (rozbicie.Pozycje.Where(x => x.KodDostawy == dane[i].KodDostawy).FirstOrDefault() ?? throw new Exception("Brak dostawy o kodzie " + dane[i].KodDostawy)).Ilosc = ilosc;
                                        // Reached only when a batch with the code was found;
                                        // otherwise the exception thrown above skips this call.
                                        rozbicie.ZakonczRozbicie();
                                    }
                                }
                                else
                                {
                                    // Without a found product the row becomes a one-off service;
                                    // with no name it is labelled with its Lp, for example "Usługa
                                    // jednorazowa dla pozycji 7 z Excel".
                                    dokument.Pozycje.DodajUslugeJednorazowa
                                        (
                                        string.IsNullOrEmpty(dane[i].NazwaProduktu) ? $"Usługa jednorazowa dla pozycji {dane[i].Lp} z Excel" : dane[i].NazwaProduktu,
                                            ilosc,
                                            dane[i].JM,
                                            dane[i].OpisPozycji
                                        );
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed row is only logged. The document is still saved without
                                // it and is counted as saved for all rows.
                                // A position already added for this row is taken off again.
                                if (pozycja != null)
                                    dokument.Pozycje.Usun(pozycja);
                                // Each failing row gets its own entry with the exception text, in
                                // addition to the document outcome entry written later.
                                LogiZapisu l = new LogiZapisu()
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = $" Błąd dodawania asortymentu do pozycji: {ex.Message}"
                                };
                                // Row errors accumulate in the local log, which is passed to
                                // logiAktualizuj only once, at the very end.
                                dziennikLogowania.Add(l);
                            }
                        }
                        //Sprawdzenie formy płatności
                        decimal zaplaconoTeraz = 0;
                        // An immediate payment form is matched by name without regard to case,
                        // taking the first match.
                        if (!string.IsNullOrEmpty(pierwszyElement.PlatneTeraz))
                        {
                            // All payment forms are loaded and compared with ToLower on both
                            // sides.
                            var formaPlatnosci = uchwytGłówny.PodajObiektTypu<IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == pierwszyElement.PlatneTeraz.ToLower()).FirstOrDefault();
                            decimal dPlatne = decimal.Zero;
                            try
                            {
                                // A missing or unparsable amount leaves dPlatne at zero because
                                // the exception is swallowed.
                                dPlatne = ZamienStringNaDecimal(pierwszyElement.PlatneTerazKwota);
                            }
                            catch { }

                            // With a positive amount, zaplaconoTeraz is set inside the call so the
                            // deferred payment below can subtract it; with zero, the form is added
                            // without an amount and zaplaconoTeraz stays zero.
                            if (formaPlatnosci != null && dPlatne > decimal.Zero)
                                dokument.Platnosci.DodajPlatnoscNatychmiastowa(formaPlatnosci, zaplaconoTeraz = dPlatne);
                            else if (formaPlatnosci != null)
                                dokument.Platnosci.DodajPlatnoscNatychmiastowa(formaPlatnosci);
                        }
                        // The deferred amount is the gross total of the current positions, so it
                        // reflects only rows that were added successfully.
                        if (!string.IsNullOrEmpty(pierwszyElement.Odroczone))
                        {
                            var formaPlatnosci = uchwytGłówny.PodajObiektTypu<IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == pierwszyElement.Odroczone.ToLower()).FirstOrDefault();

                            // Positions are grouped by VAT rate so tax is computed once per rate
                            // group, not per line.
                            var listaGrup = dokument.Dane.Pozycje.GroupBy(x => x.StawkaVat);
                            // Each group gives round(net + net × rate, 2); for example net 100
                            // with a rate value of 0.23 gives 123.00, and after 50 paid now the
                            // deferred payment is 73.00.
                            var platnoscOdroczona = listaGrup.Sum(grupa =>
                            {
                                var sumaNettoPoRabacie = grupa.Sum(pozycja => pozycja.Wartosc.NettoPoRabacie);
                                var vat = sumaNettoPoRabacie * grupa.Key.Stawka;
                                return Math.Round(sumaNettoPoRabacie + vat, 2);
                            });

                            // No deferred payment for an unknown form, as for the immediate one. It
                            // pays what the immediate payment leaves to pay.
                            if (formaPlatnosci != null)
                                dokument.Platnosci.DodajPlatnoscOdroczona(formaPlatnosci, platnoscOdroczona - zaplaconoTeraz);
                        }

                        //Jeżeli nie ma płatności to domyślna gotówka
                        if (string.IsNullOrEmpty(pierwszyElement.PlatneTeraz) && string.IsNullOrEmpty(pierwszyElement.Odroczone))
                        {
                            // Used only when neither payment column is filled; a filled column
                            // naming an unknown form adds no payment at all.
                            var formaPlatnosci = uchwytGłówny.PodajObiektTypu<IFormyPlatnosci>().DaneDomyslne.GotowkaPLN;
                            dokument.Platnosci.DodajPlatnoscNatychmiastowa(formaPlatnosci);
                        }
                        //Sprawdź warunki i zapisz
                        if (!dokument.Zapisz())
                        {
                            //wypisz błędy
                            dokument.WypiszBledy();
                            // One error text for the whole document is written to every row, since
                            // a failed save rejects all of them together.
                            string bledy = Rozszerzenia.getBledy();
                            for (int i = 0; i < dane.Count; i++)
                            {
                                //Wypisanie komunikatów ze wskazaniem na line
                                LogiZapisu l = new LogiZapisu()
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = $" Błąd zapisu dokumentu: {bledy}"
                                };
                                dziennikLogowania.Add(l);
                            }
                            // All rows of the group count as skipped, including those whose
                            // positions were valid.
                            iIlePominieto += dane.Count;
                        }
                        else
                        {
                            // On success each row, including any already logged as a row error,
                            // gets the saved document's full number.
                            for (int i = 0; i < dane.Count; i++)
                            {
                                //Wypisanie komunikatów ze wskazaniem na line
                                LogiZapisu l = new LogiZapisu()
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = $" Zapis dokumentu {dokument.Dane.NumerWewnetrzny.PelnaSygnatura} poprawny"
                                };
                                dziennikLogowania.Add(l);
                            }
                            // All rows count as loaded after a successful save, even rows that
                            // were left out by the row catch.
                            iIleWczytano += dane.Count;
                        }
                    }
                    else
                    {
                        // Releases the document before logging; nothing was added to it on this
                        // path.
                        dokument.Dispose();
                        for (int i = 0; i < dane.Count; i++)
                        {
                            //Wypisanie komunikatów ze wskazaniem na line
                            LogiZapisu l = new LogiZapisu()
                            {
                                LP = dane[i].Lp,
                                Komunikat = $" Błąd zapisu dokumentu: {ostrzezenia}"
                            };
                            dziennikLogowania.Add(l);
                        }
                        iIlePominieto += dane.Count;
                    }
                    // Progress is reported when the using block finishes. After a critical error
                    // the outer catch reports it and counts the rows as skipped.
                    status(dane.Count);

                }
            }
            catch (Exception ex)
            {
                // Every row gets the critical message, whichever step failed.
                for (int i = 0; i < dane.Count; i++)
                {
                    //Wypisanie komunikatów ze wskazaniem na line
                    LogiZapisu l = new LogiZapisu()
                    {
                        LP = dane[i].Lp,
                        Komunikat = $" Błąd krytyczny zapisu dokumentu: {ex.Message}"
                    };
                    dziennikLogowania.Add(l);
                }
                iIlePominieto += dane.Count;
                // Progress is still reported for the whole group so the overall count keeps
                // advancing after a failure.
                status(dane.Count);
            }
            //Aktualizacja danych w zakładce logów
            logiAktualizuj(dziennikLogowania);
        }
    }
}
