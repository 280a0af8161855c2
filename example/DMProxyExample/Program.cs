/*
 * Runs one recovery request from the command line. It checks for exactly four arguments and
 * submits them through ProxyClient, with zero for the three numeric options and the current user's
 * name. It then prints the IDs and messages the client stored, polls once with CompleteReq and
 * prints the failure reason again.
 */
namespace DMProxyExample
{
    using System;
    using DMProxyClient;

    /// <summary>
    /// The calling add-in's part: submits one recovery request and polls it once.
    /// Usage: DMProxyExample.exe URL EXCHANGESERVER SOURCEPATH DESTINATIONPATH
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("Usage: DMProxyExample.exe URL EXCHANGESERVER SOURCEPATH DESTINATIONPATH");
                // Exit code 2 marks wrong usage; otherwise the submit result is the exit code.
                return 2;
            }

            IProxyClient client = new ProxyClient();
            int submitted = client.SubmitReqAndRecvJobID(args[0], args[1], args[2], args[3], 0, 0, 0, Environment.UserName);
            Console.WriteLine("SubmitReqAndRecvJobID: {0}", submitted);
            Console.WriteLine("JobID: {0}", client.JobID);
            Console.WriteLine("SessionID: {0}", client.SessionID);
            Console.WriteLine("MediaMsg: {0}", client.MediaMsg);
            Console.WriteLine("FailureReason: {0}", client.FailureReason);
            Console.WriteLine("CompleteReq: {0}", client.CompleteReq());
            Console.WriteLine("FailureReason: {0}", client.FailureReason);
            return submitted;
        }
    }
}
