/*
 * Lets a user bind the fields of a document-type settings object to column names taken from the
 * header of an Excel sheet. A constructor reads the sheet's header names through DlaExcel into
 * ListaKolumnExcel, which also fills the static ListaKolumn. It then sets PropertyObject, either
 * to an object passed in or to the TypDokumentu-specific class deserialized from a saved profile's
 * JSON. Three commands act on that object: Mapuj runs the close callback, AutoMapuj rebuilds it by
 * matching lowercase header names, and UsunMapuj replaces it with a blank instance. Every
 * assignment to PropertyObject raises PropertyChanged. Auto-mapping reads the static list, so it
 * sees the columns loaded by the most recently constructed instance.
 */
using i_ImpDokExlNexo.Commands;
using i_ImpDokExlNexo.Models;
using i_ImpDokExlNexo.Pomocne;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Telerik.Windows.Controls;

namespace i_ImpDokExlNexo.ViewModel
{
    /// <summary>
    /// Holds two kinds of state. PropertyObject is the settings object being mapped. Its type is
    /// fixed by TYP: one of PropertySprzedaz, PropertyZakupy, PropertyZamowienia,
    /// PropertyPrzyjecia, PropertyWydania or PropertyZlecenia, or a bare object for any other
    /// TypDokumentu. The column lists hold the names that can be chosen as values for that object's
    /// string fields. Only PropertyObject and ListaKolumnExcel send change notifications.
    /// </summary>
    public class PageSelectProperty_ViewModel : INotifyPropertyChanged
    {
		/// <summary>
		/// Backing field for PropertyObject. Write it only through the property, so that
		/// subscribers get the PropertyChanged notification.
		/// </summary>
		private object propertyClass;
		/// <summary>
		/// Per-instance header list. Index 0 is an empty entry, and the sheet's column names follow
		/// from index 1 in sheet order. It stays null when ZaladujListeKolumn gets no DataSet back.
		/// </summary>
		private List<string> _listColumns;
		/// <summary>
		/// One list shared by every instance of the view model. Each assignment to ListaKolumnExcel
		/// overwrites it. UstawMapowanie reads this field and not _listColumns, so with two
		/// instances alive, auto-mapping in the first uses the columns of whichever instance loaded
		/// last. It is null until some instance loads a sheet successfully.
		/// </summary>
		private static List<string> _listaKolumn;
		RadPropertyGrid RPG = null;

		/// <summary>
		/// Builds the page around a settings object the caller already has. The order is object,
		/// callback, type, commands, then columns. Because the column load runs last and rethrows,
		/// a failing sheet read makes the whole constructor throw and the caller never gets an
		/// instance. In that case an OleDbException arrives unchanged and every other failure
		/// arrives as a plain Exception.
		/// </summary>
		public PageSelectProperty_ViewModel(object propClass, string filepath, ref RadPropertyGrid rpg, Action close, TypDokumentu typDokumentu)
		{
			// PropertyObject is set through the property, but during construction nothing has
			// subscribed to PropertyChanged yet, so the null-conditional invoke in
			// OnPropertyChanged does nothing here.
			PropertyObject = propClass;
			RPG = rpg;			
			Close = close;
			// TYP is a private auto-property, so its value is fixed once construction ends. It
			// alone decides which settings class UsunMapuj_Click and UstawMapowanie create.
			TYP = typDokumentu;
			// Each command wraps one private handler. Mapuj runs SaveAndClose, AutoMapuj runs
			// AutoMapuj_Click and UsunMapuj runs UsunMapuj_Click. The command properties have
			// public setters, so outside code could replace them after construction.
			Mapuj = new RelayCommand(SaveAndClose);
			AutoMapuj = new RelayCommand(AutoMapuj_Click);
			UsunMapuj = new RelayCommand(UsunMapuj_Click);
			// Reading the header here also replaces the static ListaKolumn that every other live
			// instance auto-maps from.
			ZaladujListeKolumn(filepath);
		}
	

		/// <summary>
		/// Builds the page from a saved profile. TYP, the sheet path and the JSON mapping all come
		/// from PC. Unlike the other constructor, the columns are loaded before PropertyObject is
		/// set. A sheet that fails to load therefore throws before the JSON is ever deserialized,
		/// and a null PC throws a NullReferenceException at the TypDok read.
		/// </summary>
		public PageSelectProperty_ViewModel(ProfilClass PC, ref RadPropertyGrid rpg, Action close)
		{			
			RPG = rpg;
			Close = close;
			// TYP must be set before the switch below, which reads it to pick the class to
			// deserialize into.
			TYP = PC.TypDok;
			Mapuj = new RelayCommand(SaveAndClose);
			AutoMapuj = new RelayCommand(AutoMapuj_Click);
			UsunMapuj = new RelayCommand(UsunMapuj_Click);
			ZaladujListeKolumn(PC.SciezkaDoPliku);
			// The type groups here are the same ones used in UsunMapuj_Click and UstawMapowanie.
			// FS, SD, PA and PAi form one group; FZ and FRR; ZK and FP; PZ, PZv and PW; WZ, WZv
			// and RW; and ZD on its own. Adding a TypDokumentu value or moving one between groups
			// means editing all three places, or the loaded, cleared and auto-mapped objects will
			// be of different classes.
			switch (TYP)
			{
				case TypDokumentu.FS:
				case TypDokumentu.SD:
				case TypDokumentu.PA:
				// Json.NET builds the typed settings object from the stored text. Members missing
				// from the JSON keep the defaults the class gives them, and the JSON literal null
				// yields a null PropertyObject. The same call pattern repeats in each case with
				// only the target class changing.
				case TypDokumentu.PAi: PropertyObject = Newtonsoft.Json.JsonConvert.DeserializeObject<PropertySprzedaz>(PC.UstawieniaMapowania);					
					break;
				case TypDokumentu.FZ:
				// FZ and FRR share PropertyZakupy. Its JSON must match that class's member names,
				// or those members are left at their defaults.
				case TypDokumentu.FRR: PropertyObject = Newtonsoft.Json.JsonConvert.DeserializeObject<PropertyZakupy>(PC.UstawieniaMapowania);
					break;
				case TypDokumentu.ZK:
				// ZK and FP share PropertyZamowienia.
				case TypDokumentu.FP: PropertyObject = Newtonsoft.Json.JsonConvert.DeserializeObject<PropertyZamowienia>(PC.UstawieniaMapowania);													
					break;
				case TypDokumentu.PZ:
				case TypDokumentu.PZv:
				// PZ, PZv and PW share PropertyPrzyjecia.
				case TypDokumentu.PW: PropertyObject = Newtonsoft.Json.JsonConvert.DeserializeObject<PropertyPrzyjecia>(PC.UstawieniaMapowania);					
					break;
				case TypDokumentu.WZ:
				case TypDokumentu.WZv:
				// WZ, WZv and RW share PropertyWydania.
				case TypDokumentu.RW: PropertyObject = Newtonsoft.Json.JsonConvert.DeserializeObject<PropertyWydania>(PC.UstawieniaMapowania);
					break;
				// ZD is the only type mapped to PropertyZlecenia.
				case TypDokumentu.ZD: PropertyObject = Newtonsoft.Json.JsonConvert.DeserializeObject<PropertyZlecenia>(PC.UstawieniaMapowania);
					break;
				default:
					// For any other type the JSON is ignored. A plain object takes its place,
					// which has no public properties to map.
					PropertyObject = new object();
					break;
			}						
		}
		/// <summary>
		/// Private callback supplied by the caller. Only SaveAndClose invokes it, and nothing here
		/// checks it for null.
		/// </summary>
		Action Close { get; set; }
		TypDokumentu TYP { get; set; }
		/// <summary>
		/// The setter raises PropertyChanged on every assignment, even when the same instance is
		/// assigned again, so a listener may refresh more often than the value changes.
		/// </summary>
		public object PropertyObject
		{
			get => propertyClass;
			set { propertyClass = value;
				OnPropertyChanged(nameof(PropertyObject));
			}
		}
		/// <summary>
		/// The setter stores the same List instance in the static ListaKolumn, not a copy. Changes
		/// made to the list through either property are therefore visible through both. Only
		/// ListaKolumnExcel raises a change notification.
		/// </summary>
		public List<string> ListaKolumnExcel
		{
			get { return _listColumns; }
			set { _listColumns = value; ListaKolumn = value; OnPropertyChanged(nameof(ListaKolumnExcel)); }
		}

