/*
 * Decides from the command line how the process runs. If the first argument is "-console" (any
 * case), the service runs in the foreground through RunConsole and receives the whole argument
 * array. With no arguments it runs under the service control manager. With exactly one argument it
 * installs, installs and starts, or stops and uninstalls the service through AssemblyInstaller and
 * ServiceController, and any other single argument throws. Two or more arguments whose first is
 * not "-console" match neither branch, and the process exits without doing anything.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Timers;
using System.Security.Principal;
using System.Windows.Forms;

namespace DSRBridge
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // This is checked before the argument count so console mode can take extra flags. For
            // example "-console C N" passes all three strings to OnStart, which matches on first
            // letters only; "-console" itself starts with '-' and sets nothing.
            if (args.Length > 0 && args[0].ToLower() == "-console")
            {
                // No service manager (e.g. Mono): the same OnStart/OnStop, with the C/L/N flags after -console
                new SMS_DSR_Bridge_Service().RunConsole(args);
                return;
            }
            // ServiceBase.Run blocks until the service stops.
            if (args.Length == 0)
            {
                // Run as normal service
                ServiceBase[] servicesToRun = new ServiceBase[] { new SMS_DSR_Bridge_Service() };
                ServiceBase.Run(servicesToRun);
            }
            else if (args.Length == 1)
            {
                // Arguments are lower-cased before matching, so "-Install" works the same as
                // "-install".
                switch (args[0].ToLower())
                {
                    case "-install":
                        {
                            InstallService();
                            break;
                        }

                    // On an already installed service InstallService returns at once, so this only
                    // starts it.
                    case "-installstart":
                        {
                            InstallService();
                            StartService();
                            break;
                        }

                    case "-uninstall":
                        {
                            // Stopping comes first so the service is not running when it is
                            // removed; both calls return quietly if it is not installed.
                            StopService();
                            UninstallService();
                            break;
                        }

                    default:
                        {
                            throw new ArgumentException("Unknown argument: " + args[0]);
                        }
                }
            }
        }

        /// <summary>
        /// Indicates whether the service has been installed or not.
        /// </summary>
        private static Boolean IsInstalled()
        {
            // Reading Status throws when no service with this name is registered, so any exception
            // from the read is taken to mean "not installed".
            using (ServiceController controller = new ServiceController(ProjectInstaller.g_ServiceName))
            {
                try
                {
                    ServiceControllerStatus status = controller.Status;
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }

        private static System.Configuration.Install.AssemblyInstaller GetInstaller()
        {
            // The installer runs over the assembly that holds ProjectInstaller, with no command
            // line; UseNewContext gives each run a new install context.
            AssemblyInstaller installer = new AssemblyInstaller(typeof(ProjectInstaller).Assembly, null);
            installer.UseNewContext = true;
            return installer;
        }

        private static void InstallService()
        {
            if (IsInstalled()) return;

            try
            {
                using (AssemblyInstaller installer = GetInstaller())
                {
                    // One state dictionary must be shared by Install, Commit and Rollback, because
                    // it carries what Install did.
                    IDictionary state = new Hashtable();
                    try
                    {
                        installer.Install(state);
                        installer.Commit(state);
                    }
                    catch
                    {
                        // A failure inside Rollback is swallowed so that the exception from
                        // Install or Commit is the one rethrown.
                        try
                        {
                            installer.Rollback(state);
                        }
                        catch
                        {
                        }
                        throw;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        private static void UninstallService()
        {
            if (!IsInstalled()) return;

            try
            {
                using (AssemblyInstaller installer = GetInstaller())
                {
                    IDictionary state = new Hashtable();
                    try
                    {
                        installer.Uninstall(state);
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        static void StartService()
        {
            if (!IsInstalled()) return;

            using (ServiceController controller = new ServiceController(ProjectInstaller.g_ServiceName))
            {
                try
                {
                    // Start is only requested when the service is not already running.
                    // WaitForStatus throws a timeout exception if it is not Running within 10
                    // seconds.
                    if (controller.Status != ServiceControllerStatus.Running)
                    {
                        controller.Start();
                        controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10));
                    }
                }
                catch
                {
                    throw;
                }
            }
        }

        static void StopService()
        {
            if (!IsInstalled()) return;

            using (ServiceController controller = new ServiceController(ProjectInstaller.g_ServiceName))
            {
                try
                {
                    // Same pattern as StartService: stop only if it is not already stopped, and
                    // give up with a timeout exception after 10 seconds.
                    if (controller.Status != ServiceControllerStatus.Stopped)
                    {
                        controller.Stop();
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(10));
                    }
                }
                catch
                {
                    throw;
                }
            }
        }
    }
}
