using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SharpKom.Requests;
using SharpKom.Types;

namespace SharpKom.Server
{
    /// <summary>
    /// The TCP connection to lyskomd: the handshake, requests written with a reference number, and a
    /// reader thread that matches each reply to its request (raising Complete) and hands on the
    /// asynchronous messages.
    /// </summary>
    public class Connection
    {
        public enum StateValue
        {
            DISCONNECTED,
            CONNECTING,
            CONNECTED,
            CONNECTED_LOGGED_IN,
        }

        public delegate void OnStateChanged(StateValue newState);

        public event OnStateChanged StateChanged;

        readonly Server server;
        readonly object writeLock = new object();
        readonly Dictionary<int, Request> pending = new Dictionary<int, Request>();
        TcpClient client;
        Stream stream;
        Thread reader;
        int lastRefNo;

        internal Connection(Server server)
        {
            this.server = server;
        }

        internal StateValue State { get; private set; }

        internal bool OnReaderThread
        {
            get { return Thread.CurrentThread == reader; }
        }

        internal void SetState(StateValue state)
        {
            if (State == state)
                return;
            State = state;
            OnStateChanged handler = StateChanged;
            if (handler != null)
                handler(state);
        }

        /// <summary>Connects, sends the protocol letter and who we are, and waits for "LysKOM".</summary>
        internal void Open(string host, int port)
        {
            Close();
            SetState(StateValue.CONNECTING);
            TcpClient tcp = null;
            try
            {
                tcp = ConnectTcp(host, port);
                Stream s = tcp.GetStream();
                string who = Environment.UserName + "%" + Dns.GetHostName();
                byte[] hello = ReceiveBuffer.defaultEncoding.GetBytes("A" + ReceiveBuffer.defaultEncoding.GetByteCount(who) + "H" + who + "\n");
                s.Write(hello, 0, hello.Length);
                var buffer = new ReceiveBuffer(s);
                var answer = new StringBuilder();
                tcp.ReceiveTimeout = 15000;
                while (buffer.Peek() != '\n')
                    answer.Append((char)buffer.ReadByte());
                buffer.ReadByte();
                tcp.ReceiveTimeout = 0;
                if (answer.ToString() != "LysKOM")
                    throw new LysKomException(host + " answered \"" + answer.ToString().Trim() + "\", not \"LysKOM\".");
                lock (writeLock)
                {
                    client = tcp;
                    stream = s;
                    reader = new Thread(() => ReadLoop(s, buffer)) { IsBackground = true, Name = "LysKOM reader " + host };
                    reader.Start();
                }
            }
            catch (Exception e)
            {
                if (tcp != null)
                    tcp.Close();
                SetState(StateValue.DISCONNECTED);
                if (e is LysKomException)
                    throw;
                throw new LysKomException("Could not connect to " + host + " port " + port + ": " + e.Message, null, e);
            }
        }

        static TcpClient ConnectTcp(string host, int port)
        {
            Exception last = null;
            foreach (IPAddress address in Dns.GetHostAddresses(host).OrderBy(a => a.AddressFamily == AddressFamily.InterNetworkV6))
            {
                var tcp = new TcpClient(address.AddressFamily);
                try
                {
                    IAsyncResult result = tcp.BeginConnect(address, port, null, null);
                    if (!result.AsyncWaitHandle.WaitOne(15000))
                        throw new TimeoutException("no answer");
                    tcp.EndConnect(result);
                    tcp.NoDelay = true;
                    return tcp;
                }
                catch (Exception e)
                {
                    tcp.Close();
                    last = e;
                }
            }
            throw last ?? new IOException("no address for " + host);
        }

        /// <summary>Closes the socket; requests still waiting complete with NO_CONNECT.</summary>
        internal void Close()
        {
            lock (writeLock)
            {
                if (stream == null)
                    return;
                stream = null;
                Shut(client);
            }
            FailPending();
            SetState(StateValue.DISCONNECTED);
        }

