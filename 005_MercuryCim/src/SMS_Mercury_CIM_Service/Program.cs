using System;
using System.ServiceProcess;

namespace MercuryCim
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application: no argument runs the Windows service;
        /// -console runs the same start and stop in the foreground until Enter, Ctrl-C or SIGTERM.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                ServiceBase.Run(new ServiceBase[] { new MercuryCimService() });
            }
            else if (args[0].ToLower() == "-console")
            {
                using (var service = new MercuryCimService())
                {
                    service.RunConsole();
                }
            }
            else
            {
                throw new ArgumentException("Unknown argument: " + args[0]);
            }
        }
    }
}
