// Two accounts sign in on a running prosody (tests/prosody, registered on first use) and one sends
// the other a message:  dotnet run --project examples/SendMessage [server] [port]
using System;
using System.Threading;
using agsXMPPMethods;

public static class Program
{
    public static int Main(string[] args)
    {
        string server = args.Length > 0 ? args[0] : "localhost";
        // int.Parse throws on a port argument that is not a number, before either account signs
        // in.
        int port = args.Length > 1 ? int.Parse(args[1]) : 5222;
        agsXMPPmethods alice = SignIn("alice@" + server, port);
        agsXMPPmethods bob = SignIn("bob@" + server, port);
        ManualResetEventSlim received = new ManualResetEventSlim();
        // The handler is attached before Alice sends so that the incoming message cannot arrive
        // unobserved; Set releases the wait below.
        bob._MessageReceiveCallBack = (sender, e) =>
        {
            Console.WriteLine(e.FromUserName + " says: " + e.ReturnString);
            received.Set();
        };
        alice.SendMessage("bob@" + server, "Hello, Bob!");
        // Waits at most 10 seconds, and the exit code is 0 only if Bob's handler ran in time,
        // otherwise 1.
        bool delivered = received.Wait(10000);
        alice.LoginOutXMPP();
        bob.LoginOutXMPP();
        return delivered ? 0 : 1;
    }

    private static agsXMPPmethods SignIn(string jid, int port)
    {
        agsXMPPmethods client = new agsXMPPmethods(true, port, "127.0.0.1", "example");
        ManualResetEventSlim done = new ManualResetEventSlim();
        XMPPmethodsCallBackArgs login = null;
        client._LoginCallBack = (sender, e) =>
        {
            login = e;
            done.Set();
        };
        client.LoginXMPP(jid, "example", UserStatusType.Online, true);
        // On a timeout the short-circuit skips login.Result, so a null login is never read; a late
        // answer still gives "no answer".
        if (!done.Wait(10000) || !login.Result)
            throw new InvalidOperationException(jid + " could not sign in: " + (login == null ? "no answer" : login.ErrorString));
        Console.WriteLine(jid + " signed in");
        return client;
    }
}
