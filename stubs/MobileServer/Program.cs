// Sync server replacement for the program's SOAP proxy (src/QuateRio/Mobile/MobileWebService/
// MobileService.cs): a console program with an HttpListener on 127.0.0.1.
//   mono MobileServer.exe --port N --data DIR --modules DIR --forms DIR
// DIR of --data holds the SQLite file (created from seed.sql when missing) and the attachments;
// --modules holds Quaterio.Mobile.<Page>.Business.dll files, --forms the <Class>.xml forms.
// It stops on Ctrl+C or SIGTERM.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Mono.Unix;
using Mono.Unix.Native;

namespace QuateRio.MobileServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i]] = args[i + 1];
            }
            int port;
            if (!options.ContainsKey("--port") || !int.TryParse(options["--port"], out port) || port <= 0 || port > 65535
                || !options.ContainsKey("--data") || !options.ContainsKey("--modules") || !options.ContainsKey("--forms"))
            {
                Console.Error.WriteLine("usage: mono MobileServer.exe --port N --data DIR --modules DIR --forms DIR");
                return 2;
            }

            string data = Path.GetFullPath(options["--data"]);
            Directory.CreateDirectory(data);
            UnixSignal[] signals = { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) };

            using (ServerDb db = new ServerDb(Path.Combine(data, "MobileServer.db")))
            {
                MobileService service = new MobileService(db, data, Path.GetFullPath(options["--modules"]), Path.GetFullPath(options["--forms"]));
                SoapDispatcher dispatcher = new SoapDispatcher(service);
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try
                {
                    listener.Start();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("cannot listen on port " + port + ": " + ex.Message);
                    return 1;
                }

                Thread stopper = new Thread(() =>
                {
                    UnixSignal.WaitAny(signals);
                    listener.Stop();
                });
                stopper.IsBackground = true;
                stopper.Start();

                Console.WriteLine("listening on http://127.0.0.1:" + port + "/MobileService.asmx");
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception) when (!listener.IsListening)
                    {
                        break;
                    }
                    try
                    {
                        dispatcher.Handle(context);
                    }
                    catch (Exception ex)
                    {
                        // A client that went away before its answer was written.
                        Console.Error.WriteLine("request failed: " + ex.Message);
                    }
                }
                listener.Close();
            }
            Console.WriteLine("stopped");
            return 0;
        }
    }
}
