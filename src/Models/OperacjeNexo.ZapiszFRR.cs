/*
 * Builds and saves one purchase invoice with RR receipt from a group of parsed spreadsheet rows,
 * where the first row supplies the header and every row supplies one position. The header is
 * filled first, then a number is reserved if asked and its warnings are checked; only with no
 * warnings are the counterparties, positions and payments added and the document saved. Each row's
 * outcome is gathered as a log entry keyed by its Lp, and the shared counters iIleWczytano and
 * iIlePominieto grow by the row count. The status callback then gets the row count, and the log
 * callback gets all entries at the end.
 */
using InsERT.Moria.Dokumenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Numeracja;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Sfera;
using i_ImpDokExlNexo;
using i_ImpDokExlNexo.ViewModel;
using i_ImpDokExlNexo.Models;
using NexoHelperClass.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Controls;
using System.Data;
using System.Windows;
using System.Xml.Serialization;
using InsERT.Mox.ObiektyBiznesowe;
using InsERT.Moria.Klienci;

namespace i_ImpDokExlNexo.Models
{
    public static partial class OperacjeNexo
    {
        /// <summary>
        /// Zapisuj dokument faktury zakupu/przyjecia RR
        /// </summary>
        /// <param name="dane"></param>
        /// <param name="status"></param>
        /// <param name="logiAktualizuj"></param>
        /// <param name="dodawajNowy"></param>
        /// <param name="wymuszaj"></param>
        private static void ZapiszFRR(List<PropertyClassAll> dane, PageChooseFileExcel_ViewModel.AktualizujStatus status, PageChooseFileExcel_ViewModel.AktualizujLogi logiAktualizuj, bool dodawajNowy, bool wymuszaj)
        {
            // Collects entries from every path (row errors, save result, reservation warnings,
            // critical error) so they can be handed to logiAktualizuj in one call at the end.
            List<LogiZapisu> logi = new List<LogiZapisu>();
            try
            {
                // An empty dane list makes dane[0] throw; the outer catch then logs zero rows,
                // adds zero to iIlePominieto and calls status(0).
                Uchwyt sfera = NexoHelperClass.Core.NexoHelperClass.Sfera;
                // The using block disposes the document on every exit from it, including when an
                // exception leaves for the outer catch.
                using (InsERT.Moria.Dokumenty.Logistyka.IDokumentZakupu fvz = sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IDokumentyZakupu>().UtworzFaktureZakupuRR())
                {
                    // Ustawienie nagłówka dokumentu
                    PropertyClassAll daneNaglowka = dane[0];
                    // DataWystawienia is the issue date and DataZakonczeniaDostawy the sale date.
                    if (!string.IsNullOrEmpty(daneNaglowka.Magazyn)) fvz.Dane.Magazyn = sfera.PodajObiektTypu<InsERT.Moria.ModelOrganizacyjny.IMagazyny>().Znajdz(daneNaglowka.Magazyn).Dane;
                    // A date is set only when the text passes the ZamienStringNaDataTime check, so
                    // a malformed date leaves the document's default instead of throwing.
                    if (!string.IsNullOrEmpty(daneNaglowka.DataWystawienia) && ZamienStringNaDataTime(daneNaglowka.DataWystawienia)) fvz.Dane.DataWydaniaWystawienia = Convert.ToDateTime(daneNaglowka.DataWystawienia);
                    if (!string.IsNullOrEmpty(daneNaglowka.DataZakonczeniaDostawy) && ZamienStringNaDataTime(daneNaglowka.DataZakonczeniaDostawy)) fvz.Dane.DataSprzedazy = Convert.ToDateTime(daneNaglowka.DataZakonczeniaDostawy);
                    // With dodawajNowy the document keeps the number its numbering gives it.
                    // Without it, a number is reserved only when wymuszaj is set, and a Numer that
                    // Convert.ToInt32 rejects throws to the outer catch.
                    if (dodawajNowy)
                    {//Numerator sieriowy lub z puli wolnych numerow  
                    }
                    else
                    {
                        //Wymuszono ustawienie numeru
                        if (wymuszaj) fvz.ZarezerwujNumer(Convert.ToInt32(daneNaglowka.Numer));
                    }
                    // An empty warning text is the only case in which the document gets filled and
                    // saved. Any text sends every row to the rejected branch below, with that text
                    // as the message.
                    string bledy = fvz.SprawdzOstrzezeniaRezerwacji();
                    if (string.IsNullOrEmpty(bledy))
                    {
                        Podmiot podmiot = null;
                        // The same podmiot variable serves both lookups. A name that ZnajdzPodmiot
                        // does not resolve leaves that field unset rather than failing.
                        if (!string.IsNullOrEmpty(daneNaglowka.Sprzedawca) && ZnajdzPodmiot(daneNaglowka.Sprzedawca, out podmiot))
                            fvz.Dane.Podmiot = podmiot;
                        if (!string.IsNullOrEmpty(daneNaglowka.Dostawca) && ZnajdzPodmiot(daneNaglowka.Dostawca, out podmiot))
                            fvz.Dane.Dostawca = podmiot;
                        // Each optional header field is copied only when its cell is filled, so
                        // empty cells keep the document's defaults.
                        if (!string.IsNullOrEmpty(daneNaglowka.Oryginal)) fvz.Dane.NumerZewnetrzny = daneNaglowka.Oryginal;
                        if (!string.IsNullOrEmpty(daneNaglowka.Transakcja)) fvz.Dane.TransakcjaHandlowa = ZnajdzTransakcjeHandlowa(daneNaglowka.Transakcja);
                        if (!string.IsNullOrEmpty(daneNaglowka.StatusDokumentu)) fvz.Dane.StatusDokumentu = ZnajdzStatusDokumentuZakupu(daneNaglowka.StatusDokumentu);
                        if (!string.IsNullOrEmpty(daneNaglowka.Kategoria)) fvz.Dane.KategoriaDokumentu = ZnajdzKategorie(daneNaglowka.Kategoria);
                        if (!string.IsNullOrEmpty(daneNaglowka.Tytul)) fvz.Dane.Tytul = daneNaglowka.Tytul;
                        if (!string.IsNullOrEmpty(daneNaglowka.Podtytul)) fvz.Dane.Podtytul = daneNaglowka.Podtytul;
                        if (!string.IsNullOrEmpty(daneNaglowka.Uwagi)) fvz.Dane.Uwagi = daneNaglowka.Uwagi;
                        if (!string.IsNullOrEmpty(daneNaglowka.Odebral)) fvz.Dane.Odebral = daneNaglowka.Odebral;
                        //Dodanie pozycji do dokumentu faktury zakupu/przyjecia
                        for (int i = 0; i < dane.Count; i++)
                        {
                            // Declared outside the try so the catch can remove a position that was
                            // added before a later step of the same row failed.
                            PozycjaDokumentu pozycja = null;
                            try
                            {
                                Asortyment asortyment = !string.IsNullOrEmpty(dane[i].Symbol) ? NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].Symbol, NexoRozpoznajTowarPo.Symbol) : null;
                                // After Symbol, SymbolUDostawcy, the barcode and the name are tried
                                // in that order, each one that is filled, until one finds the
                                // product.
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].SymbolUDostawcy)) asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].SymbolUDostawcy, NexoRozpoznajTowarPo.SymbolDostawcy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].KodKreskowy)) asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].KodKreskowy, NexoRozpoznajTowarPo.KodKreskowy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].NazwaProduktu)) asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].NazwaProduktu, NexoRozpoznajTowarPo.Nazwa);
                                decimal ilosc = ZamienStringNaDecimal(dane[i].Ilosc);
                                // A unit given in JM is used only when found; otherwise the
                                // product's JednostkaSprzedazy is passed to Dodaj.
                                JednostkaMiaryAsortymentu jma = !string.IsNullOrEmpty(dane[i].JM) ? ZnajdzJednostkeMiaryAsortymentu(dane[i].JM) : null;
                                if (asortyment != null)
                                {
                                    pozycja = fvz.Pozycje.Dodaj(asortyment, ilosc, jma != null ? jma : asortyment.JednostkaSprzedazy);
                                    if (!string.IsNullOrEmpty(dane[i].OpisPozycji)) pozycja.Opis = dane[i].OpisPozycji;
                                    if (!string.IsNullOrEmpty(dane[i].MagazynPozycji)) pozycja.Magazyn = sfera.PodajObiektTypu<InsERT.Moria.ModelOrganizacyjny.IMagazyny>().Znajdz(dane[i].MagazynPozycji).Dane;
                                    // If both prices are filled, the gross one is assigned last.
                                    if (!string.IsNullOrEmpty(dane[i].CenaNetto)) pozycja.Cena.NettoPoRabacie = ZamienStringNaDecimal(dane[i].CenaNetto);
                                    if (!string.IsNullOrEmpty(dane[i].CenaBrutto)) pozycja.Cena.BruttoPoRabacie = ZamienStringNaDecimal(dane[i].CenaBrutto);
                                    if (!string.IsNullOrEmpty(dane[i].RabatProcentowy))
                                    {
                                        // A value above 1 is read as a percentage and a value of 1
                                        // or less as a fraction: 15 becomes 0.15, while 0.15 is
                                        // kept as it is.
                                        decimal rabat = ZamienStringNaDecimal(dane[i].RabatProcentowy);
                                        if (rabat > 1) rabat = rabat / 100;
                                        pozycja.Cena.RabatProcent = rabat;
                                    }
                                    if (!string.IsNullOrEmpty(dane[i].StawkaVAT)) pozycja.StawkaVat = ZnajdzStawkeVAT(dane[i].StawkaVAT);
                                    if (!string.IsNullOrEmpty(dane[i].KodDostawy))
                                    {
                                        //Rozbijamy przypisujemy odpowiednia ilosc kodu dostawy przypisujemy i reszte ilosci ustawiamy na zero
                                        IDokumentZRozbiciem faktura = (IDokumentZRozbiciem)fvz;
                                        // Splitting ties the row's whole quantity to one chosen
                                        // delivery. Every split line is set to 0 first, so the
                                        // chosen line then carries all of ilosc and the rest carry
                                        // nothing.
                                        IRozbiciePozycjiRozchodowe rozbiciePozycji = faktura.RozpocznijRozbicie(pozycja) as IRozbiciePozycjiRozchodowe;
                                        List<IPozycjaRozbiciaRozchodowa> pozycje = rozbiciePozycji.Pozycje.ToList();
                                        for (int it = 0; it < pozycje.Count; it++)
                                        {
                                            rozbiciePozycji.Pozycje.ToList()[it].Ilosc = 0;
                                        }
                                        // If no split line has this KodDostawy, the row throws and
                                        // the row's catch logs it.
                                        (rozbiciePozycji.Pozycje.Where(p => p.KodDostawy == dane[i].KodDostawy).FirstOrDefault() ?? throw new Exception("Brak dostawy o kodzie " + dane[i].KodDostawy)).Ilosc = ilosc;
                                        // ZakonczRozbicie closes the split started by
                                        // RozpocznijRozbicie, after the quantities are set.
                                        rozbiciePozycji.ZakonczRozbicie();
                                    }
                                }
                                else
                                {
                                    // A row whose product was not found by any key still becomes a
                                    // position, as a one-time service. Its name comes from
                                    // NazwaProduktu, or is built from the row's Lp when the name
                                    // is empty.
                                    fvz.Pozycje.DodajUslugeJednorazowa(string.IsNullOrEmpty(dane[i].NazwaProduktu) ? "Usługa jednorazowa dla pozycji " + dane[i].Lp + " z Excel" : dane[i].NazwaProduktu, ilosc, dane[i].JM, dane[i].OpisPozycji);
                                }
                            }
                            catch (Exception e)
                            {
                                // A failing row is logged and skipped. The remaining rows are
                                // still added, and the document is still saved.
                                // A position already added for this row is taken off again.
                                if (pozycja != null)
                                    fvz.Pozycje.Usun(pozycja);
                                // The message carries the exception text and the row's Lp, so the
                                // user can find the spreadsheet row that failed.
                                LogiZapisu log = new LogiZapisu { LP = dane[i].Lp, Komunikat = string.Format(" Błąd dodawania asortymentu do pozycji: {0}", e.Message) };
                                logi.Add(log);
                                continue;
                            }
                        }
                        //Formy platnosci FRR faktury zakupu/przyjecia
                        decimal zaplaconoTeraz = 0;
                        if (!string.IsNullOrEmpty(daneNaglowka.PlatneTeraz))
                        {
                            // The form is matched by name, ignoring case, and the first match
                            // wins. An unknown name gives null, and no immediate payment is then
                            // added.
                            FormaPlatnosci forma = sfera.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == daneNaglowka.PlatneTeraz.ToLower()).FirstOrDefault();
                            decimal kwota = 0;
                            try
                            {
                                // An amount that fails to parse leaves kwota at 0, so the payment
                                // below is added without an explicit amount.
                                kwota = ZamienStringNaDecimal(daneNaglowka.PlatneTerazKwota);
                            }
                            catch { }
                            // The assignment inside the argument records the amount only when an
                            // explicit positive amount is paid.
                            if (forma != null && kwota > 0) fvz.Platnosci.DodajPlatnoscNatychmiastowa(forma, zaplaconoTeraz = kwota);
                            else if (forma != null) fvz.Platnosci.DodajPlatnoscNatychmiastowa(forma);
                        }
                        if (!string.IsNullOrEmpty(daneNaglowka.Odroczone))
                        {
                            FormaPlatnosci forma = sfera.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == daneNaglowka.Odroczone.ToLower()).FirstOrDefault();
                            //Zaleglosci to pozycja dokumentu x ilosc + VAT, gdy wymuszona suma odrocznej platnosci
                            var grupyStawekVAT = fvz.Dane.Pozycje.GroupBy(x => x.StawkaVat);
                            // Gross is computed per VAT group and rounded per group. For example,
                            // net 100 + 50 at a Stawka of 0.23 gives round(150 + 34.5, 2) =
                            // 184.50, and after an immediate 50 the deferred payment gets 134.50.
                            decimal pelnaKwota = grupyStawekVAT.Select(grupa =>
                            {
                                decimal sumaKwota = grupa.Sum(pozycja => pozycja.Wartosc.NettoPoRabacie);
                                decimal kwotaVAT = sumaKwota * grupa.Key.Stawka;
                                return Math.Round(sumaKwota + kwotaVAT, 2);
                            }).Sum();
                            // No deferred payment for an unknown form, as for the immediate one. It
                            // pays what the immediate payment leaves to pay.
                            if (forma != null)
                                fvz.Platnosci.DodajPlatnoscOdroczona(forma, pelnaKwota - zaplaconoTeraz);
                        }
                        // Only when neither payment cell is filled does the document get an
                        // immediate payment in the default cash PLN form. A filled but unknown
                        // form name leaves that payment out instead.
                        if (string.IsNullOrEmpty(daneNaglowka.PlatneTeraz) && string.IsNullOrEmpty(daneNaglowka.Odroczone))
                        {
                            FormaPlatnosci forma = sfera.PodajObiektTypu<InsERT.Moria.Kasa.IFormyPlatnosci>().DaneDomyslne.GotowkaPLN;
                            fvz.Platnosci.DodajPlatnoscNatychmiastowa(forma);
                        }
                        //Zapisanie do bazy danych
                        if (!fvz.Zapisz())
                        {
                            // WypiszBledy and Rozszerzenia.getBledy together produce the error
                            // text. Every row gets that same message, because the whole document
                            // is refused.
                            fvz.WypiszBledy();
                            string bledyZapisu = Rozszerzenia.getBledy();
                            for (int i = 0; i < dane.Count; i++)
                            {
                                LogiZapisu log = new LogiZapisu { LP = dane[i].Lp, Komunikat = string.Format(" Błąd zapisu dokumentu: {0}", bledyZapisu) };
                                logi.Add(log);
                            }
                            // A refused save counts all rows as skipped, even rows that were added
                            // without error.
                            iIlePominieto += dane.Count;
                        }
                        else
                        {
                            for (int i = 0; i < dane.Count; i++)
                            {
                                // Success is logged on every row with the full signature of the
                                // number the saved document received.
                                LogiZapisu log = new LogiZapisu { LP = dane[i].Lp, Komunikat = string.Format(" Zapis dokumentu {0} poprawny", fvz.Dane.NumerWewnetrzny.PelnaSygnatura) };
                                logi.Add(log);
                            }
                            iIleWczytano += dane.Count;
                        }
                    }
                    else
                    {
                        fvz.Dispose();
                        for (int i = 0; i < dane.Count; i++)
                        {
                            // Rows rejected over reservation warnings get the warning text and are
                            // counted as skipped, without any counterparty, position or payment
                            // being added.
                            LogiZapisu log = new LogiZapisu { LP = dane[i].Lp, Komunikat = string.Format(" Błąd zapisu dokumentu: {0}", bledy) };
                            logi.Add(log);
                        }
                        iIlePominieto += dane.Count;
                    }
                    // This is called on both the saved and the rejected path, and the outer catch
                    // calls it too.
                    status(dane.Count);
                }
            }
            catch (Exception exBlad)
            {
                // After a critical error every row gets the same message and is counted as
                // skipped.
                for (int i = 0; i < dane.Count; i++)
                {
                    LogiZapisu log = new LogiZapisu { LP = dane[i].Lp, Komunikat = string.Format(" Błąd krytyczny zapisu dokumentu: {0}", exBlad.Message) };
                    logi.Add(log);
                }
                iIlePominieto += dane.Count;
                status(dane.Count);
            }
            // Called once on every path, after both the normal flow and the outer catch.
            logiAktualizuj(logi);
        }
    }
}
