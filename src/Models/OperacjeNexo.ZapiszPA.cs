/*
 * Builds one sales receipt in the Nexo Sfera from a group of spreadsheet rows and saves it. The
 * first row supplies the header and payment columns, and every row becomes one receipt position: a
 * matched product or a one-off service. Row failures are logged and dropped, while a failed
 * reservation check, a failed save or any exception outside the row loop affects every row of the
 * group. Results go into a per-row log list, and the class's loaded and skipped counters grow by
 * the group size. The status callback is called once per group, and the log callback is called
 * last.
 */
using i_ImpDokExlNexo;
using i_ImpDokExlNexo.ViewModel;
using InsERT.Moria.Dokumenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Kasa;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Numeracja;
using InsERT.Mox.ObiektyBiznesowe;
using NexoHelperClass.Core;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;

namespace i_ImpDokExlNexo.Models
{
    public static partial class OperacjeNexo
    {
        /// <summary>
        /// The rows in dane make up one receipt. The status callback gets the row count and
        /// logiAktualizuj gets the collected entries. dodawajNowy and wymuszaj only decide whether
        /// the Numer column is reserved as the receipt number.
        /// </summary>
        private static void ZapiszPA(List<PropertyClassAll> dane, PageChooseFileExcel_ViewModel.AktualizujStatus status, PageChooseFileExcel_ViewModel.AktualizujLogi logiAktualizuj, bool dodawajNowy, bool wymuszaj)
        {
            // Collects one or more entries per row in every path. It is handed to logiAktualizuj
            // only after the outer try and catch finish.
            List<LogiZapisu> lista = new List<LogiZapisu>();
            try
            {


                // The Sfera handle held by the helper class. Every warehouse, payment form and
                // receipt lookup below goes through it.
                InsERT.Moria.Sfera.Uchwyt uchwyt = NexoHelperClass.Core.NexoHelperClass.Sfera;
                // The using block disposes the receipt whether it is saved, rejected or left by an
                // exception.
                using (IDokumentSprzedazy paragon = uchwyt.PodajObiektTypu<IDokumentySprzedazy>().UtworzParagon())
                {
                    // Header data is read only from the first row. An empty list throws here, and
                    // the outer catch then logs nothing, adds zero to the skipped counter and
                    // reports status(0).
                    PropertyClassAll daneNaglowka = dane[0];
                    // The warehouse is looked up by the text in the column. Its Dane is read
                    // directly, so a lookup that finds nothing ends in the outer catch.
                    if (!String.IsNullOrEmpty(daneNaglowka.Magazyn)) paragon.Dane.Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Znajdz(daneNaglowka.Magazyn).Dane;
                    // A date is assigned only when the text passes ZamienStringNaDataTime.
                    // Otherwise the receipt keeps its default date.
                    if (!String.IsNullOrEmpty(daneNaglowka.DataWystawienia) && ZamienStringNaDataTime(daneNaglowka.DataWystawienia)) paragon.Dane.DataWydaniaWystawienia = Convert.ToDateTime(daneNaglowka.DataWystawienia);
                    // The delivery end date is the sale date.
                    if (!String.IsNullOrEmpty(daneNaglowka.DataZakonczeniaDostawy) && ZamienStringNaDataTime(daneNaglowka.DataZakonczeniaDostawy)) paragon.Dane.DataSprzedazy = Convert.ToDateTime(daneNaglowka.DataZakonczeniaDostawy);



                    if (dodawajNowy)
                    {
           
                    }
                    else
                    {
                        // When dodawajNowy is false and wymuszaj is true, the Numer column is
                        // reserved as the receipt number. In any other combination no number is
                        // reserved here.
                        if (wymuszaj)
                        {
                            // A Numer that is not an integer makes Convert.ToInt32 throw, and the
                            // whole group is logged as a critical error.
                            paragon.ZarezerwujNumer(Convert.ToInt32(daneNaglowka.Numer));
                        }
                    }
                    // An empty or null warning text is the only case that lets header filling,
                    // positions and saving go ahead.
                    string bledy = paragon.SprawdzOstrzezeniaRezerwacji();
                    if (String.IsNullOrEmpty(bledy))
                    {
                        if (!String.IsNullOrEmpty(daneNaglowka.Transakcja)) paragon.Dane.TransakcjaHandlowa = ZnajdzTransakcjeHandlowa(daneNaglowka.Transakcja);
                        if (!String.IsNullOrEmpty(daneNaglowka.StatusDokumentu)) paragon.Dane.StatusDokumentu = ZnajdzStatusDokumentuSprzedazy(daneNaglowka.StatusDokumentu);
                        if (!String.IsNullOrEmpty(daneNaglowka.Kategoria)) paragon.Dane.KategoriaDokumentu = ZnajdzKategorie(daneNaglowka.Kategoria);
                        if (!String.IsNullOrEmpty(daneNaglowka.Tytul)) paragon.Dane.Tytul = daneNaglowka.Tytul;
                        if (!String.IsNullOrEmpty(daneNaglowka.Podtytul)) paragon.Dane.Podtytul = daneNaglowka.Podtytul;
                        if (!String.IsNullOrEmpty(daneNaglowka.Uwagi)) paragon.Dane.Uwagi = daneNaglowka.Uwagi;
                        if (!String.IsNullOrEmpty(daneNaglowka.Odebral)) paragon.Dane.Odebral = daneNaglowka.Odebral;

                        //ASORTYMENTY
                        for (int i = 0; i < dane.Count; i++)
                        {
                            // This is declared outside the try so the catch can remove a position
                            // that was already added when a later step of the row fails.
                            PozycjaDokumentu pozycja = null;
                            try
                            {
                                // The fallback lookups run in order over supplier symbol, barcode
                                // and name, each one that is filled, until one finds the product.
                                Asortyment asortyment = !String.IsNullOrEmpty(dane[i].Symbol) ? NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].Symbol, NexoRozpoznajTowarPo.Symbol) : null;
                                if (asortyment == null && !String.IsNullOrEmpty(dane[i].SymbolUDostawcy)) asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].SymbolUDostawcy, NexoRozpoznajTowarPo.SymbolDostawcy);
                                if (asortyment == null && !String.IsNullOrEmpty(dane[i].KodKreskowy)) asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].KodKreskowy, NexoRozpoznajTowarPo.KodKreskowy);
                                if (asortyment == null && !String.IsNullOrEmpty(dane[i].NazwaProduktu)) asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].NazwaProduktu, NexoRozpoznajTowarPo.Nazwa);

                                // The quantity is parsed before the product check, so it is also
                                // used for the one-off service line.
                                decimal ilosc = ZamienStringNaDecimal(dane[i].Ilosc);
                                var jm = !String.IsNullOrEmpty(dane[i].JM) ? ZnajdzJednostkeMiaryAsortymentu(dane[i].JM) : null;
                                if (asortyment != null)
                                {
                                    // The unit found from the JM column wins. When JM is empty or
                                    // not found, the product's sales unit is used.
                                    pozycja = paragon.Pozycje.Dodaj(asortyment, ilosc, jm != null ? jm : asortyment.JednostkaSprzedazy);
                                    if (!String.IsNullOrEmpty(dane[i].OpisPozycji)) pozycja.Opis = dane[i].OpisPozycji;
                                    if (!String.IsNullOrEmpty(dane[i].MagazynPozycji)) pozycja.Magazyn = uchwyt.PodajObiektTypu<InsERT.Moria.ModelOrganizacyjny.IMagazyny>().Znajdz(dane[i].MagazynPozycji).Dane;
                                    if (!String.IsNullOrEmpty(dane[i].CenaNetto))
                                    {
                                        pozycja.Cena.NettoPoRabacie = ZamienStringNaDecimal(dane[i].CenaNetto);
                                    }
                                    // The gross price is assigned after the net price, so when a
                                    // row fills both, the gross assignment comes last.
                                    if (!String.IsNullOrEmpty(dane[i].CenaBrutto))
                                    {
                                        pozycja.Cena.BruttoPoRabacie = ZamienStringNaDecimal(dane[i].CenaBrutto);
                                    }
                                    if (!String.IsNullOrEmpty(dane[i].RabatProcentowy))
                                    {

                                        decimal prcRabat = ZamienStringNaDecimal(dane[i].RabatProcentowy);
                                        // Values above 1 are read as percents and values up to 1
                                        // as fractions. For example, 15 becomes 0.15, while 0.15
                                        // and 1 stay as they are.
                                        pozycja.Cena.RabatProcent = prcRabat > 1 ? prcRabat / 100 : prcRabat;
                                    }
                                    if (!String.IsNullOrEmpty(dane[i].StawkaVAT)) pozycja.StawkaVat = ZnajdzStawkeVAT(dane[i].StawkaVAT);

                                    //dostawy
                                    if (!String.IsNullOrEmpty(dane[i].KodDostawy))
                                    {
                                        // The receipt is cast with as, so this relies on the
                                        // receipt object supporting delivery splitting.
                                        var dokumentZRozbiciem = paragon as IDokumentZRozbiciem;
                                        // Splitting starts for the position just added. Its split
                                        // entries are the deliveries the quantity may be taken
                                        // from.
                                        var rozbicie = dokumentZRozbiciem.RozpocznijRozbicie(pozycja) as IRozbiciePozycjiRozchodowe;
                                        var pozycjeRozbicia = rozbicie.Pozycje.ToList();

                                        // Every split entry is first set to zero. The next
                                        // statement then gives the whole quantity to the first
                                        // entry whose KodDostawy equals the row's code. With no
                                        // matching entry it throws, and the row's catch removes
                                        // the position.
                                        for (int j = 0; j < pozycjeRozbicia.Count; j++)
                                        {
                                            rozbicie.Pozycje.ToList()[j].Ilosc = 0;
                                        }

                                        (rozbicie.Pozycje.Where(p => p.KodDostawy == dane[i].KodDostawy).FirstOrDefault() ?? throw new Exception("Brak dostawy o kodzie " + dane[i].KodDostawy)).Ilosc = ilosc;
                                        // Closes the split so the chosen delivery applies to the
                                        // position.
                                        rozbicie.ZakonczRozbicie();
                                    }


                                }
                                else
                                {
                                    // When no lookup finds a product, the row becomes a one-off
                                    // service. Its name comes from the row, or is generated from
                                    // Lp when the name is empty, and the JM text is passed as it
                                    // is.
                                    pozycja = paragon.Pozycje.DodajUslugeJednorazowa(
                                        String.IsNullOrEmpty(dane[i].NazwaProduktu) ? "Usługa jednorazowa dla pozycji " + dane[i].Lp + " z Excel" : dane[i].NazwaProduktu, ilosc, dane[i].JM, dane[i].OpisPozycji);
                                }


                            }
                            catch (Exception ex)
                            {
                                // A failing row is logged and left out. The other rows go on and
                                // the receipt can still be saved without it.
                                // A position already added for this row is taken off again.
                                if (pozycja != null)
                                    paragon.Pozycje.Usun(pozycja);
                                // The entry carries the row's Lp and the exception message, so the
                                // user can find the failing spreadsheet row.
                                LogiZapisu item = new LogiZapisu { LP = dane[i].Lp, Komunikat = String.Format(" Błąd dodawania asortymentu do pozycji: {0}", ex.Message) };
                                lista.Add(item);
                            }
                        }

                        //PLATNISCI
                        decimal zaplaconoTeraz = 0;
                        if (!String.IsNullOrEmpty(daneNaglowka.PlatneTeraz))
                        {
                            // The payment form is matched by name, ignoring case, and the first
                            // match is taken. When nothing matches, no immediate payment is added.
                            FormaPlatnosci fp = uchwyt.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == daneNaglowka.PlatneTeraz.ToLower()).FirstOrDefault();

                            decimal kwota = 0;
                            // An amount that cannot be parsed is ignored and kwota stays 0. The
                            // payment is then added without an amount.
                            try
                            {
                                kwota = ZamienStringNaDecimal(daneNaglowka.PlatneTerazKwota);

                            }
                            catch { }
                            // The assignment inside the argument stores the paid amount in
                            // zaplaconoTeraz, so the deferred payment below can subtract it.
                            if (fp != null && kwota > 0) paragon.Platnosci.DodajPlatnoscNatychmiastowa(fp, zaplaconoTeraz = kwota);
                            else if (fp != null) paragon.Platnosci.DodajPlatnoscNatychmiastowa(fp);
                        }

                        if (!String.IsNullOrEmpty(daneNaglowka.Odroczone))
                        {
                            FormaPlatnosci fp = uchwyt.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == daneNaglowka.Odroczone.ToLower()).FirstOrDefault();

                            //liczenie sumy FIX
                            var listaGrupowana = paragon.Dane.Pozycje.GroupBy(x => x.StawkaVat);
                            // The total is computed per VAT rate, with net value plus net times
                            // Stawka rounded to two places. For example, net 100 at a Stawka of
                            // 0.23 gives 123.00. With 50 paid now, the deferred payment is 73.00.
                            decimal rozliczone = listaGrupowana.Select(grupa =>
                            {
                                decimal sumaWartoscNetto = grupa.Sum(pozycja => pozycja.Wartosc.NettoPoRabacie);
                                decimal vat = sumaWartoscNetto * grupa.Key.Stawka;
                                return Math.Round(sumaWartoscNetto + vat, 2);
                            }).Sum();

                            // No deferred payment for an unknown form, as for the immediate one. It
                            // pays what the immediate payment leaves to pay.
                            if (fp != null)
                                paragon.Platnosci.DodajPlatnoscOdroczona(fp, rozliczone - zaplaconoTeraz);
                        }

                        // Cash in PLN is used only when both payment columns are empty. When a
                        // column is filled but its form is not found, no payment of that kind is
                        // added.
                        if (String.IsNullOrEmpty(daneNaglowka.PlatneTeraz) && String.IsNullOrEmpty(daneNaglowka.Odroczone))
                        {
                            FormaPlatnosci fp = uchwyt.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().DaneDomyslne.GotowkaPLN;
                            paragon.Platnosci.DodajPlatnoscNatychmiastowa(fp);

                        }

                        //ZAPIS
                        if (!paragon.Zapisz())
                        {

                            // The error text read from Rozszerzenia.getBledy after WypiszBledy is
                            // attached to every row, since the whole receipt failed.
                            paragon.WypiszBledy();
                            string komunikatyBledy = Rozszerzenia.getBledy();
                            for (int i = 0; i < dane.Count; i++)
                            {
                                LogiZapisu item = new LogiZapisu { LP = dane[i].Lp, Komunikat = String.Format(" Błąd zapisu dokumentu: {0}", komunikatyBledy) };
                                lista.Add(item);
                            }
                            // A failed save counts every row of the group as skipped.
                            iIlePominieto += dane.Count;
                        }
                        else
                        {
                            for (int i = 0; i < dane.Count; i++)
                            {
                                // Each row gets the full signature of the saved receipt, so every
                                // row of a receipt shows the same number.
                                LogiZapisu item = new LogiZapisu { LP = dane[i].Lp, Komunikat = String.Format(" Zapis dokumentu {0} poprawny", paragon.Dane.NumerWewnetrzny.PelnaSygnatura) };
                                lista.Add(item);
                            }
                            // A successful save counts every row as loaded, including rows whose
                            // positions were dropped in the row loop.
                            iIleWczytano += dane.Count;


                        }

                    }
                    else
                    {
                        // When the reservation check returns warnings, the receipt is not filled
                        // or saved. Every row is logged with the warning text and counted as
                        // skipped.
                        paragon.Dispose();
                        for (int i = 0; i < dane.Count; i++)
                        {
                            LogiZapisu item = new LogiZapisu { LP = dane[i].Lp, Komunikat = String.Format(" Błąd zapisu dokumentu: {0}", bledy) };
                            lista.Add(item);
                        }
                        iIlePominieto += dane.Count;
                    }
                    // Reported once per group with the row count, whichever branch ran.
                    status(dane.Count);
                }
            }
            catch (Exception ex)
            {
                // Here every row is logged as a critical error and counted as skipped, and
                // status is updated.
                for (int i = 0; i < dane.Count; i++)
                {
                    LogiZapisu item = new LogiZapisu { LP = dane[i].Lp, Komunikat = String.Format(" Błąd krytyczny zapisu dokumentu: {0}", ex.Message) };
                    lista.Add(item);
                }
                iIlePominieto += dane.Count;
                // Keeps progress reporting in step with the normal path even after a critical
                // error.
                status(dane.Count);
            }
            // Log entries reach the caller only here, after every path has finished.
            logiAktualizuj(lista);

        }


    }
}
