/*
 * Drives SMS.SMS_API from end to end. Handlers are attached before Connect so the first connection
 * event is seen. The program exits with 1 if the System Processor is not reached, and lists
 * cardholders and devices when the database is also connected. It then sends a transaction and a
 * Device change and disconnects. An AutoResetEvent set by the connection and database-change
 * handlers lets the main thread wait up to five seconds for each reply.
 */
using System;
using System.Threading;
using SMS;

// Connects to the System Processor and the SMS database, sends one transaction and one database change, prints the events
// that come back (for listenSeconds more, e.g. alarms from the System Processor), and disconnects.
// Usage: mono SmsApiExample.exe [spHost [sqlServerHost [dbName [dbLogin [dbPassword [listenSeconds]]]]]]
static class Program
{
    static int Main(string[] args)
    {
        // Positional arguments with defaults: with none given, the SP and SQL Server are both
        // localhost, the database is SMS and the login is sa with an empty password.
        string Arg(int i, string fallback) => args.Length > i ? args[i] : fallback;
        var lastEvent = new AutoResetEvent(false);
        using (var api = new SMS_API(Arg(0, "localhost"), Arg(1, "localhost"), Arg(2, "SMS"), Arg(3, "sa"), Arg(4, ""), "", false, "SmsApiExample", false, "SmsApiExample"))
        {
            api.OnConnectionStatusChange += a => { Console.WriteLine("event: connection, ConnectedToSP = {0}, ConnectedToDB = {1}", a.ConnectedToSP, a.ConnectedToDB); lastEvent.Set(); };
            api.OnTransaction += t => Console.WriteLine("event: {0}, TrnHisID = {1}", t.SPMessageType, t.trnHisID);
            api.OnDatabaseChange += tables => { foreach (var table in tables) Console.WriteLine("event: database change, table {0}", table.ToString("G")); lastEvent.Set(); };
            api.OnException += e => Console.WriteLine("event: exception, {0}", e.ExceptionMessage);
            api.OnAlarm += a => Console.WriteLine("event: alarm, TrnHisID = {0}, {1} at {2}", a.trnHisID, a.transactionCode?.caption, a.device?.caption);
            api.OnAlarmKill += trnHisID => Console.WriteLine("event: alarm kill, TrnHisID = {0}", trnHisID);

            SMSAPIReturnCode rc = api.Connect();
            Console.WriteLine("Connect: {0} ({1}); ConnectedToSP = {2}, ConnectedToDB = {3}", rc, SMS_API.ReturnCodeToString(rc), api.ConnectedToSP, api.ConnectedToDB);
            // Exit code 1 when the System Processor is not reached; the using block still disposes
            // the API.
            if (!api.ConnectedToSP)
                return 1;
            // Waits for a connection or database-change event, or for 5 s; a timeout is not
            // treated as an error.
            lastEvent.WaitOne(5000);
            if (api.ConnectedToDB)
            {
                foreach (Cardholder c in api.DB.GetCardholders())
                    Console.WriteLine("cardholder {0}: {1} {2}{3}", c.cardholderID, c.firstname, c.lastname, c.blocked ? " (blocked)" : "");
                foreach (Device d in api.DB.GetDevices())
                    Console.WriteLine("device {0}: {1} ({2}, area {3})", d.deviceID, d.caption, d.deviceTypeCaption, d.areaID);
            }

            // Sent whether or not the database is connected; the return code is printed but does
            // not change the flow.
            rc = api.SendTransaction(1001, 1, 1, 2, 3, 4, 5, 0, 0, 0, 0, 0, 123456, DateTime.Now);
            Console.WriteLine("SendTransaction(TrnHisID 1001): {0}", SMS_API.ReturnCodeToString(rc));
            rc = api.SendDatabaseChange(DatabaseChangeTables.DatabaseChangeTable.Device);
            Console.WriteLine("SendDatabaseChange(Device): {0}", SMS_API.ReturnCodeToString(rc));
            lastEvent.WaitOne(5000);
            // listenSeconds (sixth argument, default 0) keeps the process alive for more events; a
            // non-numeric value makes int.Parse throw.
            Thread.Sleep(int.Parse(Arg(5, "0")) * 1000);

            rc = api.Disconnect();
            Console.WriteLine("Disconnect: {0}; ConnectedToSP = {1}", SMS_API.ReturnCodeToString(rc), api.ConnectedToSP);
            // Gives the disconnect's connection event up to 5 s before the API is disposed.
            lastEvent.WaitOne(5000);
        }
        return 0;
    }
}
