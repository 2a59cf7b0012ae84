/*
 * Wywolaj sets the thread's culture to pl-PL and finds a non-public static or instance method by
 * name. When the invoked method throws, it rethrows the inner exception with its original stack,
 * so tests see the real exception, not TargetInvocationException. Nexo is the shortcut for
 * OperacjeNexo's static methods.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using i_ImpDokExlNexo.Models;

namespace i_ImpDokExlNexo.Tests
{
    /// <summary>Calls a private member under pl-PL, the culture the program was written for.</summary>
    static class Prywatne
    {
        public static object Wywolaj(Type typ, object obiekt, string nazwa, params object[] argumenty)
        {
            CultureInfo.CurrentCulture = new CultureInfo("pl-PL");
            MethodInfo metoda = typ.GetMethod(nazwa, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
            try
            {
                return metoda.Invoke(obiekt, argumenty);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                // Throw() never returns; this only keeps the catch block from falling through, as
                // C# requires.
                throw;
            }
        }

        public static object Nexo(string nazwa, params object[] argumenty)
        {
            return Wywolaj(typeof(OperacjeNexo), null, nazwa, argumenty);
        }
    }
}
