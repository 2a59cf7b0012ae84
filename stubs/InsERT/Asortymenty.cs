// Stand-in for the nexo Sfera API (namespace InsERT.Moria.Asortymenty), which can't be had here:
// the products and the products' units of measure, in memory.
using System.Linq;
using InsERT.Moria.ModelDanych;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.Asortymenty
{
    public interface IAsortymenty : ISerwisDanych<Asortyment>
    {
    }

    public interface IJednostkiMiarAsortymentu : ISerwisDanych<JednostkaMiaryAsortymentu>
    {
        /// <summary>The product unit tied to this general unit; null when there is none.</summary>
        JednostkaMiaryAsortymentu ZnajdzJednostkeMiary(JednostkaMiary jednostkaMiary);
    }

    internal class ListaAsortymentow : SerwisDanych<Asortyment>, IAsortymenty
    {
    }

    internal class JednostkiMiarAsortymentu : SerwisDanych<JednostkaMiaryAsortymentu>, IJednostkiMiarAsortymentu
    {
        public JednostkaMiaryAsortymentu ZnajdzJednostkeMiary(JednostkaMiary jednostkaMiary)
        {
            return Dane.FirstOrDefault(x => x.JednostkaMiary == jednostkaMiary);
        }
    }
}
