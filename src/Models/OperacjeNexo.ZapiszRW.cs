/*
 * Builds and saves one internal-issue (RW) document in InsERT nexo from spreadsheet rows, then
 * logs the result for each row. The first row supplies the header, and every row becomes a
 * position: a matched product, or a one-off service when no product is found. A failing row is
 * logged and skipped, but a failed reservation check, a failed save or an unexpected exception
 * gives the same message to all rows. Each path adds the whole row count to one of the class-level
 * counters iIleWczytano or iIlePominieto, advances progress through status, and finally passes the
 * collected logs to logiAktualizuj once.
 */
using i_ImpDokExlNexo.ViewModel;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Sfera;
using NexoHelperClass.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace i_ImpDokExlNexo.Models
{
	public static partial class OperacjeNexo
	{
        /// <summary>
        /// dane must hold at least one row, because dane[0] is read as the header; with an empty
        /// list that read throws, the outer catch logs nothing, and status(0) is reported. When
        /// dodawajNowy is set, no number is reserved. Numer is reserved only when wymuszaj is set
        /// and dodawajNowy is not.
        /// </summary>
        private static void ZapiszRW(List<PropertyClassAll> dane, PageChooseFileExcel_ViewModel.AktualizujStatus status, PageChooseFileExcel_ViewModel.AktualizujLogi logiAktualizuj, bool dodawajNowy, bool wymuszaj)
        {
            // Collects every message for this call so that they reach logiAktualizuj together at
            // the end.
            List<LogiZapisu> logi = new List<LogiZapisu>();
            try
            {
                Uchwyt uchwyt = NexoHelperClass.Core.NexoHelperClass.Sfera;
                // The document is created from the default RW configuration of the connected Sfera
                // session.
                InsERT.Moria.ModelDanych.Konfiguracja defaultConfig = uchwyt.PodajObiektTypu<IKonfiguracje>().DaneDomyslne.RozchodWewnetrzny;

                using (IRozchodWewnetrzny dokument = uchwyt.PodajObiektTypu<IRozchodyWewnetrzne>().Utworz(defaultConfig))
                {
                    // ZapiszNaglowek
                    PropertyClassAll daneNaglowka = dane[0];
                    if (!string.IsNullOrEmpty(daneNaglowka.Magazyn)) dokument.Dane.Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Znajdz(daneNaglowka.Magazyn).Dane;
                    // The date is converted only when ZamienStringNaDataTime returns true, so text
                    // that cannot be read leaves the document's own date in place.
                    if (!string.IsNullOrEmpty(daneNaglowka.DataWystawienia) && ZamienStringNaDataTime(daneNaglowka.DataWystawienia)) dokument.Dane.DataWydaniaWystawienia = Convert.ToDateTime(daneNaglowka.DataWystawienia);
                    if (dodawajNowy)
                    {

                    }
                    else if (wymuszaj)
                    {
                        // A Numer that is not an integer makes Convert.ToInt32 throw, and the
                        // outer catch then marks every row as a critical failure.
                        dokument.ZarezerwujNumer(Convert.ToInt32(daneNaglowka.Numer));
                    }

                    // I JESZCZE POZYCJE
                    string ostrzezenia = dokument.SprawdzOstrzezeniaRezerwacji();
                    // Header fields and positions are only filled when the reservation check
                    // returns no warnings; otherwise the else branch skips the document.
                    if (string.IsNullOrEmpty(ostrzezenia))
                    {
                        if (!string.IsNullOrEmpty(daneNaglowka.Kategoria)) dokument.Dane.KategoriaDokumentu = ZnajdzKategorie(daneNaglowka.Kategoria);
                        if (!string.IsNullOrEmpty(daneNaglowka.Tytul)) dokument.Dane.Tytul = daneNaglowka.Tytul;
                        if (!string.IsNullOrEmpty(daneNaglowka.Podtytul)) dokument.Dane.Podtytul = daneNaglowka.Podtytul;
                        if (!string.IsNullOrEmpty(daneNaglowka.Uwagi)) dokument.Dane.Uwagi = daneNaglowka.Uwagi;
                        if (!string.IsNullOrEmpty(daneNaglowka.Odebral)) dokument.Dane.Odebral = daneNaglowka.Odebral;

                        // Rows are all handled in one pass, so row 0 is both the header and the
                        // first position.
                        for (int i = 0; i < dane.Count(); i++)
                        {
                            // Declared outside the try so that the catch can remove a position
                            // this row has already added.
                            PozycjaDokumentu pozycja = null;
                            try
                            {
                                Asortyment asortyment = !string.IsNullOrEmpty(dane[i].Symbol) ?
                                    NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].Symbol,
                                    NexoRozpoznajTowarPo.Symbol) : null;
                                // Symbol is tried first. After that, supplier symbol, barcode and
                                // name are searched in that order, each one that is filled, until
                                // one finds the product.
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].SymbolUDostawcy))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].SymbolUDostawcy,
                                    NexoRozpoznajTowarPo.SymbolDostawcy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].KodKreskowy))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].KodKreskowy,
                                    NexoRozpoznajTowarPo.KodKreskowy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].NazwaProduktu))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].NazwaProduktu,
                                    NexoRozpoznajTowarPo.Nazwa);

                                // The quantity is parsed before the product test, so both the
                                // product branch and the one-off service branch use it.
                                decimal ilosc = ZamienStringNaDecimal(dane[i].Ilosc);
                                JednostkaMiaryAsortymentu jmAsortymentu = !string.IsNullOrEmpty(dane[i].JM) ? ZnajdzJednostkeMiaryAsortymentu(dane[i].JM) : null;
                                // dodaj konkretny asortyment lub usługę jednorazową
                                if (asortyment != null)
                                {
                                    // A unit of measure given in the spreadsheet takes precedence
                                    // over the product's sales unit.
                                    pozycja = dokument.Pozycje.Dodaj(asortyment, ilosc, (jmAsortymentu != null ? jmAsortymentu : asortyment.JednostkaSprzedazy));

                                    //ustaw opis pozycji
                                    if (!string.IsNullOrEmpty(dane[i].OpisPozycji)) pozycja.Opis = dane[i].OpisPozycji;

                                    // ustaw magazyn pozycji
                                    if (!string.IsNullOrEmpty(dane[i].MagazynPozycji)) pozycja.Magazyn = uchwyt.PodajObiektTypu<InsERT.Moria.ModelOrganizacyjny.IMagazyny>().Znajdz(dane[i].MagazynPozycji).Dane;

                                    // ceny: jeżeli są w Excelu, nadpisz domyślne ceny cennikowe
                                    // ustaw cenę netto
                                    if (!string.IsNullOrEmpty(dane[i].CenaNetto)) pozycja.Cena.NettoPoRabacie = ZamienStringNaDecimal(dane[i].CenaNetto);
                                    //ustaw cenę brutto
                                    if (!string.IsNullOrEmpty(dane[i].CenaBrutto)) pozycja.Cena.BruttoPoRabacie = ZamienStringNaDecimal(dane[i].CenaBrutto);

                                    // Rabat procentowy
                                    if (!string.IsNullOrEmpty(dane[i].RabatProcentowy))
                                    {
                                        decimal rabat = ZamienStringNaDecimal(dane[i].RabatProcentowy);
                                        // Values above 1 are read as percentages and values up to
                                        // 1 as fractions: "15" gives 0.15, while "0.2" stays 0.2,
                                        // and "1" stays 1.
                                        pozycja.Cena.RabatProcent = rabat > 1 ? rabat / 100 : rabat;
                                    }
                                    // Ustaw VAT
                                    if (!string.IsNullOrEmpty(dane[i].StawkaVAT)) pozycja.StawkaVat = ZnajdzStawkeVAT(dane[i].StawkaVAT);
                                    // SET KOD DOSTAWY
                                    if (!string.IsNullOrEmpty(dane[i].KodDostawy))
                                    {
                                        // Every split line is set to zero, then the whole quantity
                                        // goes to the line with the matching delivery code. If no
                                        // line matches, the row throws and is logged by the catch
                                        // below.
                                        IDokumentZRozbiciem dokZRozbiciem = dokument as IDokumentZRozbiciem;
                                        // The position's split into deliveries is opened here and
                                        // must be closed with ZakonczRozbicie at the end of the
                                        // block.
                                        IRozbiciePozycjiRozchodowe rozbicie = dokZRozbiciem.RozpocznijRozbicie(pozycja) as IRozbiciePozycjiRozchodowe;
                                        List<IPozycjaRozbiciaRozchodowa> pozycje = rozbicie.Pozycje.ToList();
                                        for (int x = 0; x < pozycje.Count; x++)
                                        {
                                            // Every split line is set to zero first, so that
                                            // afterwards only the matching delivery holds the
                                            // quantity.
                                            rozbicie.Pozycje.ToList()[x].Ilosc = 0;
                                        }
                                        (rozbicie.Pozycje.Where(p => p.KodDostawy == dane[i].KodDostawy).FirstOrDefault() ?? throw new Exception("Brak dostawy o kodzie " + dane[i].KodDostawy)).Ilosc = ilosc;
                                        // Closing the split applies the new quantities to the
                                        // position.
                                        rozbicie.ZakonczRozbicie();
                                    }
                                }
                                else
                                {
                                    // A row with no name gets a generated one, for example Lp "3"
                                    // gives "Usługa jednorazowa dla pozycji 3 z Excel"; the JM
                                    // text and description are passed through as they stand.
                                    dokument.Pozycje.DodajUslugeJednorazowa(string.IsNullOrEmpty(dane[i].NazwaProduktu) ? "Usługa jednorazowa dla pozycji " + dane[i].Lp + " z Excel" : dane[i].NazwaProduktu, ilosc, dane[i].JM, dane[i].OpisPozycji);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing row is logged but does not stop later rows. The
                                // document is still saved without it.
                                // A position already added for this row is taken off again.
                                if (pozycja != null)
                                    dokument.Pozycje.Usun(pozycja);
                                // The row's Lp ties the message to its row in the spreadsheet.
                                var logErr = new LogiZapisu { LP = dane[i].Lp, Komunikat = string.Format(" Błąd dodawania asortymentu do pozycji: {0}", ex.Message) };
                                logi.Add(logErr);
                            }
                        }


                        // The rows that failed earlier have already been logged, yet after a
                        // failed save every row, including those, also gets the save error.
                        if (!dokument.Zapisz())
                        {
                            // WypiszBledy is called on the document before getBledy reads the
                            // error text used for all rows.
                            Rozszerzenia.WypiszBledy(dokument);
                            string bledy = Rozszerzenia.getBledy();
                            for (int i=0;i<dane.Count;i++)
                            {
                                var logiError = new LogiZapisu { LP = dane[i].Lp, Komunikat = string.Format(" Błąd zapisu dokumentu: {0}", bledy) };
                                logi.Add(logiError);
                            }
                            // All rows are counted as skipped, not only the ones that failed.
                            iIlePominieto += dane.Count;
                        }
                        else
                        {
                            for (int i = 0; i < dane.Count; i++)
                            {
                                // The full signature is read after a successful save, so each
                                // row's message names the saved document.
                                var logiZapis = new LogiZapisu { LP = dane[i].Lp, Komunikat = string.Format(" Zapis dokumentu {0} poprawny", dokument.Dane.NumerWewnetrzny.PelnaSygnatura) };
                                logi.Add(logiZapis);
                            }
                            // All rows count as loaded, even rows that an earlier catch removed
                            // from the document.
                            iIleWczytano += dane.Count;
                        }
                    }
                    else
                    {
                        // The document is released without being saved when the reservation check
                        // returns warnings.
                        dokument.Dispose();
                        for (int i = 0; i < dane.Count; i++)
                        {
                            // Every row gets the reservation warnings as its error.
                            var logBlad = new LogiZapisu { LP = dane[i].Lp, Komunikat = string.Format(" Błąd zapisu dokumentu: {0}", ostrzezenia) };
                            logi.Add(logBlad);
                        }
                        iIlePominieto += dane.Count;
                    }

                    // The outer catch advances progress in the same way.
                    status(dane.Count());
                }
            }
            catch(Exception ex)
            {
                // After an unexpected failure every row gets the same message and is counted as
                // skipped.
                for (int i = 0; i < dane.Count; i++)
                {
                    // The exception message is repeated for each row, so the log shows which rows
                    // were lost.
                    var logCritical = new LogiZapisu { LP = dane[i].Lp, Komunikat = string.Format(" Błąd krytyczny zapisu dokumentu: {0}", ex.Message) };
                    logi.Add(logCritical);
                }
                iIlePominieto += dane.Count;
                // Progress moves by the full row count, as on the normal path, so the caller's
                // total stays in step.
                status(dane.Count());
            }
                    // Runs after both the normal path and the outer catch, so the collected logs
                    // are always passed on once.
                    logiAktualizuj(logi);
        }
	}
}
