using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SharpKom.Asyncs;
using SharpKom.Requests;
using SharpKom.Types;

namespace SharpKom.Server
{
    /// <summary>
    /// One LysKOM server: the connection, the login, the asynchronous messages and the names of
    /// the conferences seen in name lookups. Other parts of this partial class hold the caches
    /// (Server.Texts.cs), the memberships and the reading order (Server.Conferences.cs) and the
    /// user area (Server.UserArea.cs).
    /// </summary>
    public partial class Server
    {
        public static readonly string client_name = "SharpKOM";
        public static readonly string client_version = typeof(Server).Assembly.GetName().Version.ToString(3);

        /// <summary>
        /// Used by both Call and FindPerson, but only Call closes the connection when the time runs
        /// out.
        /// </summary>
        static readonly TimeSpan callTimeout = TimeSpan.FromSeconds(30);

        readonly Connection connection;
        readonly Dictionary<uint, Conf_Z_Info_7> confInfos = new Dictionary<uint, Conf_Z_Info_7>();
        /// <summary>
        /// MinValue makes the first IsActive after login send user-active at once.
        /// </summary>
        DateTime lastActive = DateTime.MinValue;

        public Server(ConnectionInfo info)
        {
            ConnectionInfo = info;
            AsyncHandler = new AsyncHandler();
            connection = new Connection(this);
            SubscribeCacheAsyncs();
        }

        public ConnectionInfo ConnectionInfo { get; private set; }

        public AsyncHandler AsyncHandler { get; private set; }

        /// <summary>Raised when the connection opens, logs in or closes, on the thread that caused it.</summary>
        public event Connection.OnStateChanged StateChanged
        {
            add { connection.StateChanged += value; }
            remove { connection.StateChanged -= value; }
        }

        public string ServerName
        {
            get { return ConnectionInfo.serverName; }
        }

        /// <summary>The logged-in person, 0 before the login.</summary>
        public uint MyNumber { get; private set; }

        public string MyName { get; private set; }

        /// <summary>The Protocol A version of the server (get-version-info).</summary>
        public int ServerProtocolVersion { get; private set; }

        /// <summary>Connects, tells the server who the client is, reads its version and asks for the asynchronous messages.</summary>
        public void Connect()
        {
            connection.Open(ConnectionInfo.serverName.Trim(), ConnectionInfo.portNo);
            // Any failure during this handshake closes the connection and rethrows, so the state
            // is never set to CONNECTED after a partial setup.
            try
            {
                // Read first, because set-connection-time-format is sent below only when the
                // version is 11 or higher.
                ServerProtocolVersion = (int)Call(new get_version_info_75()).response.protocol_version;
                Call(new set_client_version_69 { client_name = client_name, client_version = client_version });
                if (ServerProtocolVersion >= 11)
                    Call(new set_connection_time_format_120 { use_utc = true });
                // Asks for exactly the asynchronous messages that AsyncHandler has numbers for.
                Call(new accept_async_80 { request_list = AsyncHandler.MessageNumbers });
            }
            catch
            {
                connection.Close();
                throw;
            }
            connection.SetState(Connection.StateValue.CONNECTED);
        }

        /// <summary>
        /// Logs in as ConnectionInfo says: creates the person first if CreateNewUser, else takes
        /// userNameOrNumber as a number or as the name of exactly one person.
        /// </summary>
        public void Login()
        {
            ConnectionInfo info = ConnectionInfo;
            if (connection.State == Connection.StateValue.DISCONNECTED)
                throw new LysKomException(Errors.ErrorMessage(Connection.NoConnect));
            uint person;
            if (info.CreateNewUser)
                person = Call(new create_person_89 { name = info.userNameOrNumber.Trim(), passwd = info.password }).response;
            else
            {
                // If userNumber is still 0 after this, userNameOrNumber is treated as a name and
                // looked up.
                info.InitUserNumber();
                person = info.userNumber != 0 ? info.userNumber : FindPerson(info.userNameOrNumber.Trim());
            }
            Call(new login_62 { person = person, passwd = info.password, invisible = info.invisible });
            // The number is stored only once login-62 has succeeded; a failed login throws before
            // this line.
            info.userNumber = person;
            MyNumber = person;
            StartCache();
            MyName = Call(new get_uconf_stat_8 { conference = person }).response.name;
            connection.SetState(Connection.StateValue.CONNECTED_LOGGED_IN);
        }

        uint FindPerson(string name)
        {
            var lookup = NameLookup.CreateLookup(NameLookup.LookupTypes.KomCompl);
            lookup.Lookup = name;
            lookup.WantPers = true;
            lookup.WantConfs = false;
            var done = new ManualResetEvent(false);
            lookup.Complete += delegate { done.Set(); };
            lookup.Send(this);
            // Unlike Call, a timeout here throws without closing the connection.
            if (!done.WaitOne(callTimeout))
                throw new LysKomException("The server did not answer.");
            // Not reached on a timeout, where a late Complete could still set the event.
            done.Close();
            if (lookup.Error.isError)
                throw new LysKomException(Errors.ErrorMessage(lookup.Error), lookup.Error);
            // Exactly one match is required. No match throws, and several matches throw with their
            // names listed.
            if (lookup.Response.Length == 0)
                throw new LysKomException("There is no person named \"" + name + "\".");
            if (lookup.Response.Length > 1)
                throw new LysKomException("\"" + name + "\" could be any of " +
                    string.Join(", ", lookup.Response.Select(c => (string)c.name)) + ".");
            return lookup.Response[0].conf_no;
        }

