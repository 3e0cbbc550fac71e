// STAND-IN: this is not the MFP system controller. The real controller is another machine that
// can't be had here; this plain console program takes its place so that MelmeNex's log-on, read
// and send jobs have something real to talk to. It serves MFPAdminInterface.IAdminService over
// BasicHttpBinding at http://127.0.0.1:<port>/MFPAdmin, keeps the settings in memory, and can
// write and take in the offsite files (see ../../README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using MFPAdminInterface;

namespace MfpController
{
    class Program
    {
        const string Usage = "MfpController --port N --admin NAME --password PWD [--settings FILE] [--folders DIR] [--export DIR --system NAME]";

        static int Main(string[] args)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i]] = args[i + 1];
            }
            int port;
            if (!options.ContainsKey("--port") || !int.TryParse(options["--port"], out port) || !options.ContainsKey("--admin") || !options.ContainsKey("--password")
                || options.ContainsKey("--export") != options.ContainsKey("--system"))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }

            string password = options["--password"];
            AdminService service = new AdminService(options["--admin"], password,
                                                    options.ContainsKey("--settings") ? options["--settings"] : null,
                                                    options.ContainsKey("--folders") ? options["--folders"] : null);

            if (options.ContainsKey("--export"))
            {
                string systemFolder = Path.Combine(options["--export"], options["--system"]);
                string toController = Path.Combine(systemFolder, "toController", "savesettingsdata.indat");
                if (File.Exists(toController))
                {
                    service.ImportFile(toController, password);
                    Console.WriteLine("Took in " + toController);
                }
                string fromController = Path.Combine(systemFolder, "fromController");
                Directory.CreateDirectory(fromController);
                service.ExportFile(Path.Combine(fromController, "savesettingsdata.indat"), password);
                Console.WriteLine("Wrote " + Path.Combine(fromController, "savesettingsdata.indat"));
            }

            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            using (ServiceHost host = new ServiceHost(service, new Uri("http://127.0.0.1:" + port + "/MFPAdmin")))
            {
                host.AddServiceEndpoint(typeof(IAdminService), binding, "");
                host.Open();
                Console.WriteLine("MFP system controller stand-in listening on http://127.0.0.1:" + port + "/MFPAdmin (Ctrl+C to stop)");
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
            return 0;
        }
    }
}