		/// <summary>
		/// Static and without change notification. Nothing is told when a later instance swaps the
		/// list. The getter returns null until the first successful load.
		/// </summary>
		public static List<string> ListaKolumn
		{
			get { return _listaKolumn; }
			set { _listaKolumn = value; }
		}
		public System.Windows.Input.ICommand Mapuj { get; set; }
		public System.Windows.Input.ICommand AutoMapuj { get; set; }
		public System.Windows.Input.ICommand UsunMapuj { get; set; }
		/// <summary>
		/// Turns a workbook path into the list of header names. DlaExcel builds an OLE DB
		/// connection string from the path and returns a DataSet of the sheet's columns. The first
		/// table's column names become ListaKolumnExcel. When the DataSet is null the method
		/// returns quietly, and both lists keep their previous values: null for this instance, and
		/// whatever an earlier instance left in the static list.
		/// </summary>
		private void ZaladujListeKolumn(string filepath)
		{
			try
			{
				DlaExcel DE = new DlaExcel();
				// The connection string depends only on the path. Any exception thrown by DlaExcel
				// here or in the next call is handled by the two catch blocks below.
				string strConnectionString = DE.GetConnectionString(filepath);
				DataSet ds = DE.CzytajKolumnyExcel(strConnectionString);
				if (ds != null)
				{
					// Only the first table is used. A DataSet with no tables makes this indexer
					// throw, and the general catch turns that into a plain Exception carrying only
					// the message.
					var dataTable = ds.Tables[0];
					var columns = dataTable.Columns; //kolumny
					// Starts with one empty entry so the sheet's names begin at index 1. Example:
					// a header of Numer and Ilość gives ["", "Numer", "Ilość"]. Names keep their
					// original case. UstawMapowanie lowercases them only to compare, and stores
					// the original spelling.
					List<string> lista = new List<string> { "" };
					for (int i = 0; i < columns.Count; i++)
					{
						// Columns are added in sheet order. That order decides which header wins
						// when several headers match one field in UstawMapowanie.
						lista.Add(columns[i].ColumnName);
					}
					// Assigning through the property rather than the field updates the static list
					// as well and raises PropertyChanged for ListaKolumnExcel.
					ListaKolumnExcel = lista;
				}
			}
			catch (System.Data.OleDb.OleDbException)
			{
				// Passed on unchanged, so the caller can offer to install OLE DB.
				throw;
			}
			catch (Exception ex)
			{
				// Any other error reaches callers as a plain Exception that carries only the
				// message. The original exception type and stack trace are not kept.
				throw new Exception(ex.Message);
			}
		}
		/// <summary>
		/// Handler for Mapuj. It only invokes the close callback and leaves PropertyObject as it is
		/// on this instance. A null Close causes a NullReferenceException, and that or any
		/// exception thrown inside the callback is discarded by the empty catch. The command
		/// therefore never reports a failure.
		/// </summary>
		private void SaveAndClose(object obj)
		{
			try
			{				
				Close.Invoke();				
			}
			catch
			{ }
		}		
		/// <summary>
		/// Handler for AutoMapuj. UstawMapowanie already catches everything itself, so this outer
		/// empty catch is a second layer, and the command always returns normally whether or not
		/// any field was mapped.
		/// </summary>
		private void AutoMapuj_Click(object obj)
		{
			try
			{ UstawMapowanie(); }
			catch
			{ }
		}
		/// <summary>
		/// Handler for UsunMapuj. It discards the current settings object, whether it came from
		/// JSON, from the caller or from auto-mapping, and puts in a new instance of the class that
		/// matches TYP. Nothing is merged. Every field takes the default the class constructor
		/// gives it, and the PropertyObject setter notifies listeners.
		/// </summary>
		private void UsunMapuj_Click(object obj)
		{
			try
			{
				// Uses the same type groups as the profile constructor, so the cleared object is
				// always of the class that was deserialized or auto-mapped for this TYP.
				switch (TYP)
				{
					case TypDokumentu.FS:
					case TypDokumentu.SD:
					case TypDokumentu.PA:
					case TypDokumentu.PAi: PropertyObject = new PropertySprzedaz();						
						break;
					case TypDokumentu.FZ:
					case TypDokumentu.FRR: PropertyObject = new PropertyZakupy();						
						break;
					case TypDokumentu.ZK:
					case TypDokumentu.FP: PropertyObject = new PropertyZamowienia();						
						break;
					case TypDokumentu.PZ:
					case TypDokumentu.PZv:
					case TypDokumentu.PW: PropertyObject = new PropertyPrzyjecia();						
						break;
					case TypDokumentu.WZ:
					case TypDokumentu.WZv:
					case TypDokumentu.RW: PropertyObject = new PropertyWydania();						
						break;
					case TypDokumentu.ZD: PropertyObject = new PropertyZlecenia();						
						break;
					// Types outside the listed groups get a plain object, matching the profile
					// constructor's default.
					default: PropertyObject = new object();						
						break;
				}				
			}
			catch
			{ }
		}

