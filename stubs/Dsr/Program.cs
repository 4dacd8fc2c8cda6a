// Stand-in for the DSR (door service router) that the SMS DSR Bridge (006) talks to: hosts DsrService (DsrService.cs) on loopback.
//
// Start:  mono Dsr.exe [managementUrl [accessControlUrl]]
//   defaults http://127.0.0.1:18061/dsr/ManagementInterface and http://127.0.0.1:18062/dsr/AccessControlInterface (the URLs of
//   SMSDsrBridgeService.exe.config); plain HTTP, SOAP 1.2 with WS-Addressing, as the bridge's binding without encryption.
//   When ready it prints "listening on <managementUrl> <accessControlUrl>"; it stops at the end of its standard input.
// Console commands, one a line (LOCK = a serial number or an access point id):
//   lock SERIAL                                          a lock appears online: a new access point (no communication error
//                                                        yet: that time is when it appeared), sent with notifyUpdated
//   update LOCK online|offline [BATTERY_STATUS=v] [FIRMWARE_VERSION=v]   its state changes: notifyUpdated
//   event LOCK CODE [name[=value] ...]                   the lock reports a log entry now: newEvent (CODE: ACCESS_GRANTED,
//                                                        ACCESS_DENIED, LOG_RETRIEVED; a whole-number value is an intValue,
//                                                        other text a stringValue, a name alone has no value)
//   log LOCK CODE [name[=value] ...]                     a log entry kept on the DSR for the bridge's getNewLogs
//   dump                                                 prints the store: access points, entities, callbacks
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using DSRBridge.ManagementWS;
using DSRBridge.AccessControlWS;

namespace DsrStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            string management = args.Length > 0 ? args[0] : "http://127.0.0.1:18061/dsr/ManagementInterface";
            string accessControl = args.Length > 1 ? args[1] : "http://127.0.0.1:18062/dsr/AccessControlInterface";
            var service = new DsrService();
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(ManagementInterface), new CustomBinding(new HttpTransportBindingElement()), management);
            host.AddServiceEndpoint(typeof(AccessControlInterface), new CustomBinding(new HttpTransportBindingElement()), accessControl);
            host.Open();
            DsrService.Say("listening on " + management + " " + accessControl);
            for (string line; (line = Console.ReadLine()) != null;)
                service.Command(line);
            host.Close();
            return 0;
        }
    }
}
