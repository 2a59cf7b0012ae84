// Stand-in for the nexo Sfera API (namespace InsERT.Moria.ModelOrganizacyjny), which can't be had
// here: the warehouses, in memory, found by symbol.
using InsERT.Moria.ModelDanych;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.ModelOrganizacyjny
{
    public interface IMagazyny : ISerwisDanych<Magazyn>
    {
        ObiektDanych<Magazyn> Znajdz(string symbol);
    }

    internal class Magazyny : SerwisDanych<Magazyn>, IMagazyny
    {
        public Magazyny() : base(x => x.Symbol)
        {
        }
    }
}
