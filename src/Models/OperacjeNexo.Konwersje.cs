/*
 * Turns the imported spreadsheet text into values: bytes, integers and decimals, GTU flag bits and
 * their decomposition, unit-type codes, a yes/no date check, and whole DataTable rows copied field
 * by field into PropertyClassAll. Each helper wraps its work in try/catch and, on any failure,
 * returns a default (0, 5, false, an empty list, or whatever it has built so far) instead of
 * throwing. A zero or default result therefore cannot tell bad input apart from a real zero.
 * ZamienStringNaGTU and ListaDodanychGTU work as a pair: one maps a code to a single bit, the
 * other splits a summed value back into its bits.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace i_ImpDokExlNexo.Models
{
    public static partial class OperacjeNexo
    {
        /// <summary>
        /// Spaces are removed first, so "2 5" gives 25. Null throws inside the try and gives 0, and
        /// so do "abc", "-1" and "256", which fall outside the byte range. Conversion uses the
        /// current culture.
        /// </summary>
        private static byte ZamienStringNaByte(string wartosc)
        {
            byte b = 0;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                // A string made only of spaces becomes empty after Replace and skips the
                // conversion, returning 0.
                if (!string.IsNullOrEmpty(wartosc))
                {
                    b = Convert.ToByte(wartosc);
                }
            }
            catch (Exception)
            {

            }
            return b;
        }

        /// <summary>
        /// Same steps as the byte version, with the Int32 range. "1 000" gives 1000, but "3,5" and
        /// "3.5" are not integers, throw a FormatException and give 0, as does null.
        /// </summary>
        private static int ZamienStringNaInt(string wartosc)
        {
            int b = 0;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (!string.IsNullOrEmpty(wartosc))
                {
                    b = Convert.ToInt32(wartosc);
                }
            }
            catch (Exception)
            {

            }
            return b;
        }


        /// <summary>
        /// Declared as an extension method, so it is called as text.ZamienStringNaDecimal(). Null
        /// or empty input fails the first check and returns 0 without throwing.
        /// </summary>
        private static decimal ZamienStringNaDecimal(this string wartosc)
        {
            decimal b = 0;
            try
            {
                if (!string.IsNullOrEmpty(wartosc))
                {
                    // Commas become dots and the text is read with the invariant culture, so that
                    // "12.5" and "12,5" both give 12.5 whatever the current culture. Spaces are
                    // removed so that "1 234,50" gives 1234.50.
                    wartosc = wartosc.ToLower().Replace(" ", "").Replace(",", ".");
                    // This second check covers input made only of spaces. For "1.234,50", the
                    // comma turns into a second dot, giving "1.234.50", which does not parse and
                    // returns 0.
                    if (!string.IsNullOrEmpty(wartosc))
                    {
                        b = Convert.ToDecimal(wartosc, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception)
            {

            }
            return b;
        }

        /// <summary>
        /// A null or empty list gives 0. If an addition overflows decimal, b keeps the sum of the
        /// items before that one, because the failing addition is never assigned, and that partial
        /// sum is returned.
        /// </summary>
        private static decimal SumowanieListyDecimal(this List<decimal> wartosc)
        {
            decimal b = 0;
            try
            {
                if (wartosc != null && wartosc.Count > 0)
                {
                    for (int i = 0; i < wartosc.Count; i++)
                    {
                        b = b + wartosc[i];
                    }
                }
            }
            catch (Exception)
            {

            }
            return b;
        }

        /// <summary>
        /// Maps codes 1 to 13 to one bit each, 2 to the power of (n-1): "3" or "03" gives 4, "10"
        /// gives 512 and "13" gives 4096. Only codes 1 to 9 accept a leading zero, so "013", "0",
        /// "14" and null all give 0. Several codes can be added together, and ListaDodanychGTU
        /// splits the total back into its bits.
        /// </summary>
        private static int ZamienStringNaGTU(this string wartosc)
        {
            int liczba = 0;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (!string.IsNullOrEmpty(wartosc))
                {
                    if (wartosc == "1" || wartosc == "01")
                        liczba = 1;
                    else if (wartosc == "2" || wartosc == "02")
                        liczba = 2;
                    else if (wartosc == "3" || wartosc == "03")
                        liczba = 4;
                    else if (wartosc == "4" || wartosc == "04")
                        liczba = 8;
                    else if (wartosc == "5" || wartosc == "05")
                        liczba = 16;
                    else if (wartosc == "6" || wartosc == "06")
                        liczba = 32;
                    else if (wartosc == "7" || wartosc == "07")
                        liczba = 64;
                    else if (wartosc == "8" || wartosc == "08")
                        liczba = 128;
                    else if (wartosc == "9" || wartosc == "09")
                        liczba = 256;
                    else if (wartosc == "10")
                        liczba = 512;
                    else if (wartosc == "11")
                        liczba = 1024;
                    else if (wartosc == "12")
                        liczba = 2048;
                    else if (wartosc == "13")
                        liczba = 4096;
                }
            }
            catch (Exception)
            {

            }
            return liczba;
        }

        /// <summary>
        /// Splits a sum of GTU bits greedily from the highest bit down. For 532, the loop takes 512
        /// (leaving 20), then 16 (leaving 4), then 4, and returns [512, 16, 4] in descending order.
        /// Zero or a negative value gives an empty list. Only values up to 8191 decompose exactly:
        /// 8192 takes 4096 and then every lower bit, so it returns all thirteen.
        /// </summary>
        private static List<int> ListaDodanychGTU(int wartosc)
        {
            List<int> flagi = new List<int>();
            try
            {
                // Starts at 4096 because that is the highest bit ZamienStringNaGTU produces;
                // adding a code above 13 means raising this start as well. Halving the integer
                // ends the loop after j reaches 1.
                int j = 4096;
                while (j > 0)
                {
                    if (wartosc >= j)
                    {
                        flagi.Add(j);
                        wartosc = wartosc - j;
                    }
                    j = j / 2;
                }
            }
            catch (Exception)
            {

            }
            return flagi;
        }

        /// <summary>
        /// Returns 0 to 4 for a recognised word, its short form (with or without Polish letters) or
        /// the digit itself, and 5 for anything else, including null, which throws and is caught.
        /// For example, "Dł" is lowercased to "dł" and gives 3. Lowercasing follows the current
        /// culture.
        /// </summary>
        private static int ZamienStringNaTypJM(string wartosc)
        {
            int liczba = 5;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (wartosc == "masa" || wartosc == "m" || wartosc == "0")
                    liczba = 0;
                else if (wartosc == "objetosc" || wartosc == "objętość" || wartosc == "obj" || wartosc == "o" || wartosc == "1")
                    liczba = 1;
                else if (wartosc == "powierzchnia" || wartosc == "pow" || wartosc == "p" || wartosc == "2")
                    liczba = 2;
                else if (wartosc == "dlugosc" || wartosc == "długość" || wartosc == "dl" || wartosc == "dł" || wartosc == "d" || wartosc == "3")
                    liczba = 3;
                else if (wartosc == "czas" || wartosc == "c" || wartosc == "4")
                    liczba = 4;
            }
            catch (Exception)
            {

            }
            return liczba;
        }

        /// <summary>
        /// Only reports whether the text parses as a date under the current culture. The parsed
        /// value is discarded, so a caller that needs the date must convert it again. Null, empty or
        /// unparseable text gives false.
        /// </summary>
        private static bool ZamienStringNaDataTime(this string wartosc)
        {
            bool czy = false;
            try
            {
                // Parse accepts anything the current culture can read as a date or time; a time
                // alone, such as "12:30", succeeds, so it also counts as valid here.
                DateTime dt = DateTime.Parse(wartosc);
                czy = true;
            }
            catch (Exception)
            {

            }
            return czy;
        }

        /// <summary>
        /// Copies each DataTable row into a PropertyClassAll, keeping every field as text. Numbers,
        /// dates, unit types and flags are not converted here. The columns carry the names of the
        /// mapping properties (WyciaganieDanychWgMapingu aliases each one), so the strings below
        /// must match those names exactly: the mapped Nazwa fills NazwaProduktu, and Oryginal is
        /// read from the Orginal column (PropertyZamowienia's name) when there is no Oryginal one.
        /// </summary>
        private static List<PropertyClassAll> ZamienDataTableNaObject(this DataTable dt, int ilewierszy)
        {
            List<PropertyClassAll> list = new List<PropertyClassAll>();
            // This outer try catches failures outside the per-field blocks, such as a null table
            // or a row index past the end. Reading stops there, and the rows gathered so far are
            // returned.
            try
            {
                int i = 0;
                // In demo mode, ilewierszy is used without comparing it to the table size. With
                // ilewierszy 5 and 3 rows, Rows[3] throws, the outer catch ends the loop, and 3
                // items come back. A zero or negative ilewierszy gives an empty list.
                int ilosc = Properties.Settings.Default.CzyDemo ? ilewierszy : dt.Rows.Count;
                while (i < ilosc)
                {
                    DataRow dr = dt.Rows[i];
                    PropertyClassAll item = new PropertyClassAll();
                    // Lp is the 1-based position of the row in the table: the first row gets 1,
                    // whatever its Numer holds.
                    item.Lp = i + 1;
                    try
                    {
                        // Each field has its own try, so a missing column, for which the DataRow
                        // indexer throws, leaves only that property unset while the rest of the
                        // row is still read. An empty cell holds DBNull, whose ToString gives "",
                        // not null.
                        item.Numer = dr["Numer"].ToString();
                    }
                    catch (Exception)
                    {
                      
                    }
                    try
                    {
                        // When the table has neither column, dr["Orginal"] throws and is caught,
                        // and Oryginal is left unset.
                        item.Oryginal = (dt.Columns.Contains("Oryginal") ? dr["Oryginal"] : dr["Orginal"]).ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.Potwierdzenie = dr["Potwierdzenie"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.Oddzial = dr["Oddzial"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.Stanowisko = dr["Stanowisko"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.Magazyn = dr["Magazyn"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.Podmiot = dr["Podmiot"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.Zamawiajacy = dr["Zamawiajacy"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.Nabywca = dr["Nabywca"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.Odbiorca = dr["Odbiorca"].ToString();
                    }
                    catch (Exception)
                    {
                        
                    }
                    try
                    {
                        item.Platnik = dr["Platnik"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.Sprzedawca = dr["Sprzedawca"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.Dostawca = dr["Dostawca"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.DataOtrzymania = dr["DataOtrzymania"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        // A cell typed as DateTime is turned into text by ToString in the current
                        // culture and includes the time of day. Code that later checks it with
                        // ZamienStringNaDataTime parses it in that same culture.
                        item.DataWystawienia = dr["DataWystawienia"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.DataOrginalu = dr["DataOrginalu"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.DataPotwierdzenia = dr["DataPotwierdzenia"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.DataPrzyjecia = dr["DataPrzyjecia"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.DataZakonczeniaDostawy = dr["DataZakonczeniaDostawy"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.TerminFakturowania = dr["TerminFakturowania"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.TerminRealizacji = dr["TerminRealizacji"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.LiczonyOD = dr["LiczonyOD"].ToString();
                    }
                    catch (Exception)
                    {
                      
                    }
                    try
                    {
                        item.Waluta = dr["Waluta"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        // If the column holds a typed number, ToString formats it in the current
                        // culture, so the text may carry a comma as the decimal separator;
                        // ZamienStringNaDecimal accepts either a comma or a dot.
                        item.Kurs = dr["Kurs"].ToString();
                    }
                    catch (Exception)
                    {
                      
                    }
                    try
                    {
                        item.Cena = dr["Cena"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.StatusDokumentu = dr["StatusDokumentu"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.Transakcja = dr["Transakcja"].ToString();
                    }
                    catch (Exception)
                    {
                        
                    }
                    try
                    {
                        item.Rodzaj = dr["Rodzaj"].ToString();
                    }
                    catch (Exception)
                    {
                      
                    }
                    try
                    {
                        item.Symbol = dr["Symbol"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.SymbolUDostawcy = dr["SymbolUDostawcy"].ToString();
                    }
                    catch (Exception)
                    {
                     
                    }
                    try
                    {
                        item.NazwaProduktu = dr["Nazwa"].ToString();
                    }
                    catch (Exception)
                    {
                      
                    }
                    try
                    {
                        item.OpisPozycji = dr["OpisPozycji"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.MagazynPozycji = dr["MagazynPozycji"].ToString();
                    }
                    catch (Exception)
                    {
                     
                    }
                    try
                    {
                        item.KodKreskowy = dr["KodKreskowy"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        // Quantity is kept as raw text like every other field; nothing here checks
                        // that it is numeric or positive.
                        item.Ilosc = dr["Ilosc"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.JM = dr["JM"].ToString();
                    }
                    catch (Exception)
                    {
                      
                    }
                    try
                    {
                        item.CenaNetto = dr["CenaNetto"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.CenaBrutto = dr["CenaBrutto"].ToString();
                    }
                    catch (Exception)
                    {
                      
                    }
                    try
                    {
                        item.RabatProcentowy = dr["RabatProcentowy"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.StawkaVAT = dr["StawkaVAT"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.WartoscNetto = dr["WartoscNetto"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.WartoscBrutto = dr["WartoscBrutto"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.KodDostawy = dr["KodDostawy"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.TerminWaznosci = dr["TerminWaznosci"].ToString();
                    }
                    catch (Exception)
                    {
                      
                    }
                    try
                    {
                        item.OpisDostawy = dr["OpisDostawy"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.Kategoria = dr["Kategoria"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.Tytul = dr["Tytul"].ToString();
                    }
                    catch (Exception)
                    {
                      
                    }
                    try
                    {
                        item.Podtytul = dr["Podtytul"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.Uwagi = dr["Uwagi"].ToString();
                    }
                    catch (Exception)
                    {
                       
                    }
                    try
                    {
                        item.Wystawil = dr["Wystawil"].ToString();
                    }
                    catch (Exception)
                    {
                      
                    }
                    try
                    {
                        item.Odebral = dr["Odebral"].ToString();
                    }
                    catch (Exception)
                    {
                      
                    }
                    try
                    {
                        // The PlatneTeraz, Odroczone and matching Kwota columns are each read
                        // separately, so an amount can be present without its companion field and
                        // the other way round.
                        item.PlatneTeraz = dr["PlatneTeraz"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.PlatneTerazKwota = dr["PlatneTerazKwota"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.Odroczone = dr["Odroczone"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        item.OdroczoneKwota = dr["OdroczoneKwota"].ToString();
                    }
                    catch (Exception)
                    {

                    }
                    // The item is added even if every field failed, so the list keeps one entry
                    // per row read, and Lp stays aligned with the row position.
                    list.Add(item);
                    i++;
                }
            }
            catch (Exception)
            {

            }
            return list;
        }
    }
}
