// Stand-in for the nexo Sfera API (namespace InsERT.Moria.Klienci), which can't be had here: the
// contractors (Podmiot), in memory; the NexoHelperClass stand-in searches them.
using InsERT.Moria.ModelDanych;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.Klienci
{
    public interface IPodmioty : ISerwisDanych<Podmiot>
    {
    }

    internal class Podmioty : SerwisDanych<Podmiot>, IPodmioty
    {
    }
}
