// The service's installer, which Program's -install/-uninstall run: the SMS_DSR_Bridge_Service service as LocalSystem, started automatically.
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace DSRBridge
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public const string g_ServiceName = "SMS_DSR_Bridge_Service";

        public ProjectInstaller()
        {
            Installers.Add(new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem });
            Installers.Add(new ServiceInstaller { ServiceName = g_ServiceName, DisplayName = "SMS DSR Bridge Service", StartType = ServiceStartMode.Automatic });
        }
    }
}
