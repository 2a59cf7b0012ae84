// Stand-in for the nexo Sfera API (namespace InsERT.Moria.Sfera), which can't be had here: the
// handle to a running Sfera, in memory. It hands back one service per interface, the same one on
// every call, and keeps the deliveries that saved receipts bring in.
using System;
using System.Collections.Generic;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.DaneDomyslne;
using InsERT.Moria.Dokumenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Kasa;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Slowniki;
using InsERT.Moria.Waluty;

namespace InsERT.Moria.Sfera
{
    public class Uchwyt
    {
        private static readonly Dictionary<Type, Func<Uchwyt, object>> Serwisy = new Dictionary<Type, Func<Uchwyt, object>>
        {
            [typeof(IMagazyny)] = u => new Magazyny(),
            [typeof(IWaluty)] = u => new ListaWalut(),
            [typeof(IJednostkiMiar)] = u => new JednostkiMiar(),
            [typeof(IJednostkiMiarAsortymentu)] = u => new JednostkiMiarAsortymentu(),
            [typeof(IStawkiVat)] = u => new StawkiVat(),
            [typeof(ITransakcjeHandlowe)] = u => new TransakcjeHandlowe(),
            [typeof(IAsortymenty)] = u => new ListaAsortymentow(),
            [typeof(IPodmioty)] = u => new Podmioty(),
            [typeof(IFormyPlatnosci)] = u => new FormyPlatnosci(),
            [typeof(IStanowiskaKasowe)] = u => new StanowiskaKasowe(),
            [typeof(IStatusyDokumentow)] = u => new StatusyDokumentow(),
            [typeof(IKategorieDokumentow)] = u => new KategorieDokumentow(),
            [typeof(IKonfiguracje)] = u => new Konfiguracje(),
            [typeof(IDokumentySprzedazy)] = u => new DokumentySprzedazy(u),
            [typeof(IDokumentyZakupu)] = u => new DokumentyZakupu(u),
            [typeof(IZamowieniaOdKlientow)] = u => new ZamowieniaOdKlientow(u),
            [typeof(IZamowieniaDoDostawcow)] = u => new ZamowieniaDoDostawcow(u),
            [typeof(IWydaniaZewnetrzne)] = u => new WydaniaZewnetrzne(u),
            [typeof(IPrzyjeciaZewnetrzne)] = u => new PrzyjeciaZewnetrzne(u),
            [typeof(IPrzychodyWewnetrzne)] = u => new PrzychodyWewnetrzne(u),
            [typeof(IRozchodyWewnetrzne)] = u => new RozchodyWewnetrzne(u),
        };

        private readonly Dictionary<Type, object> obiekty = new Dictionary<Type, object>();

        /// <summary>Deliveries brought in by saved receipts, with the quantity still on them.</summary>
        internal List<Dostawa> Dostawy { get; } = new List<Dostawa>();

        public T PodajObiektTypu<T>() where T : class
        {
            if (!obiekty.TryGetValue(typeof(T), out object obiekt))
            {
                obiekt = Serwisy[typeof(T)](this);
                obiekty.Add(typeof(T), obiekt);
            }
            return (T)obiekt;
        }
    }
}
