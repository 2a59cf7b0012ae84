// Stand-in for the nexo Sfera API (namespace InsERT.Moria.Slowniki), which can't be had here: the
// units of measure and VAT rates (found by symbol) and the trade transactions (found by the
// record), in memory.
using InsERT.Moria.ModelDanych;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.Slowniki
{
    public interface IJednostkiMiar : ISerwisDanych<JednostkaMiary>
    {
        ObiektDanych<JednostkaMiary> Znajdz(string symbol);
    }

    public interface IStawkiVat : ISerwisDanych<StawkaVat>
    {
        ObiektDanych<StawkaVat> Znajdz(string symbol);
    }

    public interface ITransakcjeHandlowe : ISerwisDanych<TransakcjaHandlowa>
    {
        ObiektDanych<TransakcjaHandlowa> Znajdz(TransakcjaHandlowa transakcja);
    }

    internal class JednostkiMiar : SerwisDanych<JednostkaMiary>, IJednostkiMiar
    {
        public JednostkiMiar() : base(x => x.Symbol)
        {
        }
    }

    internal class StawkiVat : SerwisDanych<StawkaVat>, IStawkiVat
    {
        public StawkiVat() : base(x => x.Symbol)
        {
        }
    }

    internal class TransakcjeHandlowe : SerwisDanych<TransakcjaHandlowa>, ITransakcjeHandlowe
    {
    }
}
