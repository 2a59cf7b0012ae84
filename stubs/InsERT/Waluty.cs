// Stand-in for the nexo Sfera API (namespace InsERT.Moria.Waluty), which can't be had here: the
// currencies, in memory, found by symbol.
using InsERT.Moria.ModelDanych;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.Waluty
{
    public interface IWaluty : ISerwisDanych<Waluta>
    {
        ObiektDanych<Waluta> Znajdz(string symbol);
    }

    internal class ListaWalut : SerwisDanych<Waluta>, IWaluty
    {
        public ListaWalut() : base(x => x.Symbol)
        {
        }
    }
}
