/*
 * Opens a TCP client link to a named server on port 4001 and exchanges test commands and replies
 * over it, showing socket failures in warning dialogs. ConnectToServer must run first: it stores
 * the connected, non-blocking socket in Socket, which SendCmnd, SendCommandString, GetMessage and
 * Shutdown all read and treat as absent when it is null or disconnected. Because the socket is
 * non-blocking, each send and receive turns a WouldBlock error into a return of 0 instead of a
 * dialog. Shutdown sends the shutdown command and then closes the socket.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Mercury.ScpdNet.Wrapper;

namespace OEMCodeUtility
{
    public class LinuxTest
    {
        /// <summary>
        /// Null until ConnectToServer succeeds; the other methods check it before each use.
        /// </summary>
        public Socket Socket;
        public bool SocketValid;

        public LinuxTest()
        {
            SocketValid = false;
        }

        /// <summary>
        /// Prints the machine's TCP listeners and its current connections to the console as a
        /// diagnostic; it changes no state.
        /// </summary>
        public static void GetTcpConnections()
        {
            var properties = IPGlobalProperties.GetIPGlobalProperties();

            var tcpEndPoints = properties.GetActiveTcpListeners();
            foreach(var endpoint in tcpEndPoints)
            {
                Console.WriteLine("Endpoint.Address : " + endpoint.Address);
                Console.WriteLine("Endpoint.AddressFamily : " + endpoint.AddressFamily);
                Console.WriteLine("Endpoint.Port : " + endpoint.Port);
                Console.WriteLine("Endpoint.ToString() : " + endpoint.ToString());
            }

            Console.WriteLine("Active TCP Connections");
            var connections = properties.GetActiveTcpConnections();
            foreach (var connection in connections)
            {
                Console.WriteLine("{0} <==> {1}", connection.LocalEndPoint.ToString(), connection.RemoteEndPoint.ToString());
            }
        }

        /// <summary>
        /// Resolves ServerName, tries each of its addresses in order on port 4001, and keeps the
        /// first socket that connects. Returns false with no dialog when the name resolves to no
        /// addresses; a resolve failure, or a failure on every address, ends in the catch below.
        /// </summary>
        public bool ConnectToServer(string ServerName)
        {
            bool ret = false;
            IPHostEntry IPHost = null;
            SocketException lastError = null;
            try
            {
                GetTcpConnections();

                IPHost = Dns.GetHostEntry(ServerName);

                foreach (var ip in IPHost.AddressList)
                {
                    var ipEndPoint = new IPEndPoint(ip, 4001);
                    var socket = new Socket(ipEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    try
                    {
                        // A refused address is closed and skipped, and its error is kept so it can
                        // be reported if no later address works.
                        socket.Connect(ipEndPoint);
                    }
                    catch (SocketException ce)
                    {
                        socket.Close();
                        lastError = ce;
                        continue;
                    }
                    // Switched to non-blocking only after Connect, so the connect itself still
                    // waits; from here on, sends and receives can raise WouldBlock.
                    socket.Blocking = false;        // non-blocking mode
                    if (socket.Connected)
                    {
                        Socket = socket;
                        ret = true;
                        break;                      // break from the loop
                    }
                }
                // Rethrowing routes the last address's error into the same dialog used for a
                // failed DNS lookup.
                if (!ret && lastError != null)
                    throw lastError;
            }
            catch (SocketException se)
            {
                MessageBox.Show(string.Format("Connection Failed to Server {2}\r\nSocket Error: {0}- {1}",
                    se.ErrorCode, se.Message, ServerName), "Connection Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Sends the header bytes 1, 2, 3 and, only when all three went out, the command number as
        /// four bytes in the machine's byte order. A full send returns 3 + 4 = 7; a null or
        /// disconnected socket returns 0.
        /// </summary>
        public int SendCmnd(int CommandNo)
        {
            //CommandNo
            //    200--->Local connection test....response expected from SCP_SYS ==> Port 4001 responder
            //    201--->Game unit connection test....response expected from game unit via loopback @ Port 8001 (programmed to echo loopback, also used when SCP_SYS not requiring response)
            //    202--->Florence connection test....response expected from Florence @ Port 8002
            //    203--->Linux Shut-Down....linux starts shutdown, no response expected.....used when client apllication shuts down unexpectedly.
            var buffer = new byte[] { 1, 2, 3 };
            var send = 0;
            var bytesSent = 0;
            try
            {
                if (Socket != null)
                {
                    if (Socket.Connected)
                    {
                        bytesSent = Socket.Send(buffer);
                        if (bytesSent == buffer.Length)
                            send = Socket.Send(BitConverter.GetBytes(CommandNo));
                    }
                    return bytesSent + send;
                }
                return 0;
            }
            catch(SocketException se)
            {
                // On the non-blocking socket, WouldBlock means the send buffer is full, so it is
                // reported as nothing sent.
                if (se.ErrorCode == Convert.ToInt32(SocketError.WouldBlock))
                {
                    //non-blocking patch
                    return 0;
                }
                else
                {
                    MessageBox.Show(string.Format("Connection Failed \r\nSocket Error: {0}- {1}",
                        se.ErrorCode, se.Message), "Connection Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Sends the ASCII bytes of the string, then the terminator bytes 0 and 0x0D; for "AB" that
        /// is 2 + 2 = 4. Returns 0 without a connected socket, and the socket error code itself for
        /// errors other than WouldBlock.
        /// </summary>
        public int SendCommandString(string commandstring)
        {
            var buffer = 0;
            var retSend = 0;

            try
            {
                var byteCommandString = Encoding.ASCII.GetBytes(commandstring);
                byte[] endBuffer = { 0, 0x0D };
                if (Socket != null && Socket.Connected)
                {
                    buffer = Socket.Send(byteCommandString);
                    retSend = Socket.Send(endBuffer);
                }


                return buffer + retSend;
            }
            catch (SocketException se)
            {
                if (se.ErrorCode == Convert.ToInt32(SocketError.WouldBlock))
                {
                    //non-blocking patch
                    return 0;
                }
                
                MessageBox.Show(string.Format("Socket Send Failed \r\nSocket Error: {0}- {1}",
                    se.ErrorCode, se.Message), "Connection Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return se.ErrorCode;
            }
        }

        /// <summary>
        /// Takes a reply only once at least the SCP reply size has arrived. It peeks first, which
        /// copies the waiting bytes into replyBuffer but leaves them queued, and reads them for
        /// real only if the count reaches minSize. A result below minSize means the bytes are still
        /// queued and will be seen again; 0 means nothing was waiting.
        /// </summary>
        public int GetMessage(byte[] replyBuffer)
        {
            var receive = 0;
            var minSize = SCPDLL.GetScpReplySize();

            try
            {
                if (Socket != null && Socket.Connected)
                {
                    if (Socket.Available > 0)
                    {
                        // Peek reads at most replyBuffer.Length bytes, so the buffer must hold at
                        // least minSize bytes for the real read to happen.
                        receive = Socket.Receive(replyBuffer, SocketFlags.Peek);
                        if (receive >= minSize)
                        {
                            receive = Socket.Receive(replyBuffer, SocketFlags.None);
                        }
                    }
                }
            }
            catch(SocketException se)
            {
                if (se.ErrorCode == Convert.ToInt32(SocketError.WouldBlock))
                {
                    //non-blocking patch
                    return 0;
                }
                MessageBox.Show(string.Format("Socket Receive Failed \r\nSocket Error: {0}- {1}",
                        se.ErrorCode, se.Message), "Connection Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return se.ErrorCode;
            }
            return receive;
        }

        /// <summary>
        /// Sends the shutdown command, turns lingering off so Close does not wait for unsent data,
        /// then shuts down both directions and closes. Returns true when there is no socket; the
        /// Socket field still holds the closed socket afterwards.
        /// </summary>
        public bool Shutdown()
        {
            try
            {
                if (Socket != null)
                {
                    SendCmnd((int) commandTestCodes.shutdown);
                    Socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, true);
                    Socket.Shutdown(SocketShutdown.Both);
                    Socket.Close();
                }
                return true;
            }
            catch (SocketException se)
            {
                MessageBox.Show(string.Format("Shutdown Failed \r\nSocket Error: {0}- {1}",
                    se.ErrorCode, se.Message), "Connection Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                
                return false;
            }
        }
    }
}