		/// <summary>
		/// Rebuilds PropertyObject from the header names in the static ListaKolumn. TYP selects one
		/// branch, which creates a new settings instance. For each field it looks for the first
		/// header whose lowercase form equals one of the accepted spellings, and stores that header
		/// in its original spelling. The new object replaces the old one whole, so manual mappings
		/// are lost even for fields with no matching header. When TYP is in none of the groups, no
		/// branch runs and PropertyObject is left unchanged.
		/// </summary>
		private void UstawMapowanie()
		{
			// A null ListaKolumn makes the first Where throw ArgumentNullException. The catch at
			// the end swallows it. PropertyObject is assigned only as the last step of a branch,
			// so any failure part way through leaves the previous object untouched.
			try
			{
				// First group: FS, SD, PA and PAi all produce a PropertySprzedaz.
				if (TYP == TypDokumentu.FS ||
						TYP == TypDokumentu.SD ||
						TYP == TypDokumentu.PA ||
						TYP == TypDokumentu.PAi)
				{
					// A fresh instance is used rather than the current PropertyObject. Fields that
					// find no header keep the class's own defaults, not an earlier mapping.
					PropertySprzedaz clas = new PropertySprzedaz();
					// The search runs twice, once to test and once to assign, and both return the
					// same header because the list does not change between them. The match is
					// exact equality after ToLower. "NUMER" matches, but "Numer dokumentu" and
					// "numer " with a trailing space do not. Example: ["", "Lp", "Numer"] sets
					// clas.Numer to "Numer".
					if (ListaKolumn.Where(x => x.ToLower() == "numer").FirstOrDefault() != null)
						clas.Numer = ListaKolumn.Where(x => x.ToLower() == "numer").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "nabywca").FirstOrDefault() != null)
						clas.Nabywca = ListaKolumn.Where(x => x.ToLower() == "nabywca").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odbiorca" ||
											   x.ToLower() == "odbiorca" ||
											   x.ToLower() == "odbiorca").FirstOrDefault() != null)
						clas.Odbiorca = ListaKolumn.Where(x => x.ToLower() == "odbiorca" ||
															   x.ToLower() == "odbiorca" ||
															   x.ToLower() == "odbiorca").FirstOrDefault();
					// Multi-word names must match character for character after lowercasing, so
					// "Data  wystawienia" with two spaces, or "DataWystawienia", leaves the field
					// unmapped.
					if (ListaKolumn.Where(x => x.ToLower() == "data wystawienia").FirstOrDefault() != null)
						clas.DataWystawienia = ListaKolumn.Where(x => x.ToLower() == "data wystawienia").FirstOrDefault();
					// Both the plain and the accented spelling are accepted. Example: the header
					// "Data Zakończenia Dostawy" lowercases to the second alternative, so the
					// field stores "Data Zakończenia Dostawy" exactly as written in the sheet.
					if (ListaKolumn.Where(x => x.ToLower() == "data zakonczenia dostawy" ||
											   x.ToLower() == "data zakończenia dostawy").FirstOrDefault() != null)
						clas.DataZakonczeniaDostawy = ListaKolumn.Where(x => x.ToLower() == "data zakonczenia dostawy" ||
																			  x.ToLower() == "data zakończenia dostawy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "magazyn" ||
											   x.ToLower() == "magazyn" ||
											   x.ToLower() == "magazyn").FirstOrDefault() != null)
						clas.Magazyn = ListaKolumn.Where(x => x.ToLower() == "magazyn" ||
															  x.ToLower() == "magazyn" ||
															  x.ToLower() == "magazyn").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "liczony od" ||
											   x.ToLower() == "liczony od").FirstOrDefault() != null)
						clas.LiczonyOD = ListaKolumn.Where(x => x.ToLower() == "liczony od" ||
																x.ToLower() == "liczony od").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "waluta" ||
											   x.ToLower() == "waluta").FirstOrDefault() != null)
						clas.Waluta = ListaKolumn.Where(x => x.ToLower() == "waluta" ||
															 x.ToLower() == "waluta").FirstOrDefault();
					// "kurs" must be the whole header. A column named "Kurs waluty" is not picked.
					if (ListaKolumn.Where(x => x.ToLower() == "kurs").FirstOrDefault() != null)
						clas.Kurs = ListaKolumn.Where(x => x.ToLower() == "kurs").FirstOrDefault();
					// Equality rather than a substring test keeps price columns apart. In ["",
					// "Cena", "Cena netto", "Cena brutto"], Cena gets "Cena", CenaNetto gets "Cena
					// netto" and CenaBrutto gets "Cena brutto", each from its own column.
					if (ListaKolumn.Where(x => x.ToLower() == "cena").FirstOrDefault() != null)
						clas.Cena = ListaKolumn.Where(x => x.ToLower() == "cena").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "status dokumentu").FirstOrDefault() != null)
						clas.StatusDokumentu = ListaKolumn.Where(x => x.ToLower() == "status dokumentu").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "transakcja" ||
											   x.ToLower() == "transakcja" ||
											   x.ToLower() == "transakcja").FirstOrDefault() != null)
						clas.Transakcja = ListaKolumn.Where(x => x.ToLower() == "transakcja" ||
															 x.ToLower() == "transakcja" ||
															 x.ToLower() == "transakcja").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault() != null)
						clas.Symbol = ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "symbol u dostawcy").FirstOrDefault() != null)
						clas.SymbolUDostawcy = ListaKolumn.Where(x => x.ToLower() == "symbol u dostawcy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "nazwa" ||
											   x.ToLower() == "nazwa" ||
											   x.ToLower() == "nazwa").FirstOrDefault() != null)
						clas.Nazwa = ListaKolumn.Where(x => x.ToLower() == "nazwa" ||
															x.ToLower() == "nazwa" ||
															x.ToLower() == "nazwa").FirstOrDefault();
					// Accepts the name with or without the space between the two words.
					if (ListaKolumn.Where(x => x.ToLower() == "opis pozycji" || x.ToLower() == "opispozycji").FirstOrDefault() != null)
						clas.OpisPozycji = ListaKolumn.Where(x => x.ToLower() == "opis pozycji" || x.ToLower() == "opispozycji").FirstOrDefault();
					// Three spellings are accepted. FirstOrDefault walks ListaKolumn in sheet
					// order, so the leftmost matching header wins whichever alternative it
					// matched. In ["", "EAN", "Kod"] KodKreskowy becomes "EAN".
					if (ListaKolumn.Where(x => x.ToLower() == "kod" ||
											   x.ToLower() == "kod kreskowy" ||
											   x.ToLower() == "ean").FirstOrDefault() != null)
						clas.KodKreskowy = ListaKolumn.Where(x => x.ToLower() == "kod" ||
															  x.ToLower() == "kod kreskowy" ||
															  x.ToLower() == "ean").FirstOrDefault();
					// Accepts the Polish name with or without its diacritic and the English
					// "quantity". "Quantity" or "ILOŚĆ" both match after ToLower.
					if (ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
											   x.ToLower() == "ilość" ||
											   x.ToLower() == "quantity").FirstOrDefault() != null)
						clas.Ilosc = ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
															x.ToLower() == "ilość" ||
															x.ToLower() == "quantity").FirstOrDefault();
					// The alternatives are listed in a different order in the test and in the
					// assignment. That has no effect, because the leftmost header in the sheet
					// matching any alternative is returned either way. In ["", "Jednostka miary",
					// "JM"] JM becomes "Jednostka miary" from both searches.
					if (ListaKolumn.Where(x => x.ToLower() == "jm" ||
											   x.ToLower() == "jednostka miary" ||
											   x.ToLower() == "miary").FirstOrDefault() != null)
						clas.JM = ListaKolumn.Where(x => x.ToLower() == "jednostka miary" ||
														 x.ToLower() == "miary" ||
														 x.ToLower() == "jm").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault() != null)
						clas.CenaNetto = ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault() != null)
						clas.CenaBrutto = ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault();
					// As with JM, the order of the alternatives does not matter, only the column
					// order. ["", "Rabat procentowy", "Rabat"] maps "Rabat procentowy".
					if (ListaKolumn.Where(x => x.ToLower() == "rabat" ||
											   x.ToLower() == "rabat procentowy" ||
											   x.ToLower() == "rabatprocentowy").FirstOrDefault() != null)
						clas.RabatProcentowy = ListaKolumn.Where(x => x.ToLower() == "rabat" ||
																	  x.ToLower() == "rabatprocentowy" ||
																	  x.ToLower() == "rabat procentowy").FirstOrDefault();
					// "vat" on its own, or with "stawka" spaced or joined, is accepted. The test
					// and the assignment agree because both return the leftmost matching header.
					if (ListaKolumn.Where(x => x.ToLower() == "stawka vat" ||
											   x.ToLower() == "vat" ||
											   x.ToLower() == "stawkavat").FirstOrDefault() != null)
						clas.StawkaVAT = ListaKolumn.Where(x => x.ToLower() == "vat" ||
																x.ToLower() == "stawkavat" ||
																x.ToLower() == "stawka vat").FirstOrDefault();
					// Three spellings, including a form with a single "d", are accepted as they
					// stand.
					if (ListaKolumn.Where(x => x.ToLower() == "kod dostawy" ||
											   x.ToLower() == "koddostawy" ||
											   x.ToLower() == "kodostawy").FirstOrDefault() != null)
						clas.KodDostawy = ListaKolumn.Where(x => x.ToLower() == "kod dostawy" ||
																 x.ToLower() == "koddostawy" ||
																 x.ToLower() == "kodostawy").FirstOrDefault();
					// Only these three exact lowercase forms match. A header matching none of them
					// leaves TerminWaznosci at its default.
					if (ListaKolumn.Where(x => x.ToLower() == "termin ważnosci" ||
											   x.ToLower() == "termin waznosci" ||
											   x.ToLower() == "terminwaznosci").FirstOrDefault() != null)
						clas.TerminWaznosci = ListaKolumn.Where(x => x.ToLower() == "termin ważnosci" ||
																	 x.ToLower() == "termin waznosci" ||
																	 x.ToLower() == "terminwaznosci").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "opis dostawy").FirstOrDefault() != null)
						clas.OpisDostawy = ListaKolumn.Where(x => x.ToLower() == "opis dostawy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kategoria").FirstOrDefault() != null)
						clas.Kategoria = ListaKolumn.Where(x => x.ToLower() == "kategoria").FirstOrDefault();
					// Tytul and Podtytul take the form with or without the Polish letter.
					// "podtytuł" does not match "tytuł", because the whole header is compared.
					if (ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
											   x.ToLower() == "tytul").FirstOrDefault() != null)
						clas.Tytul = ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
															x.ToLower() == "tytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
											   x.ToLower() == "podtytul").FirstOrDefault() != null)
						clas.Podtytul = ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
															   x.ToLower() == "podtytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault() != null)
						clas.Uwagi = ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odebrał" ||
											   x.ToLower() == "odebral").FirstOrDefault() != null)
						clas.Odebral = ListaKolumn.Where(x => x.ToLower() == "odebrał" ||
															  x.ToLower() == "odebral").FirstOrDefault();
					// Equality stops "Płatne teraz kwota" from filling PlatneTeraz. That header
					// matches only the next check, and PlatneTeraz needs a column named exactly
					// "płatne teraz".
					if (ListaKolumn.Where(x => x.ToLower() == "płatne teraz" ||
											   x.ToLower() == "platne teraz").FirstOrDefault() != null)
						clas.PlatneTeraz = ListaKolumn.Where(x => x.ToLower() == "płatne teraz" ||
																  x.ToLower() == "platne teraz").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "płatne teraz kwota" ||
											   x.ToLower() == "platne teraz kwota").FirstOrDefault() != null)
						clas.PlatneTerazKwota = ListaKolumn.Where(x => x.ToLower() == "płatne teraz kwota" ||
																	   x.ToLower() == "platne teraz kwota").FirstOrDefault();
					// The same exact-match rule separates Odroczone from OdroczoneKwota.
					if (ListaKolumn.Where(x => x.ToLower() == "odroczone").FirstOrDefault() != null)
						clas.Odroczone = ListaKolumn.Where(x => x.ToLower() == "odroczone").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odroczone kwota").FirstOrDefault() != null)
						clas.OdroczoneKwota = ListaKolumn.Where(x => x.ToLower() == "odroczone kwota").FirstOrDefault();
					// The only place this branch writes PropertyObject. It raises PropertyChanged
					// once, after all fields are filled.
					PropertyObject = clas;
				}
				else
					if (TYP == TypDokumentu.FZ ||
						TYP == TypDokumentu.FRR)
				{
					// FZ and FRR produce a PropertyZakupy. Compared with the first group, this
					// branch also searches Oryginal, Sprzedawca, Dostawca, DataOrginalu,
					// DataOtrzymania and MiejsceWystawienia, and does not search Nabywca, Odbiorca
					// or DataWystawienia.
					PropertyZakupy clas = new PropertyZakupy();
					if (ListaKolumn.Where(x => x.ToLower() == "numer").FirstOrDefault() != null)
						clas.Numer = ListaKolumn.Where(x => x.ToLower() == "numer").FirstOrDefault();
					// Four spellings are accepted: with or without the "y", and with or without
					// the Polish "ł". "Oryginał" and "orginal" both map, storing the sheet's own
					// spelling.
					if (ListaKolumn.Where(x => x.ToLower() == "oryginal" ||
											   x.ToLower() == "oryginał" ||
											   x.ToLower() == "orginal" ||
											   x.ToLower() == "orginał").FirstOrDefault() != null)
						clas.Oryginal = ListaKolumn.Where(x => x.ToLower() == "oryginal" ||
															   x.ToLower() == "oryginał" ||
															   x.ToLower() == "orginal" ||
															   x.ToLower() == "orginał").FirstOrDefault();
					// Sprzedawca and Dostawca are searched separately, so a sheet may supply one,
					// both or neither.
					if (ListaKolumn.Where(x => x.ToLower() == "sprzedawca").FirstOrDefault() != null)
						clas.Sprzedawca = ListaKolumn.Where(x => x.ToLower() == "sprzedawca").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "dostawca").FirstOrDefault() != null)
						clas.Dostawca = ListaKolumn.Where(x => x.ToLower() == "dostawca").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "data zakonczenia dostawy" ||
											   x.ToLower() == "data zakończenia dostawy").FirstOrDefault() != null)
						clas.DataZakonczeniaDostawy = ListaKolumn.Where(x => x.ToLower() == "data zakonczenia dostawy" ||
																			  x.ToLower() == "data zakończenia dostawy").FirstOrDefault();
					// DataOrginalu takes the same four spellings as Oryginal, each preceded by
					// "data ".
					if (ListaKolumn.Where(x => x.ToLower() == "data oryginalu" ||
											   x.ToLower() == "data oryginału" ||
											   x.ToLower() == "data orginalu" ||
											   x.ToLower() == "data orginału").FirstOrDefault() != null)
						clas.DataOrginalu = ListaKolumn.Where(x => x.ToLower() == "data oryginalu" ||
																   x.ToLower() == "data oryginału" ||
																   x.ToLower() == "data orginalu" ||
																   x.ToLower() == "data orginału").FirstOrDefault();
					// Only the exact header "data otrzymania", in any letter case, fills
					// DataOtrzymania.
					if (ListaKolumn.Where(x => x.ToLower() == "data otrzymania").FirstOrDefault() != null)
						clas.DataOtrzymania = ListaKolumn.Where(x => x.ToLower() == "data otrzymania").FirstOrDefault();
					// MiejsceWystawienia needs the two words with one space between them.
					if (ListaKolumn.Where(x => x.ToLower() == "miejsce wystawienia").FirstOrDefault() != null)
						clas.MiejsceWystawienia = ListaKolumn.Where(x => x.ToLower() == "miejsce wystawienia").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "magazyn" ||
											   x.ToLower() == "magazyn" ||
											   x.ToLower() == "magazyn").FirstOrDefault() != null)
						clas.Magazyn = ListaKolumn.Where(x => x.ToLower() == "magazyn" ||
															  x.ToLower() == "magazyn" ||
															  x.ToLower() == "magazyn").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
											   x.ToLower() == "ilość" ||
											   x.ToLower() == "quantity").FirstOrDefault() != null)
						clas.Ilosc = ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
															x.ToLower() == "ilość" ||
															x.ToLower() == "quantity").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault() != null)
						clas.CenaNetto = ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault() != null)
						clas.CenaBrutto = ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kod" ||
											   x.ToLower() == "kod kreskowy" ||
											   x.ToLower() == "ean").FirstOrDefault() != null)
						clas.KodKreskowy = ListaKolumn.Where(x => x.ToLower() == "kod" ||
															  x.ToLower() == "kod kreskowy" ||
															  x.ToLower() == "ean").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
											   x.ToLower() == "tytul").FirstOrDefault() != null)
						clas.Tytul = ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
															x.ToLower() == "tytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
											   x.ToLower() == "podtytul").FirstOrDefault() != null)
						clas.Podtytul = ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
															   x.ToLower() == "podtytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault() != null)
						clas.Uwagi = ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "liczony od" ||
											   x.ToLower() == "liczony od").FirstOrDefault() != null)
						clas.LiczonyOD = ListaKolumn.Where(x => x.ToLower() == "liczony od" ||
																x.ToLower() == "liczony od").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "waluta" ||
											   x.ToLower() == "waluta").FirstOrDefault() != null)
						clas.Waluta = ListaKolumn.Where(x => x.ToLower() == "waluta" ||
															 x.ToLower() == "waluta").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kurs").FirstOrDefault() != null)
						clas.Kurs = ListaKolumn.Where(x => x.ToLower() == "kurs").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena").FirstOrDefault() != null)
						clas.Cena = ListaKolumn.Where(x => x.ToLower() == "cena").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "status dokumentu").FirstOrDefault() != null)
						clas.StatusDokumentu = ListaKolumn.Where(x => x.ToLower() == "status dokumentu").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "transakcja" ||
											   x.ToLower() == "transakcja" ||
											   x.ToLower() == "transakcja").FirstOrDefault() != null)
						clas.Transakcja = ListaKolumn.Where(x => x.ToLower() == "transakcja" ||
																 x.ToLower() == "transakcja" ||
																 x.ToLower() == "transakcja").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault() != null)
						clas.Symbol = ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "symbol u dostawcy").FirstOrDefault() != null)
						clas.SymbolUDostawcy = ListaKolumn.Where(x => x.ToLower() == "symbol u dostawcy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "nazwa" ||
											   x.ToLower() == "nazwa" ||
											   x.ToLower() == "nazwa").FirstOrDefault() != null)
						clas.Nazwa = ListaKolumn.Where(x => x.ToLower() == "nazwa" ||
															x.ToLower() == "nazwa" ||
															x.ToLower() == "nazwa").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "opis pozycji" || x.ToLower() == "opispozycji").FirstOrDefault() != null)
						clas.OpisPozycji = ListaKolumn.Where(x => x.ToLower() == "opis pozycji" || x.ToLower() == "opispozycji").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kod" ||
											   x.ToLower() == "kod kreskowy" ||
											   x.ToLower() == "ean").FirstOrDefault() != null)
						clas.KodKreskowy = ListaKolumn.Where(x => x.ToLower() == "kod" ||
															  x.ToLower() == "kod kreskowy" ||
															  x.ToLower() == "ean").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
											   x.ToLower() == "ilość" ||
											   x.ToLower() == "quantity").FirstOrDefault() != null)
						clas.Ilosc = ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
															x.ToLower() == "ilość" ||
															x.ToLower() == "quantity").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "jm" ||
											   x.ToLower() == "jednostka miary" ||
											   x.ToLower() == "miary").FirstOrDefault() != null)
						clas.JM = ListaKolumn.Where(x => x.ToLower() == "jednostka miary" ||
														 x.ToLower() == "miary" ||
														 x.ToLower() == "jm").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault() != null)
						clas.CenaNetto = ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault() != null)
						clas.CenaBrutto = ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "rabat" ||
											   x.ToLower() == "rabat procentowy" ||
											   x.ToLower() == "rabatprocentowy").FirstOrDefault() != null)
						clas.RabatProcentowy = ListaKolumn.Where(x => x.ToLower() == "rabat" ||
																	  x.ToLower() == "rabatprocentowy" ||
																	  x.ToLower() == "rabat procentowy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "stawka vat" ||
											   x.ToLower() == "vat" ||
											   x.ToLower() == "stawkavat").FirstOrDefault() != null)
						clas.StawkaVAT = ListaKolumn.Where(x => x.ToLower() == "vat" ||
																x.ToLower() == "stawkavat" ||
																x.ToLower() == "stawka vat").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kod dostawy" ||
											   x.ToLower() == "koddostawy" ||
											   x.ToLower() == "kodostawy").FirstOrDefault() != null)
						clas.KodDostawy = ListaKolumn.Where(x => x.ToLower() == "kod dostawy" ||
																 x.ToLower() == "koddostawy" ||
																 x.ToLower() == "kodostawy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "termin ważnosci" ||
											   x.ToLower() == "termin waznosci" ||
											   x.ToLower() == "terminwaznosci").FirstOrDefault() != null)
						clas.TerminWaznosci = ListaKolumn.Where(x => x.ToLower() == "termin ważnosci" ||
																	 x.ToLower() == "termin waznosci" ||
																	 x.ToLower() == "terminwaznosci").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "opis dostawy").FirstOrDefault() != null)
						clas.OpisDostawy = ListaKolumn.Where(x => x.ToLower() == "opis dostawy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kategoria").FirstOrDefault() != null)
						clas.Kategoria = ListaKolumn.Where(x => x.ToLower() == "kategoria").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
											   x.ToLower() == "tytul").FirstOrDefault() != null)
						clas.Tytul = ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
															x.ToLower() == "tytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
											   x.ToLower() == "podtytul").FirstOrDefault() != null)
						clas.Podtytul = ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
															   x.ToLower() == "podtytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault() != null)
						clas.Uwagi = ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odebrał" ||
											   x.ToLower() == "odebral").FirstOrDefault() != null)
						clas.Odebral = ListaKolumn.Where(x => x.ToLower() == "odebrał" ||
															  x.ToLower() == "odebral").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "płatne teraz" ||
											   x.ToLower() == "platne teraz").FirstOrDefault() != null)
						clas.PlatneTeraz = ListaKolumn.Where(x => x.ToLower() == "płatne teraz" ||
																  x.ToLower() == "platne teraz").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "płatne teraz kwota" ||
											   x.ToLower() == "platne teraz kwota").FirstOrDefault() != null)
						clas.PlatneTerazKwota = ListaKolumn.Where(x => x.ToLower() == "płatne teraz kwota" ||
																	   x.ToLower() == "platne teraz kwota").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odroczone").FirstOrDefault() != null)
						clas.Odroczone = ListaKolumn.Where(x => x.ToLower() == "odroczone").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odroczone kwota").FirstOrDefault() != null)
						clas.OdroczoneKwota = ListaKolumn.Where(x => x.ToLower() == "odroczone kwota").FirstOrDefault();
					// Replaces PropertyObject with the finished PropertyZakupy and raises
					// PropertyChanged.
					PropertyObject = clas;
				}
				else
					if (TYP == TypDokumentu.PZ ||
						TYP == TypDokumentu.PZv ||
						TYP == TypDokumentu.PW)
				{
					// PZ, PZv and PW produce a PropertyPrzyjecia. It searches both Dostawca and
					// Odbiorca, plus Oryginal and DataOrginalu as in the previous branch, and uses
					// DataPrzyjecia where other groups have an issue or delivery date.
					PropertyPrzyjecia clas = new PropertyPrzyjecia();
					if (ListaKolumn.Where(x => x.ToLower() == "numer").FirstOrDefault() != null)
						clas.Numer = ListaKolumn.Where(x => x.ToLower() == "numer").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "oryginal" ||
											   x.ToLower() == "oryginał" ||
											   x.ToLower() == "orginal" ||
											   x.ToLower() == "orginał").FirstOrDefault() != null)
						clas.Oryginal = ListaKolumn.Where(x => x.ToLower() == "oryginal" ||
															   x.ToLower() == "oryginał" ||
															   x.ToLower() == "orginal" ||
															   x.ToLower() == "orginał").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "sprzedawca").FirstOrDefault() != null)
						clas.Sprzedawca = ListaKolumn.Where(x => x.ToLower() == "sprzedawca").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "dostawca").FirstOrDefault() != null)
						clas.Dostawca = ListaKolumn.Where(x => x.ToLower() == "dostawca").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odbiorca" ||
											   x.ToLower() == "odbiorca" ||
											   x.ToLower() == "odbiorca").FirstOrDefault() != null)
						clas.Odbiorca = ListaKolumn.Where(x => x.ToLower() == "odbiorca" ||
															   x.ToLower() == "odbiorca" ||
															   x.ToLower() == "odbiorca").FirstOrDefault();
					// Only the spelling without the Polish diacritic is accepted here, so a header
					// written "Data przyjęcia" leaves DataPrzyjecia at its default.
					if (ListaKolumn.Where(x => x.ToLower() == "data przyjecia").FirstOrDefault() != null)
						clas.DataPrzyjecia = ListaKolumn.Where(x => x.ToLower() == "data przyjecia").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "data oryginalu" ||
											   x.ToLower() == "data oryginału" ||
											   x.ToLower() == "data orginalu" ||
											   x.ToLower() == "data orginału").FirstOrDefault() != null)
						clas.DataOrginalu = ListaKolumn.Where(x => x.ToLower() == "data oryginalu" ||
																   x.ToLower() == "data oryginału" ||
																   x.ToLower() == "data orginalu" ||
																   x.ToLower() == "data orginału").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "magazyn" ||
											   x.ToLower() == "magazyn" ||
											   x.ToLower() == "magazyn").FirstOrDefault() != null)
						clas.Magazyn = ListaKolumn.Where(x => x.ToLower() == "magazyn" ||
															  x.ToLower() == "magazyn" ||
															  x.ToLower() == "magazyn").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
											   x.ToLower() == "ilość" ||
											   x.ToLower() == "quantity").FirstOrDefault() != null)
						clas.Ilosc = ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
															x.ToLower() == "ilość" ||
															x.ToLower() == "quantity").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault() != null)
						clas.CenaNetto = ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault() != null)
						clas.CenaBrutto = ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kod" ||
											   x.ToLower() == "kod kreskowy" ||
											   x.ToLower() == "ean").FirstOrDefault() != null)
						clas.KodKreskowy = ListaKolumn.Where(x => x.ToLower() == "kod" ||
															  x.ToLower() == "kod kreskowy" ||
															  x.ToLower() == "ean").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
											   x.ToLower() == "tytul").FirstOrDefault() != null)
						clas.Tytul = ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
															x.ToLower() == "tytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
											   x.ToLower() == "podtytul").FirstOrDefault() != null)
						clas.Podtytul = ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
															   x.ToLower() == "podtytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault() != null)
						clas.Uwagi = ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "liczony od" ||
											   x.ToLower() == "liczony od").FirstOrDefault() != null)
						clas.LiczonyOD = ListaKolumn.Where(x => x.ToLower() == "liczony od" ||
																x.ToLower() == "liczony od").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "waluta" ||
											   x.ToLower() == "waluta").FirstOrDefault() != null)
						clas.Waluta = ListaKolumn.Where(x => x.ToLower() == "waluta" ||
															 x.ToLower() == "waluta").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kurs").FirstOrDefault() != null)
						clas.Kurs = ListaKolumn.Where(x => x.ToLower() == "kurs").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena").FirstOrDefault() != null)
						clas.Cena = ListaKolumn.Where(x => x.ToLower() == "cena").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "status dokumentu").FirstOrDefault() != null)
						clas.StatusDokumentu = ListaKolumn.Where(x => x.ToLower() == "status dokumentu").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "transakcja" ||
											   x.ToLower() == "transakcja" ||
											   x.ToLower() == "transakcja").FirstOrDefault() != null)
						clas.Transakcja = ListaKolumn.Where(x => x.ToLower() == "transakcja" ||
																 x.ToLower() == "transakcja" ||
																 x.ToLower() == "transakcja").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault() != null)
						clas.Symbol = ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "symbol u dostawcy").FirstOrDefault() != null)
						clas.SymbolUDostawcy = ListaKolumn.Where(x => x.ToLower() == "symbol u dostawcy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "nazwa" ||
											   x.ToLower() == "nazwa" ||
											   x.ToLower() == "nazwa").FirstOrDefault() != null)
						clas.Nazwa = ListaKolumn.Where(x => x.ToLower() == "nazwa" ||
															x.ToLower() == "nazwa" ||
															x.ToLower() == "nazwa").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "opis pozycji" || x.ToLower() == "opispozycji").FirstOrDefault() != null)
						clas.OpisPozycji = ListaKolumn.Where(x => x.ToLower() == "opis pozycji" || x.ToLower() == "opispozycji").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kod" ||
											   x.ToLower() == "kod kreskowy" ||
											   x.ToLower() == "ean").FirstOrDefault() != null)
						clas.KodKreskowy = ListaKolumn.Where(x => x.ToLower() == "kod" ||
															  x.ToLower() == "kod kreskowy" ||
															  x.ToLower() == "ean").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
											   x.ToLower() == "ilość" ||
											   x.ToLower() == "quantity").FirstOrDefault() != null)
						clas.Ilosc = ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
															x.ToLower() == "ilość" ||
															x.ToLower() == "quantity").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "jm" ||
											   x.ToLower() == "jednostka miary" ||
											   x.ToLower() == "miary").FirstOrDefault() != null)
						clas.JM = ListaKolumn.Where(x => x.ToLower() == "jednostka miary" ||
														 x.ToLower() == "miary" ||
														 x.ToLower() == "jm").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault() != null)
						clas.CenaNetto = ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault() != null)
						clas.CenaBrutto = ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "rabat" ||
											   x.ToLower() == "rabat procentowy" ||
											   x.ToLower() == "rabatprocentowy").FirstOrDefault() != null)
						clas.RabatProcentowy = ListaKolumn.Where(x => x.ToLower() == "rabat" ||
																	  x.ToLower() == "rabatprocentowy" ||
																	  x.ToLower() == "rabat procentowy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "stawka vat" ||
											   x.ToLower() == "vat" ||
											   x.ToLower() == "stawkavat").FirstOrDefault() != null)
						clas.StawkaVAT = ListaKolumn.Where(x => x.ToLower() == "vat" ||
																x.ToLower() == "stawkavat" ||
																x.ToLower() == "stawka vat").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kod dostawy" ||
											   x.ToLower() == "koddostawy" ||
											   x.ToLower() == "kodostawy").FirstOrDefault() != null)
						clas.KodDostawy = ListaKolumn.Where(x => x.ToLower() == "kod dostawy" ||
																 x.ToLower() == "koddostawy" ||
																 x.ToLower() == "kodostawy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "termin ważnosci" ||
											   x.ToLower() == "termin waznosci" ||
											   x.ToLower() == "terminwaznosci").FirstOrDefault() != null)
						clas.TerminWaznosci = ListaKolumn.Where(x => x.ToLower() == "termin ważnosci" ||
																	 x.ToLower() == "termin waznosci" ||
																	 x.ToLower() == "terminwaznosci").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "opis dostawy").FirstOrDefault() != null)
						clas.OpisDostawy = ListaKolumn.Where(x => x.ToLower() == "opis dostawy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kategoria").FirstOrDefault() != null)
						clas.Kategoria = ListaKolumn.Where(x => x.ToLower() == "kategoria").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
											   x.ToLower() == "tytul").FirstOrDefault() != null)
						clas.Tytul = ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
															x.ToLower() == "tytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
											   x.ToLower() == "podtytul").FirstOrDefault() != null)
						clas.Podtytul = ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
															   x.ToLower() == "podtytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault() != null)
						clas.Uwagi = ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odebrał" ||
											   x.ToLower() == "odebral").FirstOrDefault() != null)
						clas.Odebral = ListaKolumn.Where(x => x.ToLower() == "odebrał" ||
															  x.ToLower() == "odebral").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "płatne teraz" ||
											   x.ToLower() == "platne teraz").FirstOrDefault() != null)
						clas.PlatneTeraz = ListaKolumn.Where(x => x.ToLower() == "płatne teraz" ||
																  x.ToLower() == "platne teraz").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "płatne teraz kwota" ||
											   x.ToLower() == "platne teraz kwota").FirstOrDefault() != null)
						clas.PlatneTerazKwota = ListaKolumn.Where(x => x.ToLower() == "płatne teraz kwota" ||
																	   x.ToLower() == "platne teraz kwota").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odroczone").FirstOrDefault() != null)
						clas.Odroczone = ListaKolumn.Where(x => x.ToLower() == "odroczone").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odroczone kwota").FirstOrDefault() != null)
						clas.OdroczoneKwota = ListaKolumn.Where(x => x.ToLower() == "odroczone kwota").FirstOrDefault();
					// Replaces PropertyObject with the finished PropertyPrzyjecia.
					PropertyObject = clas;
				}
				else
					if (TYP == TypDokumentu.WZ ||
						TYP == TypDokumentu.WZv ||
						TYP == TypDokumentu.RW)
				{
					// WZ, WZv and RW produce a PropertyWydania. Besides the fields of the first
					// group it searches TerminFakturowania. TerminWaznosci and OpisDostawy are not
					// searched in this branch, so they always keep the class defaults after
					// auto-mapping.
					PropertyWydania clas = new PropertyWydania();
					if (ListaKolumn.Where(x => x.ToLower() == "numer").FirstOrDefault() != null)
						clas.Numer = ListaKolumn.Where(x => x.ToLower() == "numer").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "nabywca").FirstOrDefault() != null)
						clas.Nabywca = ListaKolumn.Where(x => x.ToLower() == "nabywca").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odbiorca" ||
											   x.ToLower() == "odbiorca" ||
											   x.ToLower() == "odbiorca").FirstOrDefault() != null)
						clas.Odbiorca = ListaKolumn.Where(x => x.ToLower() == "odbiorca" ||
															   x.ToLower() == "odbiorca" ||
															   x.ToLower() == "odbiorca").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "data wystawienia").FirstOrDefault() != null)
						clas.DataWystawienia = ListaKolumn.Where(x => x.ToLower() == "data wystawienia").FirstOrDefault();
					// Only "termin fakturowania" in any letter case matches, with one space
					// between the words.
					if (ListaKolumn.Where(x => x.ToLower() == "termin fakturowania" ||
											   x.ToLower() == "termin fakturowania").FirstOrDefault() != null)
						clas.TerminFakturowania = ListaKolumn.Where(x => x.ToLower() == "termin fakturowania" ||
																		 x.ToLower() == "termin fakturowania").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "magazyn" ||
											   x.ToLower() == "magazyn" ||
											   x.ToLower() == "magazyn").FirstOrDefault() != null)
						clas.Magazyn = ListaKolumn.Where(x => x.ToLower() == "magazyn" ||
															  x.ToLower() == "magazyn" ||
															  x.ToLower() == "magazyn").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
											   x.ToLower() == "ilość" ||
											   x.ToLower() == "quantity").FirstOrDefault() != null)
						clas.Ilosc = ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
															x.ToLower() == "ilość" ||
															x.ToLower() == "quantity").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault() != null)
						clas.CenaNetto = ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault() != null)
						clas.CenaBrutto = ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kod" ||
											   x.ToLower() == "kod kreskowy" ||
											   x.ToLower() == "ean").FirstOrDefault() != null)
						clas.KodKreskowy = ListaKolumn.Where(x => x.ToLower() == "kod" ||
															  x.ToLower() == "kod kreskowy" ||
															  x.ToLower() == "ean").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
											   x.ToLower() == "tytul").FirstOrDefault() != null)
						clas.Tytul = ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
															x.ToLower() == "tytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
											   x.ToLower() == "podtytul").FirstOrDefault() != null)
						clas.Podtytul = ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
															   x.ToLower() == "podtytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault() != null)
						clas.Uwagi = ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "liczony od" ||
											   x.ToLower() == "liczony od").FirstOrDefault() != null)
						clas.LiczonyOD = ListaKolumn.Where(x => x.ToLower() == "liczony od" ||
																x.ToLower() == "liczony od").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "waluta" ||
											   x.ToLower() == "waluta").FirstOrDefault() != null)
						clas.Waluta = ListaKolumn.Where(x => x.ToLower() == "waluta" ||
															 x.ToLower() == "waluta").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kurs").FirstOrDefault() != null)
						clas.Kurs = ListaKolumn.Where(x => x.ToLower() == "kurs").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena").FirstOrDefault() != null)
						clas.Cena = ListaKolumn.Where(x => x.ToLower() == "cena").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "status dokumentu").FirstOrDefault() != null)
						clas.StatusDokumentu = ListaKolumn.Where(x => x.ToLower() == "status dokumentu").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "transakcja" ||
											   x.ToLower() == "transakcja" ||
											   x.ToLower() == "transakcja").FirstOrDefault() != null)
						clas.Transakcja = ListaKolumn.Where(x => x.ToLower() == "transakcja" ||
																 x.ToLower() == "transakcja" ||
																 x.ToLower() == "transakcja").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault() != null)
						clas.Symbol = ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "symbol u dostawcy").FirstOrDefault() != null)
						clas.SymbolUDostawcy = ListaKolumn.Where(x => x.ToLower() == "symbol u dostawcy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "nazwa" ||
											   x.ToLower() == "nazwa" ||
											   x.ToLower() == "nazwa").FirstOrDefault() != null)
						clas.Nazwa = ListaKolumn.Where(x => x.ToLower() == "nazwa" ||
															x.ToLower() == "nazwa" ||
															x.ToLower() == "nazwa").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "opis pozycji" || x.ToLower() == "opispozycji").FirstOrDefault() != null)
						clas.OpisPozycji = ListaKolumn.Where(x => x.ToLower() == "opis pozycji" || x.ToLower() == "opispozycji").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kod" ||
											   x.ToLower() == "kod kreskowy" ||
											   x.ToLower() == "ean").FirstOrDefault() != null)
						clas.KodKreskowy = ListaKolumn.Where(x => x.ToLower() == "kod" ||
															  x.ToLower() == "kod kreskowy" ||
															  x.ToLower() == "ean").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
											   x.ToLower() == "ilość" ||
											   x.ToLower() == "quantity").FirstOrDefault() != null)
						clas.Ilosc = ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
															x.ToLower() == "ilość" ||
															x.ToLower() == "quantity").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "jm" ||
											   x.ToLower() == "jednostka miary" ||
											   x.ToLower() == "miary").FirstOrDefault() != null)
						clas.JM = ListaKolumn.Where(x => x.ToLower() == "jednostka miary" ||
														 x.ToLower() == "miary" ||
														 x.ToLower() == "jm").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault() != null)
						clas.CenaNetto = ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault() != null)
						clas.CenaBrutto = ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "rabat" ||
											   x.ToLower() == "rabat procentowy" ||
											   x.ToLower() == "rabatprocentowy").FirstOrDefault() != null)
						clas.RabatProcentowy = ListaKolumn.Where(x => x.ToLower() == "rabat" ||
																	  x.ToLower() == "rabatprocentowy" ||
																	  x.ToLower() == "rabat procentowy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "stawka vat" ||
											   x.ToLower() == "vat" ||
											   x.ToLower() == "stawkavat").FirstOrDefault() != null)
						clas.StawkaVAT = ListaKolumn.Where(x => x.ToLower() == "vat" ||
																x.ToLower() == "stawkavat" ||
																x.ToLower() == "stawka vat").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kod dostawy" ||
											   x.ToLower() == "koddostawy" ||
											   x.ToLower() == "kodostawy").FirstOrDefault() != null)
						clas.KodDostawy = ListaKolumn.Where(x => x.ToLower() == "kod dostawy" ||
																 x.ToLower() == "koddostawy" ||
																 x.ToLower() == "kodostawy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kategoria").FirstOrDefault() != null)
						clas.Kategoria = ListaKolumn.Where(x => x.ToLower() == "kategoria").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
											   x.ToLower() == "tytul").FirstOrDefault() != null)
						clas.Tytul = ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
															x.ToLower() == "tytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
											   x.ToLower() == "podtytul").FirstOrDefault() != null)
						clas.Podtytul = ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
															   x.ToLower() == "podtytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault() != null)
						clas.Uwagi = ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odebrał" ||
											   x.ToLower() == "odebral").FirstOrDefault() != null)
						clas.Odebral = ListaKolumn.Where(x => x.ToLower() == "odebrał" ||
															  x.ToLower() == "odebral").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "płatne teraz" ||
											   x.ToLower() == "platne teraz").FirstOrDefault() != null)
						clas.PlatneTeraz = ListaKolumn.Where(x => x.ToLower() == "płatne teraz" ||
																  x.ToLower() == "platne teraz").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "płatne teraz kwota" ||
											   x.ToLower() == "platne teraz kwota").FirstOrDefault() != null)
						clas.PlatneTerazKwota = ListaKolumn.Where(x => x.ToLower() == "płatne teraz kwota" ||
																	   x.ToLower() == "platne teraz kwota").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odroczone").FirstOrDefault() != null)
						clas.Odroczone = ListaKolumn.Where(x => x.ToLower() == "odroczone").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odroczone kwota").FirstOrDefault() != null)
						clas.OdroczoneKwota = ListaKolumn.Where(x => x.ToLower() == "odroczone kwota").FirstOrDefault();
					// Replaces PropertyObject with the finished PropertyWydania.
					PropertyObject = clas;
				}
				else
					if (TYP == TypDokumentu.ZK ||
						TYP == TypDokumentu.FP)
				{
					// ZK and FP produce a PropertyZamowienia. It adds Zamawiajacy and
					// TerminRealizacji to the buyer, recipient and date fields, and, like the
					// previous branch, does not search TerminWaznosci or OpisDostawy.
					PropertyZamowienia clas = new PropertyZamowienia();
					if (ListaKolumn.Where(x => x.ToLower() == "numer").FirstOrDefault() != null)
						clas.Numer = ListaKolumn.Where(x => x.ToLower() == "numer").FirstOrDefault();
					// The same four spellings as Oryginal are accepted, but in this class the
					// value goes to the member named Orginal.
					if (ListaKolumn.Where(x => x.ToLower() == "oryginal" ||
											   x.ToLower() == "oryginał" ||
											   x.ToLower() == "orginal" ||
											   x.ToLower() == "orginał").FirstOrDefault() != null)
						clas.Orginal = ListaKolumn.Where(x => x.ToLower() == "oryginal" ||
															   x.ToLower() == "oryginał" ||
															   x.ToLower() == "orginal" ||
															   x.ToLower() == "orginał").FirstOrDefault();
					// Accepts the name with and without the Polish "ą".
					if (ListaKolumn.Where(x => x.ToLower() == "zamawiający" ||
											   x.ToLower() == "zamawiajacy").FirstOrDefault() != null)
						clas.Zamawiajacy = ListaKolumn.Where(x => x.ToLower() == "zamawiający" ||
																   x.ToLower() == "zamawiajacy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "nabywca").FirstOrDefault() != null)
						clas.Nabywca = ListaKolumn.Where(x => x.ToLower() == "nabywca").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odbiorca" ||
											   x.ToLower() == "odbiorca" ||
											   x.ToLower() == "odbiorca").FirstOrDefault() != null)
						clas.Odbiorca = ListaKolumn.Where(x => x.ToLower() == "odbiorca" ||
															   x.ToLower() == "odbiorca" ||
															   x.ToLower() == "odbiorca").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "data wystawienia").FirstOrDefault() != null)
						clas.DataWystawienia = ListaKolumn.Where(x => x.ToLower() == "data wystawienia").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "data oryginalu" ||
											   x.ToLower() == "data oryginału" ||
											   x.ToLower() == "data orginalu" ||
											   x.ToLower() == "data orginału").FirstOrDefault() != null)
						clas.DataOrginalu = ListaKolumn.Where(x => x.ToLower() == "data oryginalu" ||
																   x.ToLower() == "data oryginału" ||
																   x.ToLower() == "data orginalu" ||
																   x.ToLower() == "data orginału").FirstOrDefault();
					// TerminRealizacji requires the exact two-word header. The ZD branch uses the
					// same rule.
					if (ListaKolumn.Where(x => x.ToLower() == "termin realizacji").FirstOrDefault() != null)
						clas.TerminRealizacji = ListaKolumn.Where(x => x.ToLower() == "termin realizacji").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "magazyn" ||
											   x.ToLower() == "magazyn" ||
											   x.ToLower() == "magazyn").FirstOrDefault() != null)
						clas.Magazyn = ListaKolumn.Where(x => x.ToLower() == "magazyn" ||
															  x.ToLower() == "magazyn" ||
															  x.ToLower() == "magazyn").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "liczony od" ||
											   x.ToLower() == "liczony od").FirstOrDefault() != null)
						clas.LiczonyOD = ListaKolumn.Where(x => x.ToLower() == "liczony od" ||
																x.ToLower() == "liczony od").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "waluta" ||
											   x.ToLower() == "waluta").FirstOrDefault() != null)
						clas.Waluta = ListaKolumn.Where(x => x.ToLower() == "waluta" ||
															 x.ToLower() == "waluta").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kurs").FirstOrDefault() != null)
						clas.Kurs = ListaKolumn.Where(x => x.ToLower() == "kurs").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena").FirstOrDefault() != null)
						clas.Cena = ListaKolumn.Where(x => x.ToLower() == "cena").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "status dokumentu").FirstOrDefault() != null)
						clas.StatusDokumentu = ListaKolumn.Where(x => x.ToLower() == "status dokumentu").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "transakcja" ||
											   x.ToLower() == "transakcja" ||
											   x.ToLower() == "transakcja").FirstOrDefault() != null)
						clas.Transakcja = ListaKolumn.Where(x => x.ToLower() == "transakcja" ||
																 x.ToLower() == "transakcja" ||
																 x.ToLower() == "transakcja").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault() != null)
						clas.Symbol = ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "symbol u dostawcy").FirstOrDefault() != null)
						clas.SymbolUDostawcy = ListaKolumn.Where(x => x.ToLower() == "symbol u dostawcy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "nazwa" ||
											   x.ToLower() == "nazwa" ||
											   x.ToLower() == "nazwa").FirstOrDefault() != null)
						clas.Nazwa = ListaKolumn.Where(x => x.ToLower() == "nazwa" ||
															x.ToLower() == "nazwa" ||
															x.ToLower() == "nazwa").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "opis pozycji" || x.ToLower() == "opispozycji").FirstOrDefault() != null)
						clas.OpisPozycji = ListaKolumn.Where(x => x.ToLower() == "opis pozycji" || x.ToLower() == "opispozycji").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kod" ||
											   x.ToLower() == "kod kreskowy" ||
											   x.ToLower() == "ean").FirstOrDefault() != null)
						clas.KodKreskowy = ListaKolumn.Where(x => x.ToLower() == "kod" ||
															  x.ToLower() == "kod kreskowy" ||
															  x.ToLower() == "ean").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
											   x.ToLower() == "ilość" ||
											   x.ToLower() == "quantity").FirstOrDefault() != null)
						clas.Ilosc = ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
															x.ToLower() == "ilość" ||
															x.ToLower() == "quantity").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "jm" ||
											   x.ToLower() == "jednostka miary" ||
											   x.ToLower() == "miary").FirstOrDefault() != null)
						clas.JM = ListaKolumn.Where(x => x.ToLower() == "jednostka miary" ||
														 x.ToLower() == "miary" ||
														 x.ToLower() == "jm").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault() != null)
						clas.CenaNetto = ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault() != null)
						clas.CenaBrutto = ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "rabat" ||
											   x.ToLower() == "rabat procentowy" ||
											   x.ToLower() == "rabatprocentowy").FirstOrDefault() != null)
						clas.RabatProcentowy = ListaKolumn.Where(x => x.ToLower() == "rabat" ||
																	  x.ToLower() == "rabatprocentowy" ||
																	  x.ToLower() == "rabat procentowy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "stawka vat" ||
											   x.ToLower() == "vat" ||
											   x.ToLower() == "stawkavat").FirstOrDefault() != null)
						clas.StawkaVAT = ListaKolumn.Where(x => x.ToLower() == "vat" ||
																x.ToLower() == "stawkavat" ||
																x.ToLower() == "stawka vat").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kod dostawy" ||
											   x.ToLower() == "koddostawy" ||
											   x.ToLower() == "kodostawy").FirstOrDefault() != null)
						clas.KodDostawy = ListaKolumn.Where(x => x.ToLower() == "kod dostawy" ||
																 x.ToLower() == "koddostawy" ||
																 x.ToLower() == "kodostawy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kategoria").FirstOrDefault() != null)
						clas.Kategoria = ListaKolumn.Where(x => x.ToLower() == "kategoria").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
											   x.ToLower() == "tytul").FirstOrDefault() != null)
						clas.Tytul = ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
															x.ToLower() == "tytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
											   x.ToLower() == "podtytul").FirstOrDefault() != null)
						clas.Podtytul = ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
															   x.ToLower() == "podtytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault() != null)
						clas.Uwagi = ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odebrał" ||
											   x.ToLower() == "odebral").FirstOrDefault() != null)
						clas.Odebral = ListaKolumn.Where(x => x.ToLower() == "odebrał" ||
															  x.ToLower() == "odebral").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "płatne teraz" ||
											   x.ToLower() == "platne teraz").FirstOrDefault() != null)
						clas.PlatneTeraz = ListaKolumn.Where(x => x.ToLower() == "płatne teraz" ||
																  x.ToLower() == "platne teraz").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "płatne teraz kwota" ||
											   x.ToLower() == "platne teraz kwota").FirstOrDefault() != null)
						clas.PlatneTerazKwota = ListaKolumn.Where(x => x.ToLower() == "płatne teraz kwota" ||
																	   x.ToLower() == "platne teraz kwota").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odroczone").FirstOrDefault() != null)
						clas.Odroczone = ListaKolumn.Where(x => x.ToLower() == "odroczone").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odroczone kwota").FirstOrDefault() != null)
						clas.OdroczoneKwota = ListaKolumn.Where(x => x.ToLower() == "odroczone kwota").FirstOrDefault();
					// Replaces PropertyObject with the finished PropertyZamowienia.
					PropertyObject = clas;
				}
				else
				if (TYP == TypDokumentu.ZD)
				{
					// ZD produces a PropertyZlecenia. Compared with the other groups it adds
					// Potwierdzenie, DataPotwierdzenia and TerminRealizacji, and searches Dostawca
					// and Odbiorca but not Nabywca.
					PropertyZlecenia clas = new PropertyZlecenia();
					if (ListaKolumn.Where(x => x.ToLower() == "numer").FirstOrDefault() != null)
						clas.Numer = ListaKolumn.Where(x => x.ToLower() == "numer").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "potwierdzenie" ||
											   x.ToLower() == "potwierdzenie" ||
											   x.ToLower() == "potwierdzenie").FirstOrDefault() != null)
						clas.Potwierdzenie = ListaKolumn.Where(x => x.ToLower() == "potwierdzenie" ||
																	 x.ToLower() == "potwierdzenie" ||
																	 x.ToLower() == "potwierdzenie").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "dostawca").FirstOrDefault() != null)
						clas.Dostawca = ListaKolumn.Where(x => x.ToLower() == "dostawca").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odbiorca" ||
											   x.ToLower() == "odbiorca" ||
											   x.ToLower() == "odbiorca").FirstOrDefault() != null)
						clas.Odbiorca = ListaKolumn.Where(x => x.ToLower() == "odbiorca" ||
															   x.ToLower() == "odbiorca" ||
															   x.ToLower() == "odbiorca").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "data wystawienia").FirstOrDefault() != null)
						clas.DataWystawienia = ListaKolumn.Where(x => x.ToLower() == "data wystawienia").FirstOrDefault();
					// DataPotwierdzenia is matched on its own exact header. A column named only
					// "Potwierdzenie" fills Potwierdzenie and not this field.
					if (ListaKolumn.Where(x => x.ToLower() == "data potwierdzenia").FirstOrDefault() != null)
						clas.DataPotwierdzenia = ListaKolumn.Where(x => x.ToLower() == "data potwierdzenia").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "termin realizacji").FirstOrDefault() != null)
						clas.TerminRealizacji = ListaKolumn.Where(x => x.ToLower() == "termin realizacji").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "magazyn" ||
											   x.ToLower() == "magazyn" ||
											   x.ToLower() == "magazyn").FirstOrDefault() != null)
						clas.Magazyn = ListaKolumn.Where(x => x.ToLower() == "magazyn" ||
															  x.ToLower() == "magazyn" ||
															  x.ToLower() == "magazyn").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "liczony od" ||
											   x.ToLower() == "liczony od").FirstOrDefault() != null)
						clas.LiczonyOD = ListaKolumn.Where(x => x.ToLower() == "liczony od" ||
																x.ToLower() == "liczony od").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "waluta" ||
											   x.ToLower() == "waluta").FirstOrDefault() != null)
						clas.Waluta = ListaKolumn.Where(x => x.ToLower() == "waluta" ||
															 x.ToLower() == "waluta").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kurs").FirstOrDefault() != null)
						clas.Kurs = ListaKolumn.Where(x => x.ToLower() == "kurs").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena").FirstOrDefault() != null)
						clas.Cena = ListaKolumn.Where(x => x.ToLower() == "cena").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "status dokumentu").FirstOrDefault() != null)
						clas.StatusDokumentu = ListaKolumn.Where(x => x.ToLower() == "status dokumentu").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "transakcja" ||
											   x.ToLower() == "transakcja" ||
											   x.ToLower() == "transakcja").FirstOrDefault() != null)
						clas.Transakcja = ListaKolumn.Where(x => x.ToLower() == "transakcja" ||
																 x.ToLower() == "transakcja" ||
																 x.ToLower() == "transakcja").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault() != null)
						clas.Symbol = ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "symbol u dostawcy").FirstOrDefault() != null)
						clas.SymbolUDostawcy = ListaKolumn.Where(x => x.ToLower() == "symbol u dostawcy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "nazwa" ||
											   x.ToLower() == "nazwa" ||
											   x.ToLower() == "nazwa").FirstOrDefault() != null)
						clas.Nazwa = ListaKolumn.Where(x => x.ToLower() == "nazwa" ||
															x.ToLower() == "nazwa" ||
															x.ToLower() == "nazwa").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "opis pozycji" || x.ToLower() == "opispozycji").FirstOrDefault() != null)
						clas.OpisPozycji = ListaKolumn.Where(x => x.ToLower() == "opis pozycji" || x.ToLower() == "opispozycji").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kod" ||
											   x.ToLower() == "kod kreskowy" ||
											   x.ToLower() == "ean").FirstOrDefault() != null)
						clas.KodKreskowy = ListaKolumn.Where(x => x.ToLower() == "kod" ||
															  x.ToLower() == "kod kreskowy" ||
															  x.ToLower() == "ean").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
											   x.ToLower() == "ilość" ||
											   x.ToLower() == "quantity").FirstOrDefault() != null)
						clas.Ilosc = ListaKolumn.Where(x => x.ToLower() == "ilosc" ||
															x.ToLower() == "ilość" ||
															x.ToLower() == "quantity").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "jm" ||
											   x.ToLower() == "jednostka miary" ||
											   x.ToLower() == "miary").FirstOrDefault() != null)
						clas.JM = ListaKolumn.Where(x => x.ToLower() == "jednostka miary" ||
														 x.ToLower() == "miary" ||
														 x.ToLower() == "jm").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault() != null)
						clas.CenaNetto = ListaKolumn.Where(x => x.ToLower() == "cena netto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault() != null)
						clas.CenaBrutto = ListaKolumn.Where(x => x.ToLower() == "cena brutto").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "rabat" ||
											   x.ToLower() == "rabat procentowy" ||
											   x.ToLower() == "rabatprocentowy").FirstOrDefault() != null)
						clas.RabatProcentowy = ListaKolumn.Where(x => x.ToLower() == "rabat" ||
																	  x.ToLower() == "rabatprocentowy" ||
																	  x.ToLower() == "rabat procentowy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "stawka vat" ||
											   x.ToLower() == "vat" ||
											   x.ToLower() == "stawkavat").FirstOrDefault() != null)
						clas.StawkaVAT = ListaKolumn.Where(x => x.ToLower() == "vat" ||
																x.ToLower() == "stawkavat" ||
																x.ToLower() == "stawka vat").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kod dostawy" ||
											   x.ToLower() == "koddostawy" ||
											   x.ToLower() == "kodostawy").FirstOrDefault() != null)
						clas.KodDostawy = ListaKolumn.Where(x => x.ToLower() == "kod dostawy" ||
																 x.ToLower() == "koddostawy" ||
																 x.ToLower() == "kodostawy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "termin ważnosci" ||
											   x.ToLower() == "termin waznosci" ||
											   x.ToLower() == "terminwaznosci").FirstOrDefault() != null)
						clas.TerminWaznosci = ListaKolumn.Where(x => x.ToLower() == "termin ważnosci" ||
																	 x.ToLower() == "termin waznosci" ||
																	 x.ToLower() == "terminwaznosci").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "opis dostawy").FirstOrDefault() != null)
						clas.OpisDostawy = ListaKolumn.Where(x => x.ToLower() == "opis dostawy").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "kategoria").FirstOrDefault() != null)
						clas.Kategoria = ListaKolumn.Where(x => x.ToLower() == "kategoria").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
											   x.ToLower() == "tytul").FirstOrDefault() != null)
						clas.Tytul = ListaKolumn.Where(x => x.ToLower() == "tytuł" ||
															x.ToLower() == "tytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
											   x.ToLower() == "podtytul").FirstOrDefault() != null)
						clas.Podtytul = ListaKolumn.Where(x => x.ToLower() == "podtytuł" ||
															   x.ToLower() == "podtytul").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault() != null)
						clas.Uwagi = ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odebrał" ||
											   x.ToLower() == "odebral").FirstOrDefault() != null)
						clas.Odebral = ListaKolumn.Where(x => x.ToLower() == "odebrał" ||
															  x.ToLower() == "odebral").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "płatne teraz" ||
											   x.ToLower() == "platne teraz").FirstOrDefault() != null)
						clas.PlatneTeraz = ListaKolumn.Where(x => x.ToLower() == "płatne teraz" ||
																  x.ToLower() == "platne teraz").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "płatne teraz kwota" ||
											   x.ToLower() == "platne teraz kwota").FirstOrDefault() != null)
						clas.PlatneTerazKwota = ListaKolumn.Where(x => x.ToLower() == "płatne teraz kwota" ||
																	   x.ToLower() == "platne teraz kwota").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odroczone").FirstOrDefault() != null)
						clas.Odroczone = ListaKolumn.Where(x => x.ToLower() == "odroczone").FirstOrDefault();
					if (ListaKolumn.Where(x => x.ToLower() == "odroczone kwota").FirstOrDefault() != null)
						clas.OdroczoneKwota = ListaKolumn.Where(x => x.ToLower() == "odroczone kwota").FirstOrDefault();
					// Last assignment of the method. Any type not in the six groups falls past
					// every branch, so PropertyObject keeps its current value and no notification
					// is raised.
					PropertyObject = clas;
				}
			}
			catch (Exception ex)
			{ }
		}
		/// <summary>
		/// Raised by OnPropertyChanged for PropertyObject and ListaKolumnExcel, on the thread that
		/// performs the assignment.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName would fill propertyName with the calling member's name, but every
        /// caller shown passes nameof explicitly. Derived classes can override this to add
        /// behaviour around each notification.
        /// </summary>
        virtual protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // With no subscribers the null-conditional operator skips the call. A new
            // PropertyChangedEventArgs is created for each notification.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
