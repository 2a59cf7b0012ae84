/*
 * Builds one external issue (WZ) document in the nexo Sfera from a group of spreadsheet rows and
 * logs the result for every row. Header fields are read from the first row only, while each row
 * becomes one position, either a found assortment item or a one-off service. Payments are added
 * after all positions, because the deferred amount is computed from their values. The document is
 * saved once, and the class counters iIleWczytano or iIlePominieto grow by the row count of the
 * group. The collected logs are handed to logiAktualizuj at the end.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using NexoHelperClass.Core;
using static NexoHelperClass.Core.NexoHelperClass;
using i_ImpDokExlNexo.ViewModel;
using InsERT.Moria.ModelDanych;
using InsERT.Mox.ObiektyBiznesowe;
using InsERT.Moria.Sfera;
using InsERT.Moria.Kasa;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Numeracja;
using InsERT.Moria.ModelOrganizacyjny;

namespace i_ImpDokExlNexo.Models
{
    public static partial class OperacjeNexo
    {
        //Funkcja tworzy WZ w InsERTNex3
        private static void ZapiszWZ(List<PropertyClassAll> dane,
                  PageChooseFileExcel_ViewModel.AktualizujStatus status,
        PageChooseFileExcel_ViewModel.AktualizujLogi logiAktualizuj, bool dodawajNowy, bool wymuszaj)
        {
            // Logs from every branch, including the outer catch, collect here and are passed on in
            // one call at the end.
            var logi = new List<LogiZapisu>();
            try
            {

                var uchwyt = Sfera;
                // The using block disposes the document on every path out of it, including when an
                // exception reaches the outer catch.
                using (var WZ = uchwyt.PodajObiektTypu<IWydaniaZewnetrzne>().UtworzWydanieZewnetrzne())
                {
                    // The group must hold at least one row. With an empty list, dane[0] throws,
                    // and the outer catch loops over zero rows, adds 0 to iIlePominieto and calls
                    // status(0).
                    var danewymagane = dane[0];
                    if (!String.IsNullOrEmpty(danewymagane.Magazyn))
                        WZ.Dane.Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Znajdz(danewymagane.Magazyn).Dane;
                    // The date is set only when ZamienStringNaDataTime also returns true for the
                    // text. Otherwise the document keeps its own date.
                    if (!String.IsNullOrEmpty(danewymagane.DataWystawienia) && ZamienStringNaDataTime(danewymagane.DataWystawienia))
                        WZ.Dane.DataWydaniaWystawienia = Convert.ToDateTime(danewymagane.DataWystawienia);
                    #region Numer
                    //Jeżeli nic nie zaznaczono to dodaj nowy
                    if (dodawajNowy)
                    {   //nie zmieniaj numeru

                    }
                    else if (wymuszaj)
                    {          //Dodaj numer z excela

                        // Reached only when dodawajNowy is false and wymuszaj is true. When both
                        // are false, the numbering is not touched either. Non-integer text in
                        // Numer makes Convert.ToInt32 throw, which the outer catch logs as a
                        // critical error for every row.
                        WZ.ZarezerwujNumer(Convert.ToInt32(danewymagane.Numer));
                    }
                    #endregion Numer

                    // A non-empty warning skips all further filling and saving, and that warning
                    // text is logged for each row of the group.
                    string ostrzezenia = WZ.SprawdzOstrzezeniaRezerwacji();

                    if (string.IsNullOrEmpty(ostrzezenia))

                    {
                        // One variable serves both lookups. The buyer search overwrites it only
                        // after the recipient has already been assigned.
                        InsERT.Moria.ModelDanych.Podmiot podmiot = null;
                        if (!String.IsNullOrEmpty(danewymagane.Odbiorca) && ZnajdzPodmiot(danewymagane.Odbiorca, out podmiot))
                            WZ.Dane.Podmiot = podmiot;
                        if (!String.IsNullOrEmpty(danewymagane.Nabywca) && ZnajdzPodmiot(danewymagane.Nabywca, out podmiot))
                        {
                            // The other party's role is set to 0 in the same step as the buyer,
                            // and only when a buyer is found.
                            WZ.Dane.RolaInnegoPodmiotu = 0;
                            WZ.Dane.NabywcaSprzedawca = podmiot;
                        }
                        if (!String.IsNullOrEmpty(danewymagane.Oryginal))
                            WZ.Dane.NumerZewnetrzny = danewymagane.Oryginal;
                        if (!String.IsNullOrEmpty(danewymagane.TerminFakturowania) && ZamienStringNaDataTime(danewymagane.TerminFakturowania))
                            WZ.Dane.TerminFakturowania = Convert.ToDateTime(danewymagane.TerminFakturowania);
                        if (!String.IsNullOrEmpty(danewymagane.Transakcja))
                            WZ.Dane.TransakcjaHandlowa = ZnajdzTransakcjeHandlowa(danewymagane.Transakcja);
                        if (!String.IsNullOrEmpty(danewymagane.Kategoria))
                            WZ.Dane.KategoriaDokumentu = ZnajdzKategorie(danewymagane.Kategoria);
                        if (!String.IsNullOrEmpty(danewymagane.Tytul))
                            WZ.Dane.Tytul = danewymagane.Tytul;
                        if (!String.IsNullOrEmpty(danewymagane.Podtytul))
                            WZ.Dane.Podtytul = danewymagane.Podtytul;
                        if (!String.IsNullOrEmpty(danewymagane.Uwagi))
                            WZ.Dane.Uwagi = danewymagane.Uwagi;
                        if (!String.IsNullOrEmpty(danewymagane.Stanowisko))
                            WZ.Dane.StanowiskoKasowe = uchwyt.PodajObiektTypu<IStanowiskaKasowe>().Dane.Wszystkie().ToList().Where(x => x.Symbol == danewymagane.Stanowisko).FirstOrDefault();
                        if (!String.IsNullOrEmpty(danewymagane.Odebral))
                            WZ.Dane.Odebral = danewymagane.Odebral;


                        // Each row has its own try. A failing row is logged and left out, while
                        // the document is still saved with the remaining positions.
                        for (int i = 0; i < dane.Count; i++)
                        {
                            PozycjaDokumentu pozycja = null;
                            try
                            {
                                var asortyment = !string.IsNullOrEmpty(dane[i].Symbol) ? Asortyment_Szukaj(dane[i].Symbol, NexoRozpoznajTowarPo.Symbol) : null;
                                // After Symbol, SymbolUDostawcy, KodKreskowy and NazwaProduktu are
                                // tried in that order, each one that is filled, until one finds the
                                // product.
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].SymbolUDostawcy)) asortyment = Asortyment_Szukaj(dane[i].SymbolUDostawcy, NexoRozpoznajTowarPo.SymbolDostawcy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].KodKreskowy)) asortyment = Asortyment_Szukaj(dane[i].KodKreskowy, NexoRozpoznajTowarPo.KodKreskowy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].NazwaProduktu)) asortyment = Asortyment_Szukaj(dane[i].NazwaProduktu, NexoRozpoznajTowarPo.Nazwa);

                                // The quantity is parsed before the item check, so an exception
                                // from ZamienStringNaDecimal lands in this row's catch even for a
                                // one-off service.
                                var iloscTowaru = ZamienStringNaDecimal(dane[i].Ilosc);
                                // When JM is empty or not found, the position below falls back to
                                // the item's JednostkaSprzedazy.
                                var jm = !string.IsNullOrEmpty(dane[i].JM) ? ZnajdzJednostkeMiaryAsortymentu(dane[i].JM) : null;
                                if (asortyment != null)
                                {

                                    // pozycja is assigned here so that the catch can remove the
                                    // position if a later step of this row throws.
                                    pozycja = WZ.Pozycje.Dodaj(asortyment, iloscTowaru, jm != null ? jm : asortyment.JednostkaSprzedazy);

                                    if (!String.IsNullOrEmpty(dane[i].OpisPozycji))
                                        pozycja.Opis = dane[i].OpisPozycji;
                                    if (!String.IsNullOrEmpty(dane[i].MagazynPozycji))
                                        pozycja.Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Znajdz(dane[i].MagazynPozycji).Dane;
                                    // When both prices are filled, the gross price is set after
                                    // the net one.
                                    if (!String.IsNullOrEmpty(dane[i].CenaNetto))
                                        pozycja.Cena.NettoPoRabacie = ZamienStringNaDecimal(dane[i].CenaNetto);
                                    if (!String.IsNullOrEmpty(dane[i].CenaBrutto))
                                        pozycja.Cena.BruttoPoRabacie = ZamienStringNaDecimal(dane[i].CenaBrutto);
                                    if (!String.IsNullOrEmpty(dane[i].RabatProcentowy))
                                    {
                                        var rabat = ZamienStringNaDecimal(dane[i].RabatProcentowy);
                                        // Values above 1 are read as percent and values up to 1 as
                                        // a fraction. For example, 15 becomes 0.15, 0.15 stays
                                        // 0.15, and 1 stays 1.
                                        pozycja.Cena.RabatProcent = rabat > 1 ? rabat / 100 : rabat;
                                    }
                                    if (!String.IsNullOrEmpty(dane[i].StawkaVAT))
                                        pozycja.StawkaVat = ZnajdzStawkeVAT(dane[i].StawkaVAT);
                                    if (!string.IsNullOrEmpty(dane[i].KodDostawy))
                                    {
                                        // The lot split runs only for a found item, since the
                                        // split is started from the position just added.
                                        var dokumentzRozbiciem = (IDokumentZRozbiciem)WZ;
                                        var obiektRozbicia = (dokumentzRozbiciem.RozpocznijRozbicie(pozycja) as IRozbiciePozycjiRozchodowe);
                                        List<IPozycjaRozbiciaRozchodowa> pozycjeRozbicia = obiektRozbicia.Pozycje.ToList();
                                        // Every lot line of the split is zeroed first. The whole
                                        // quantity then goes to the lot whose KodDostawy matches.
                                        // If no lot matches, the row throws and is logged by the
                                        // catch below.
                                        for (int x = 0; x < pozycjeRozbicia.Count; x++)
                                        {
                                            // The list is rebuilt from obiektRozbicia.Pozycje on
                                            // every pass and indexed by x. The count comes from
                                            // the snapshot taken above.
                                            obiektRozbicia.Pozycje.ToList()[x].Ilosc = 0;
                                        }

                                        (obiektRozbicia.Pozycje.Where(p => p.KodDostawy == dane[i].KodDostawy).FirstOrDefault() ?? throw new Exception("Brak dostawy o kodzie " + dane[i].KodDostawy)).Ilosc = iloscTowaru;
                                        // Closing the split takes effect only when a matching lot
                                        // was found. A throw in the line above skips it.
                                        obiektRozbicia.ZakonczRozbicie();
                                    }
                                }
                                else
                                {
                                    // This branch runs when no lookup found an item. A row with Lp
                                    // 5 and no product name becomes a service called "Usługa
                                    // jednorazowa dla pozycji 5 z Excel". JM is passed as raw
                                    // text.
                                    WZ.Pozycje.DodajUslugeJednorazowa(string.IsNullOrEmpty(dane[i].NazwaProduktu) ? "Usługa jednorazowa dla pozycji " + dane[i].Lp + " z Excel" : dane[i].NazwaProduktu, iloscTowaru, dane[i].JM, dane[i].OpisPozycji);
                                }
                            }
                            catch (Exception wyjatek)
                            {
                                // A position already added for this row is taken off again.
                                if (pozycja != null)
                                    WZ.Pozycje.Usun(pozycja);
                                // The message carries the row's Lp so that it can be matched to
                                // the spreadsheet line.
                                LogiZapisu log = new LogiZapisu()
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = $" Błąd dodawania asortymentu do pozycji: {wyjatek.Message}"
                                };
                                logi.Add(log);
                                // The loop moves on to the next row. The header and the already
                                // added positions are kept.
                                continue;
                            }
                        }


                        // dodawanie platnosci

                        decimal zaplaconoTeraz = 0;
                        // zaplaconoTeraz stays 0 unless an immediate payment is added with an
                        // explicit amount, and the deferred amount below depends on it.
                        if (!string.IsNullOrEmpty(danewymagane.PlatneTeraz))
                        {
                            // The payment form is matched by name without regard to case. An
                            // unknown name gives null, and then no immediate payment is added.
                            var platnosc = uchwyt.PodajObiektTypu<IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == danewymagane.PlatneTeraz.ToLower()).FirstOrDefault();
                            decimal kwota = 0;
                            try
                            {
                                // An unparsable or empty amount is ignored and leaves kwota at 0.
                                // In that case the payment is added without an amount.
                                kwota = ZamienStringNaDecimal(danewymagane.PlatneTerazKwota);
                            }
                            catch
                            {
                            }


                            // The assignment inside the argument records the paid amount for the
                            // deferred calculation. In the branch without an amount,
                            // zaplaconoTeraz remains 0.
                            if (platnosc != null && kwota > 0)
                                WZ.Platnosci.DodajPlatnoscNatychmiastowa(platnosc, zaplaconoTeraz = kwota);
                            else if (platnosc != null)
                                WZ.Platnosci.DodajPlatnoscNatychmiastowa(platnosc);
                        }
                        if (!string.IsNullOrEmpty(danewymagane.Odroczone))
                        {
                            var platnosc = uchwyt.PodajObiektTypu<IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == danewymagane.Odroczone.ToLower()).FirstOrDefault();

                            // Positions are grouped by VAT rate so that tax is computed once per
                            // rate on the summed net value.
                            var grupyPozycjiWgVAT = WZ.Dane.Pozycje.GroupBy(x => x.StawkaVat).ToList();
                            // For example, two 23% positions with net values of 100 and 50 give
                            // 150 + 34.5 = 184.50. Each group is rounded to 2 decimals before the
                            // groups are added together.
                            decimal wartoscPozycjiWDokumencie = grupyPozycjiWgVAT.Sum(grupa =>
                            {
                                decimal sumaNetto = grupa.Sum(pozycja => pozycja.Wartosc.NettoPoRabacie);
                                decimal podatekVAT = sumaNetto * grupa.Key.Stawka;

                                return Math.Round(sumaNetto + podatekVAT, 2);
                            });
                            // No deferred payment for an unknown form, as for the immediate one. It
                            // pays what the immediate payment leaves to pay.
                            if (platnosc != null)
                                WZ.Platnosci.DodajPlatnoscOdroczona(platnosc, wartoscPozycjiWDokumencie - zaplaconoTeraz);
                        }
                        //Jak nie zaznaczono żadnej płatności to wpisz płatność natychmiastową o płatności domyślnej

                        if (string.IsNullOrEmpty(danewymagane.PlatneTeraz) && string.IsNullOrEmpty(danewymagane.Odroczone))
                        {
                            // This default applies only when both payment columns are empty. A
                            // filled but unknown name adds no payment at all.
                            var platnosc = uchwyt.PodajObiektTypu<IFormyPlatnosci>().DaneDomyslne.GotowkaPLN;
                            WZ.Platnosci.DodajPlatnoscNatychmiastowa(platnosc);
                        }
                        // Zapisz returns false when saving fails, and this branch marks the whole
                        // group as skipped.
                        if (!WZ.Zapisz())
                        {
                            // WypiszBledy runs first, and the text that Rozszerzenia.getBledy
                            // returns afterwards is repeated in every row's log.
                            WZ.WypiszBledy();
                            string komunikat = Rozszerzenia.getBledy();
                            for (var i = 0; i < dane.Count; i++)
                            {
                                LogiZapisu log = new LogiZapisu()
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = $" Błąd zapisu dokumentu: {komunikat}"
                                };
                                logi.Add(log);
                            }
                            // Every row of the group counts as skipped, even rows whose positions
                            // were fine.
                            iIlePominieto = iIlePominieto + dane.Count;
                        }
                        else
                        {
                            // On success, every row logs the same full document signature, which
                            // the save has assigned by now.
                            for (var i = 0; i < dane.Count; i++)
                            {
                                LogiZapisu log = new LogiZapisu()
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = $" Zapis dokumentu {WZ.Dane.NumerWewnetrzny.PelnaSygnatura} poprawny"
                                };
                                logi.Add(log);
                            }

                            // All rows of the group count as loaded, including rows whose position
                            // failed and was logged above.
                            iIleWczytano = iIleWczytano + dane.Count;

                        }
                    }
                    else
                    {
                        // The document is disposed here before logging the warning, and the using
                        // block disposes it again on exit.
                        WZ.Dispose();
                        for (var i = 0; i < dane.Count; i++)
                        {
                            LogiZapisu log = new LogiZapisu()
                            {
                                LP = dane[i].Lp,
                                Komunikat = $" Błąd zapisu dokumentu: {ostrzezenia}"
                            };
                            logi.Add(log);
                        }
                        iIlePominieto = iIlePominieto + dane.Count;
                    }
                    // Not reached when the outer catch runs, which counts the rows as skipped
                    // and advances progress itself.
                    status(dane.Count);
                }
            }
            catch (Exception wyjatek)
            {
                // A failure outside the per-row catch, such as a header lookup or a number
                // reservation, ends up here. Each row then gets the same critical message.
                for (var i = 0; i < dane.Count; i++)
                {
                    LogiZapisu log = new LogiZapisu()
                    {
                        LP = dane[i].Lp,
                        Komunikat = $" Błąd krytyczny zapisu dokumentu: {wyjatek.Message}"
                    };
                    logi.Add(log);
                }
                iIlePominieto = iIlePominieto + dane.Count;
                // Progress advances by the full group here as well, so that the caller's count
                // matches the rows handled.
                status(dane.Count);
            }
            // This call runs on every path, after success, after a save error and after the outer
            // catch.
            logiAktualizuj(logi);
        }
    }

}
