/*
 * Builds and saves one VAT external issue document in the Sfera from a group of imported rows that
 * make up that document. The first row supplies the header, number, counterparties and payment
 * settings, and every row is added as a position. Immediate and deferred payments are then
 * attached, and the document is saved. Each row gets its own log entry, and the shared counters
 * iIleWczytano and iIlePominieto grow by the row count. The status callback then reports progress,
 * and the collected logs are handed over once at the end.
 */
using InsERT.Mox.ObiektyBiznesowe;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Kasa;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Numeracja;
using InsERT.Moria.Sfera;
using NexoHelperClass.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using static i_ImpDokExlNexo.ViewModel.PageChooseFileExcel_ViewModel;
using static NexoHelperClass.Core.NexoHelperClass;

namespace i_ImpDokExlNexo.Models
{
    public static partial class OperacjeNexo
    {

        /// <summary>
        /// All of dane must belong to one document, because only dane[0] is read for header fields.
        /// dodawajNowy and wymuszaj only decide whether a number is reserved from the row's Numer
        /// column.
        /// </summary>
        private static void ZapiszWZv(List<PropertyClassAll> dane, AktualizujStatus status, AktualizujLogi logiAktualizuj, bool dodawajNowy, bool wymuszaj)
        {
            // Collects entries for this document only. They are passed to logiAktualizuj in one
            // call after status has run.
            List<LogiZapisu> logi = new List<LogiZapisu>();

            try
            {
			
				Uchwyt sferaUchwyt = Sfera;

                // The using block disposes the new document on every exit, including the
                // save-failure and exception paths.
                using (var Dokument = sferaUchwyt.PodajObiektTypu<IWydaniaZewnetrzne>().UtworzWydanieZewnetrzneVAT())
                {


                    // An empty list throws here. The outer catch then logs nothing and no
                    // counter changes.
                    PropertyClassAll daneDok = dane[0];

                    // Header warehouse, date and invoicing term come from the first row. A date is
                    // written only when ZamienStringNaDataTime accepts the text; otherwise the
                    // document keeps its own default.
                    if (!string.IsNullOrEmpty(daneDok.Magazyn))
                        Dokument.Dane.Magazyn = sferaUchwyt.PodajObiektTypu<IMagazyny>().Znajdz(daneDok.Magazyn).Dane;

                    if (!string.IsNullOrEmpty(daneDok.DataWystawienia))
                        if (ZamienStringNaDataTime(daneDok.DataWystawienia))
                            Dokument.Dane.DataWydaniaWystawienia = Convert.ToDateTime(daneDok.DataWystawienia);

                    if (!(string.IsNullOrEmpty(daneDok.TerminFakturowania)))
                        if (ZamienStringNaDataTime(daneDok.TerminFakturowania))
                            Dokument.Dane.TerminFakturowania = Convert.ToDateTime(daneDok.TerminFakturowania);

                    // A number is reserved from Numer only when dodawajNowy is false and wymuszaj
                    // is true. If both are false, no reservation is made at all. A Numer that
                    // Convert.ToInt32 cannot parse throws into the outer catch, so every row is
                    // logged as a critical error.
                    if (dodawajNowy)
                    { }
                    else if (wymuszaj)
                        Dokument.ZarezerwujNumer(Convert.ToInt32(daneDok.Numer));

                    // An empty warnings string is the only case in which the document is filled
                    // and saved. Any warning sends all rows to the warning branch instead.
                    string ostrzezenia = Dokument.SprawdzOstrzezeniaRezerwacji();

                    if (string.IsNullOrEmpty(ostrzezenia))
                    {

                        Podmiot podmiot = null;
                        // A counterparty that ZnajdzPodmiot cannot find is left unset rather than
                        // failing the row. The same podmiot variable is then reused for the buyer
                        // lookup.
                        if (!string.IsNullOrEmpty(daneDok.Odbiorca))
                            if (ZnajdzPodmiot(daneDok.Odbiorca, out podmiot))
                                Dokument.Dane.Podmiot = podmiot;

                        if (!string.IsNullOrEmpty(daneDok.Nabywca))
                            if (ZnajdzPodmiot(daneDok.Nabywca, out podmiot))
                            {
                                // The role of the other party is set before the buyer itself is
                                // assigned.
                                Dokument.Dane.RolaInnegoPodmiotu = 0;
                                Dokument.Dane.NabywcaSprzedawca = podmiot;
                            }

                        if (!string.IsNullOrEmpty(daneDok.Oryginal))
                            Dokument.Dane.NumerZewnetrzny = daneDok.Oryginal;

                        if (!(string.IsNullOrEmpty(daneDok.TerminFakturowania)))
                            if (ZamienStringNaDataTime(daneDok.TerminFakturowania))
                                Dokument.Dane.TerminFakturowania = Convert.ToDateTime(daneDok.TerminFakturowania);

                        if (!string.IsNullOrEmpty(daneDok.Transakcja))
                            Dokument.Dane.TransakcjaHandlowa = ZnajdzTransakcjeHandlowa(daneDok.Transakcja);

                        if (!string.IsNullOrEmpty(daneDok.Kategoria))
                            Dokument.Dane.KategoriaDokumentu = ZnajdzKategorie(daneDok.Kategoria);

                        if (!string.IsNullOrEmpty(daneDok.Tytul))
                            Dokument.Dane.Tytul = daneDok.Tytul;

                        if (!string.IsNullOrEmpty(daneDok.Podtytul))
                            Dokument.Dane.Podtytul = daneDok.Podtytul;

                        if (!string.IsNullOrEmpty(daneDok.Uwagi))
                            Dokument.Dane.Uwagi = daneDok.Uwagi;

                        // Picks the first cash station whose Symbol equals the text exactly, so
                        // the match is case-sensitive. If nothing matches, the result is null.
                        if (!string.IsNullOrEmpty(daneDok.Stanowisko))
                            Dokument.Dane.StanowiskoKasowe = sferaUchwyt.PodajObiektTypu<IStanowiskaKasowe>().Dane.Wszystkie().ToList().Where(x => x.Symbol == daneDok.Stanowisko).ToList().FirstOrDefault();

                        if (!string.IsNullOrEmpty(daneDok.Odebral))
                            Dokument.Dane.Odebral = daneDok.Odebral;


                        // dodawanie pozycji

                        for (int a = 0; a < dane.Count; a++)
                        {
                            // Declared outside the try so that the catch can remove a position
                            // that was added before the row failed.
                            PozycjaDokumentu pozycja = null;
                            try
                            {

                                Asortyment asortyment = !string.IsNullOrEmpty(dane[a].Symbol) ? Asortyment_Szukaj(dane[a].Symbol, NexoRozpoznajTowarPo.Symbol) : null;
                                // After Symbol, SymbolUDostawcy, KodKreskowy and NazwaProduktu are
                                // searched in that order, each one that is filled, until one finds
                                // the product.
                                if (asortyment == null && !string.IsNullOrEmpty(dane[a].SymbolUDostawcy)) asortyment = Asortyment_Szukaj(dane[a].SymbolUDostawcy, NexoRozpoznajTowarPo.SymbolDostawcy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[a].KodKreskowy)) asortyment = Asortyment_Szukaj(dane[a].KodKreskowy, NexoRozpoznajTowarPo.KodKreskowy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[a].NazwaProduktu)) asortyment = Asortyment_Szukaj(dane[a].NazwaProduktu, NexoRozpoznajTowarPo.Nazwa);

                                decimal ilosc = ZamienStringNaDecimal(dane[a].Ilosc);

                                // When no unit is given or found, the product's sales unit is used
                                // when the position is added.
                                JednostkaMiaryAsortymentu jmAsortymentu = !string.IsNullOrEmpty(dane[a].JM) ? ZnajdzJednostkeMiaryAsortymentu(dane[a].JM) : null;

                                if (asortyment != null)
                                {
                                    pozycja = Dokument.Pozycje.Dodaj(asortyment, ilosc, (jmAsortymentu != null ? jmAsortymentu : asortyment.JednostkaSprzedazy));
                                    if (!string.IsNullOrEmpty(dane[a].OpisPozycji))
                                        pozycja.Opis = dane[a].OpisPozycji;

                                    if (!string.IsNullOrEmpty(dane[a].MagazynPozycji))
                                        pozycja.Magazyn = sferaUchwyt.PodajObiektTypu<IMagazyny>().Znajdz(dane[a].MagazynPozycji).Dane;

                                    // If both prices are filled, the net price after discount is
                                    // assigned first and the gross price is assigned second.
                                    if (!string.IsNullOrEmpty(dane[a].CenaNetto))
                                        pozycja.Cena.NettoPoRabacie = ZamienStringNaDecimal(dane[a].CenaNetto);

                                    if (!string.IsNullOrEmpty(dane[a].CenaBrutto))
                                        pozycja.Cena.BruttoPoRabacie = ZamienStringNaDecimal(dane[a].CenaBrutto);

                                    if (!string.IsNullOrEmpty(dane[a].RabatProcentowy))
                                    {
                                        decimal rabat = ZamienStringNaDecimal(dane[a].RabatProcentowy);
                                        // Values above 1 are read as percent and values up to 1 as
                                        // a fraction. For example, 15 becomes 0.15, 0.15 stays
                                        // 0.15, and exactly 1 stays 1.
                                        pozycja.Cena.RabatProcent = rabat > 1 ? rabat / 100 : rabat;
                                    }

                                    if (!string.IsNullOrEmpty(dane[a].StawkaVAT))
                                        pozycja.StawkaVat = ZnajdzStawkeVAT(dane[a].StawkaVAT);

                                    if (!string.IsNullOrEmpty(dane[a].KodDostawy))
                                    {
                                        // The split works on the position just added. Zeroing is
                                        // done through fresh ToList calls on rozbicie.Pozycje, and
                                        // the pozycje snapshot only supplies the count.
                                        IDokumentZRozbiciem dokumentZRozbiciem = Dokument as IDokumentZRozbiciem;
                                        IRozbiciePozycjiRozchodowe rozbicie = dokumentZRozbiciem.RozpocznijRozbicie(pozycja) as IRozbiciePozycjiRozchodowe;
                                        var pozycje = rozbicie.Pozycje.ToList();
                                        for (int b = 0; b < pozycje.Count; b++)
                                        {
                                            rozbicie.Pozycje.ToList()[b].Ilosc = 0;
                                        }

                                        // Every lot quantity is zeroed first, so the row's whole
                                        // quantity lands on the one lot whose KodDostawy matches.
                                        // If no lot matches, the row throws and is logged for this
                                        // row only.
                                        (rozbicie.Pozycje.Where(p => p.KodDostawy == dane[a].KodDostawy).FirstOrDefault() ?? throw new Exception("Brak dostawy o kodzie " + dane[a].KodDostawy)).Ilosc = ilosc;

                                        // This is reached only when a lot matched. A missing lot
                                        // throws before this point, and the row catch then removes
                                        // the whole position.
                                        rozbicie.ZakonczRozbicie();
                                    }
                                }
                                else
                                {
									// towar nie występuje w programie dodajemy jako usługę jednorazową
                                    Dokument.Pozycje.DodajUslugeJednorazowa(string.IsNullOrEmpty(dane[a].NazwaProduktu) ? "Usługa jednorazowa dla pozycji " + dane[a].Lp + " z Excel" : dane[a].NazwaProduktu, ilosc, dane[a].JM, dane[a].OpisPozycji);
                                }

                            }
                            catch (Exception ex)
                            {
                                // A failed row does not stop the document. It is still saved
                                // without that row, so the row can get both this entry and the
                                // save result.
                                // A position already added for this row is taken off again.
                                if (pozycja != null)
                                    Dokument.Pozycje.Usun(pozycja);
                                // Rows added as one-time services leave pozycja null, so a failure
                                // on them removes nothing.
                                LogiZapisu logZapisu = new LogiZapisu() { LP = dane[a].Lp, Komunikat = $" Błąd dodawania asortymentu do pozycji: {ex.Message}" };
                                logi.Add(logZapisu);
                            }

                        }

                        // This holds the amount actually paid now, so that the deferred payment
                        // can subtract it. It stays 0 unless a positive amount was given.
                        decimal zaplaconoTeraz = 0;
                        if (!string.IsNullOrEmpty(daneDok.PlatneTeraz))
                        {
                            // The payment form is matched by name, ignoring case.
                            var forma = sferaUchwyt.PodajObiektTypu<IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == daneDok.PlatneTeraz.ToLower()).ToList().FirstOrDefault();
                            decimal kwota = 0;
                            // An amount that cannot be parsed is ignored and leaves kwota at 0.
                            // The payment is then added without an amount.
                            try
                            {
                                kwota = ZamienStringNaDecimal(daneDok.PlatneTerazKwota);
                            }
                            catch
                            {

                            }

                            // The assignment inside the call records the amount. For example,
                            // kwota 100 sets zaplaconoTeraz to 100.
                            if (forma != null && kwota > 0)
                                Dokument.Platnosci.DodajPlatnoscNatychmiastowa(forma, zaplaconoTeraz = kwota);
                            else if (forma != null)
                                Dokument.Platnosci.DodajPlatnoscNatychmiastowa(forma);

                        }

                        if (!string.IsNullOrEmpty(daneDok.Odroczone))
                        {
                            var forma = sferaUchwyt.PodajObiektTypu<IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == daneDok.Odroczone.ToLower()).ToList().FirstOrDefault();
                            // The total is rebuilt from the positions now on the document, so rows
                            // removed after an error are left out and one-time services are
                            // included.
                            var grupyVat = Dokument.Dane.Pozycje.GroupBy(x => x.StawkaVat);

                            var wartosci = grupyVat.Select(grupa =>
                            {
                                // For each VAT rate, the net after discount is summed, the tax is
                                // added, and the result is rounded to 2 places. For example, net
                                // 10.00 plus 5.55 with Stawka 0.23 gives 15.55 + 3.5765 = 19.1265,
                                // which rounds to 19.13.
                                var nettoLacznie = grupa.Sum(pozycja => pozycja.Wartosc.NettoPoRabacie);
                                var kwotaVat = nettoLacznie * grupa.Key.Stawka;
                                return Math.Round(nettoLacznie + kwotaVat, 2);
                            });

                            // With a total of 19.13 and 10 paid now, the deferred payment is 9.13.
                            var kwotaOdroczona = wartosci.Sum();
                            // No deferred payment for an unknown form, as for the immediate one. It
                            // pays what the immediate payment leaves to pay.
                            if (forma != null)
                                Dokument.Platnosci.DodajPlatnoscOdroczona(forma, kwotaOdroczona - zaplaconoTeraz);

                        }

