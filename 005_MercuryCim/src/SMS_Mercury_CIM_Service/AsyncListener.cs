/*
 * Serves a blocking TCP accept loop on all IPv4 interfaces and gives each accepted socket to a
 * thread-pool work item, so one slow client does not hold up the next accept. RunSocket blocks its
 * caller until the listener closes. The logging and request callbacks are static events, so every
 * AsyncListener instance shares them. CloseSocket sets the closed flag before it closes the
 * socket, which makes the resulting Accept failure end the loop without being logged as an error.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MercuryCim
{
    /// <summary>
    /// The callback reads the first buflen bytes of buffer. The string it assigns to response is
    /// what the client gets back.
    /// </summary>
    public delegate void URLCallBackType(byte[] buffer, int buflen, out string response);

    /// <summary>
    /// TCP server of the legacy SCPCOMM32H remote-request port: each connection sends one request, gets back the text
    /// that URLCallBack makes of it, and is closed.
    /// </summary>
    public class AsyncListener
    {
        public static event AppendLogCallbackType LogMethod;
        public static event ShowExceptionCallbackType ExceptionLogMethod;
        public static event URLCallBackType URLCallBack;

        private readonly int port;
        private Socket listener;
        /// <summary>
        /// volatile because CloseSocket writes it on one thread while the accept loop reads it on
        /// another.
        /// </summary>
        private volatile bool closed;

        public AsyncListener(int port)
        {
            this.port = port;
        }

        // Accepts connections until CloseSocket
        public void RunSocket()
        {
            try
            {
                listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                listener.Bind(new IPEndPoint(IPAddress.Any, port));
                // The backlog of 100 caps how many pending connections the OS queues while Accept
                // is busy.
                listener.Listen(100);
                LogMethod?.Invoke($"MRO listener started on port {port}", false);
                while (!closed)
                {
                    // Accept blocks. Closing the listener from CloseSocket makes it throw, which
                    // is how the loop exits.
                    Socket handler = listener.Accept();
                    ThreadPool.QueueUserWorkItem(_ => Serve(handler));
                }
            }
            catch (Exception ex)
            {
                if (!closed)
                    ExceptionLogMethod?.Invoke(ex, "AsyncListener.RunSocket", true);
            }
            finally
            {
                // This also runs after an error that happened before CloseSocket. If the socket
                // constructor itself threw, listener is still null here.
                listener.Close();
            }
        }

        private void Serve(Socket handler)
        {
            try
            {
                using (handler)
                {
                    // If the client sends nothing for 5000 ms, the first Receive throws. The catch
                    // below logs the error, and the using block closes the connection.
                    handler.ReceiveTimeout = 5000;
                    byte[] buffer = new byte[8192];
                    int length = handler.Receive(buffer);
                    // More reads follow only while data turns up within 100 ms (Poll takes
                    // microseconds) and the buffer has room. Anything past 8192 bytes is never
                    // read, and a peer that closes makes Poll true with Available 0, which ends
                    // the loop.
                    while (length < buffer.Length && handler.Poll(100000, SelectMode.SelectRead) && handler.Available > 0)
                        length += handler.Receive(buffer, length, buffer.Length - length, SocketFlags.None);
                    string response = "";
                    // With no subscriber, response stays empty, so the client still gets a reply
                    // of zero bytes.
                    URLCallBack?.Invoke(buffer, length, out response);
                    // Encoding.Default is the system's ANSI code page on .NET Framework. A null
                    // from the callback is sent as empty text.
                    handler.Send(Encoding.Default.GetBytes(response ?? ""));
                    // Shutdown before the using block disposes the socket, so the sent bytes are
                    // flushed in an orderly close.
                    handler.Shutdown(SocketShutdown.Both);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogMethod?.Invoke(ex, "AsyncListener.Serve");
            }
        }

        public void CloseSocket()
        {
            closed = true;
            // The null check covers a call that comes before RunSocket has created the socket.
            listener?.Close();
            LogMethod?.Invoke($"MRO listener on port {port} closed", false);
        }
    }
}
