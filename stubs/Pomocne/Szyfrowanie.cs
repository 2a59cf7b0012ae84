// Stand-in for the Pomocne helper library's sign-in decoding (Szyfrowanie.Deszyfrujv2), which can't
// be had here. It decodes nothing: the input is handed back as it is, so sUser holds "id|name".
namespace Pomocne
{
    public static class Szyfrowanie
    {
        public static string Deszyfrujv2(string tekst)
        {
            return tekst;
        }
    }
}
