// Starts the stand-in for the DM proxy web service (see DMProxyStandIn.cs).
namespace DMProxyStandIn
{
    using System;
    using System.Threading;

    /// <summary>
    /// Usage: DMProxyStandIn.exe [prefix [user password]]; the default prefix is
    /// http://127.0.0.1:8080/. With a user, give it as NetworkCredential sends it: DOMAIN\user.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8080/";
            DMProxyStandIn standIn = args.Length > 2 ? new DMProxyStandIn(prefix, args[1], args[2]) : new DMProxyStandIn(prefix);
            standIn.Start();
            Console.WriteLine("DM proxy web service stand-in listening on {0}; Ctrl+C stops it.", prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
