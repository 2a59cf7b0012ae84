// Stand-in for the nexo Sfera API (namespace InsERT.Moria.Numeracja), which can't be had here: in
// memory, only what the NexoHelperClass stand-in calls to reserve a document's number.
namespace InsERT.Moria.Numeracja
{
    /// <summary>An object that gets a number of its type when it is saved.</summary>
    public interface IObiektNumerowany
    {
        /// <summary>Zapisz gives this number instead of the next free one.</summary>
        void RezerwujNumer(int numer);

        /// <summary>Empty when the reserved number is free (or none is reserved); otherwise why not.</summary>
        string OstrzezenieRezerwacji { get; }
    }
}