        /// <summary>Closes the connection; with <paramref name="logout"/> it logs out first.</summary>
        public void DisconnectServer(bool logout)
        {
            // Call throws on the reader thread, so from there the connection closes without a
            // logout. A logout that fails with LysKomException still lets Close run.
            if (logout && connection.State == Connection.StateValue.CONNECTED_LOGGED_IN && !connection.OnReaderThread)
            {
                try
                {
                    Call(new logout_1());
                }
                catch (LysKomException)
                {
                }
            }
            connection.Close();
        }

        /// <summary>
        /// Writes the request to the server; Complete comes on the reader thread (or at once, with
        /// NO_CONNECT, when not connected). A get-text-stat, get-uconf-stat or get-conf-stat whose
        /// answer is cached completes at once, on this thread, unless its Info.FlushCache is set.
        /// </summary>
        public void Send(Request request)
        {
            // With a cached answer, Complete has already run on the caller's thread when this
            // returns.
            if (!request.Info.FlushCache && AnswerFromCache(request))
                return;
            connection.Send(request);
        }

        /// <summary>Tells the server that the user is active (user-active, at most every 10 s); true while connected.</summary>
        public bool IsActive()
        {
            // UtcNow keeps the 10-second spacing steady across changes to the local clock.
            if (connection.State == Connection.StateValue.CONNECTED_LOGGED_IN && DateTime.UtcNow - lastActive > TimeSpan.FromSeconds(10))
            {
                lastActive = DateTime.UtcNow;
                Send(new user_active_82());
            }
            // This is also true when connected but not yet logged in; user-active is not sent in
            // that state.
            return connection.State == Connection.StateValue.CONNECTED || connection.State == Connection.StateValue.CONNECTED_LOGGED_IN;
        }

        /// <summary>A conference seen in a name lookup or GetConfInfo, by its exact (else case-insensitive) name; null if none.</summary>
        public Conf_Z_Info_7 GetConfInfo(string name)
        {
            // An exact match wins over a case-insensitive one. The lock is needed because
            // BeforeComplete fills confInfos on the reader thread.
            lock (confInfos)
                return confInfos.Values.FirstOrDefault(c => c.name == name)
                    ?? confInfos.Values.FirstOrDefault(c => string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A conference seen in a name lookup or GetConfInfo; null if none.</summary>
        public Conf_Z_Info_7 GetConfInfo(INT16 confNo)
        {
            Conf_Z_Info_7 info;
            lock (confInfos)
                return confInfos.TryGetValue(confNo, out info) ? info : null;
        }

        /// <summary>Sends and waits for the reply; throws LysKomException with the server's error. Not for the reader thread.</summary>
        internal T Call<T>(T request) where T : Request
        {
            // Replies are read on the reader thread, so a wait there would never see Complete and
            // would only end at the timeout.
            if (connection.OnReaderThread)
                throw new InvalidOperationException("A call cannot wait for its reply on the connection's reader thread.");
            var done = new ManualResetEvent(false);
            request.Complete += delegate { done.Set(); };
            Send(request);
            if (!done.WaitOne(callTimeout))
            {
                // A call that gets no answer within 30 s closes the whole connection, not just
                // this call.
                connection.Close();
                throw new LysKomException("The server did not answer.");
            }
            done.Close(); // not on a timeout: a late answer still sets it
            if (request.error.isError)
                throw new LysKomException(Errors.ErrorMessage(request.error), request.error);
            return request;
        }

        /// <summary>Runs on the reader thread with each successful reply, before its Complete event.</summary>
        internal void BeforeComplete(Request request)
        {
            // Replies from name lookups, regexp lookups and GetConfInfo update confInfos. A later
            // reply for the same number replaces the earlier entry.
            var lookup = request as lookup_z_name_76;
            var regexp = request as re_z_lookup_74;
            var conf = request as GetConfInfo;
            IEnumerable<Conf_Z_Info_7> seen = lookup != null ? lookup.response : regexp != null ? regexp.response
                : conf != null ? new[] { conf.response } : null;
            if (seen != null)
            {
                lock (confInfos)
                    foreach (Conf_Z_Info_7 info in seen)
                        confInfos[info.conf_no] = info;
            }
            ReplyReceived(request);
        }

        /// <summary>Calls each handler of an event in turn, so that one that fails (a window closing) does not keep the news from the others or from the caller.</summary>
        static void RaiseEach<T>(T handlers, Action<T> call, string eventName) where T : Delegate
        {
            // With no handlers subscribed there is nothing to call.
            if (handlers == null)
                return;
            // A handler that throws is logged and the remaining handlers still run. The exception
            // never reaches the code that raised the event.
            foreach (T one in handlers.GetInvocationList())
            {
                try
                {
                    call(one);
                }
                catch (Exception e)
                {
                    SharpKomLog.Log("A handler of " + eventName + " failed: " + e);
                }
            }
        }

        /// <summary>For the caches: a successful reply, before its Complete event.</summary>
        partial void ReplyReceived(Request request);
    }
}