                        // The default cash payment is added only when both payment columns are
                        // empty. A filled column naming an unknown form leaves the document with
                        // no payment from that column and no default either.
                        if (string.IsNullOrEmpty(daneDok.PlatneTeraz) && string.IsNullOrEmpty(daneDok.Odroczone))
                        {
                            FormaPlatnosci formaPLN = sferaUchwyt.PodajObiektTypu<IFormyPlatnosci>().DaneDomyslne.GotowkaPLN;
                            Dokument.Platnosci.DodajPlatnoscNatychmiastowa(formaPLN);
                        }


                        // On a failed save, the collected error text is copied into an entry for
                        // every row. All rows are counted as skipped, including those whose
                        // positions were added.
                        if (!Dokument.Zapisz())
                        {
                            Rozszerzenia.WypiszBledy(Dokument);
                            string bledy = Rozszerzenia.getBledy();

                            for (int a = 0; a < dane.Count; a++)
                            {
                                LogiZapisu logZapisu = new LogiZapisu() { LP = dane[a].Lp, Komunikat = $" Błąd zapisu dokumentu: {bledy}" };
                                logi.Add(logZapisu);

                            }
                            iIlePominieto = iIlePominieto + dane.Count;
                        }
                        else
                        {
                            // Each row is logged with the full signature of the saved document's
                            // internal number.
                            for (int a = 0; a < dane.Count; a++)
                            {

                                LogiZapisu logZapisu = new LogiZapisu()
                                {
                                    LP = dane[a].Lp,
                                    Komunikat = $" Zapis dokumentu {Dokument.Dane.NumerWewnetrzny.PelnaSygnatura} poprawny"
                                };

                                logi.Add(logZapisu);
                            }

                            // Every row is counted as loaded, including rows that were dropped
                            // earlier with an error entry.
                            iIleWczytano = iIleWczytano + dane.Count;

                        }
			

				
                    }
                    else
                    {
                        // The document is disposed before the warning is logged for every row. The
                        // using block still runs when this branch ends.
                        Dokument.Dispose();

                        for (int a = 0; a < dane.Count; a++)
                        {
                            LogiZapisu logZapisu = new LogiZapisu() { LP = dane[a].Lp, Komunikat = $" Błąd zapisu dokumentu: {ostrzezenia}" };
                            logi.Add(logZapisu);

                        }

                        iIlePominieto = iIlePominieto + dane.Count;

                    }

                    // Runs for saved, failed and warned documents alike; the catch below does
                    // the same.
                    status(dane.Count);

                }
			}
            catch (Exception ex)
            {
                // A critical error logs every row and counts them as skipped.
                for (int a = 0; a < dane.Count; a++)
                {
                    // Every row receives the same exception message, whatever step failed.
                    LogiZapisu logZapisu = new LogiZapisu() { LP = dane[a].Lp, Komunikat = $" Błąd krytyczny zapisu dokumentu: {ex.Message}" };
                    logi.Add(logZapisu);
                }

                // The skipped count and status are updated here because the status call inside the
                // try was not reached.
                iIlePominieto = iIlePominieto + dane.Count;
                status(dane.Count);
            }

            // The logs are delivered after status, once per call, whichever path the document
            // took.
            logiAktualizuj(logi);
        }

    }
}