        static void Shut(TcpClient tcp)
        {
            try
            {
                tcp.Client.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            tcp.Close();
        }

        internal void Send(Request request)
        {
            var sb = new StringBuilder();
            lock (writeLock)
            {
                if (stream != null)
                {
                    int refNo = ++lastRefNo;
                    request.Write(sb, refNo);
                    byte[] bytes = ReceiveBuffer.defaultEncoding.GetBytes(sb.ToString());
                    lock (pending)
                        pending[refNo] = request;
                    try
                    {
                        stream.Write(bytes, 0, bytes.Length);
                        return;
                    }
                    catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                    {
                        lock (pending)
                            pending.Remove(refNo);
                    }
                }
            }
            Complete(request, NoConnect);
        }

        internal static Request.Error NoConnect
        {
            get { return new Request.Error((int)Request.Error.Lyskom_Error_Codes.NO_CONNECT, 0); }
        }

        void FailPending()
        {
            Request[] waiting;
            lock (pending)
            {
                waiting = pending.OrderBy(p => p.Key).Select(p => p.Value).ToArray();
                pending.Clear();
            }
            foreach (Request request in waiting)
                Complete(request, NoConnect);
        }

        void Complete(Request request, Request.Error error)
        {
            try
            {
                if (!error.isError)
                    server.BeforeComplete(request);
                request.Finish(error);
            }
            catch (Exception e)
            {
                SharpKomLog.Log("A handler of " + request.GetType().Name + " failed: " + e);
            }
        }

        Request TakePending(int refNo)
        {
            lock (pending)
            {
                Request request;
                if (pending.TryGetValue(refNo, out request))
                    pending.Remove(refNo);
                return request;
            }
        }

        void ReadLoop(Stream s, ReceiveBuffer buffer)
        {
            try
            {
                while (true)
                {
                    buffer.SkipSpace();
                    int kind = buffer.ReadByte();
                    if (kind == '=')
                        ReadReply(buffer);
                    else if (kind == '%' && buffer.Peek() != '%')
                    {
                        Request request = TakePending((int)buffer.ReadNumber());
                        var error = new Request.Error((int)buffer.ReadNumber(), (int)buffer.ReadNumber());
                        buffer.SkipMessage();
                        if (request != null)
                            Complete(request, error);
                    }
                    else if (kind == ':')
                    {
                        buffer.ReadNumber();
                        int number = (int)buffer.ReadNumber();
                        try
                        {
                            server.AsyncHandler.Handle(number, buffer);
                        }
                        catch (Exception e) when (!(e is IOException || e is ObjectDisposedException))
                        {
                            SharpKomLog.Log("Asynchronous message " + number + ": " + e);
                        }
                        buffer.SkipMessage();
                    }
                    else
                    {
                        buffer.SkipMessage();
                        SharpKomLog.Log("The server sent something unexpected (" + (char)kind + "...).");
                    }
                }
            }
            catch (Exception e)
            {
                if (!(e is IOException || e is ObjectDisposedException || e is SocketException))
                    SharpKomLog.Log("The connection to the server broke: " + e);
            }
            try
            {
                lock (writeLock)
                {
                    if (stream != s)
                        return;
                    stream = null;
                    Shut(client);
                }
                FailPending();
                SetState(StateValue.DISCONNECTED);
            }
            catch (Exception e)
            {
                SharpKomLog.Log("After the connection closed: " + e);
            }
        }

        void ReadReply(ReceiveBuffer buffer)
        {
            Request request = TakePending((int)buffer.ReadNumber());
            if (request == null)
            {
                buffer.SkipMessage();
                return;
            }
            Request.Error result = Request.Error.None;
            try
            {
                request.ReadReply(buffer);
            }
            catch (Exception e) when (e is InvalidDataException || e is FormatException || e is OverflowException)
            {
                SharpKomLog.Log("Could not read the reply to " + request.GetType().Name + ": " + e.Message);
                result = new Request.Error((int)Request.Error.Lyskom_Error_Codes.CLIENT_IS_CRAZY, 0);
            }
            buffer.SkipMessage();
            Complete(request, result);
        }
    }
}
