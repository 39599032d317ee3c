/*
 * A docked window lists the user's friends with a status icon, an idle time and a what-am-I-doing
 * text. Its data comes from replies to who-is-on, conference-stat and person-stat requests, and
 * from server async messages for login, logout, i-am-on and new motd. Each of these writes
 * dictionaries keyed by session or person number under mutex. Every change only calls UpdateList,
 * which enqueues a token. The queue handler moves to the UI thread and rebuilds the rows from
 * those dictionaries. The constructor hooks user-area and connection-state events, while
 * InitAsyncs must be called separately to receive the async messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Server.UserArea;
using SharpKom.Asyncs;

namespace SharpKom.GUI
{
    public partial class FriendsViewer : SharpKOMDockContent, ILanguageControl
    {
        /// <summary>
        /// Read through serverView on every access rather than cached.
        /// </summary>
        private SharpKom.Server.Server server => serverView.Server;

        /// <summary>
        /// Guards the five dictionaries, which request and async callbacks write while the
        /// UI-thread rebuild reads them.
        /// </summary>
        private object mutex = new object();
        /// <summary>
        /// Session number to the last moment it was seen active; a session's idle time is now minus
        /// this value.
        /// </summary>
        private readonly Dictionary<UInt32, DateTime> lastSessionIdleTime = new Dictionary<UInt32, DateTime>();
        /// <summary>
        /// Person number to the latest login or logout time. DateTime.MinValue marks a person-stat
        /// request still in flight, and 1 January 2000 is stored after a failed one.
        /// </summary>
        private readonly Dictionary<UInt32, DateTime> lastPersonLogonTime = new Dictionary<UInt32, DateTime>();
        /// <summary>
        /// Person number to motd text number; any value above 0 switches the icon to a note
        /// variant.
        /// </summary>
        private readonly Dictionary<UInt32, UInt32> personMOTD = new Dictionary<UInt32, UInt32>();
        private readonly Dictionary<UInt32, String> sessionWhatAmIDoingStrings = new Dictionary<UInt32, String>();
        /// <summary>
        /// Session number to person number for sessions believed current. A who-is-on reply
        /// rebuilds it, and logout messages prune it.
        /// </summary>
        private readonly Dictionary<UInt32, UInt32> sessionUsers = new Dictionary<UInt32, UInt32>();

        /// <summary>
        /// The queued ints carry no meaning; the handler ignores its payload and always rebuilds
        /// everything.
        /// </summary>
        private BufferedQueue<int> FriendsRefreshQueue = new BufferedQueue<Int32>("FriendsViewer FriendsRefreshQueue");
        private int sortedColumn;

        private FriendsViewer()
            : this(null)
        {
        }

        public FriendsViewer(ServerView serverView)
            : base(serverView)
        {
            InitializeComponent();

            lstFriends.BackColor = SharpKom.GUI.Options.Colors.CommonBackColor;
            // Sorting must be set before SetFriendsListViewComparer, because the comparer captures
            // the sort order when it is built.
            sortedColumn = this.colIdleTime.Index;
            lstFriends.Sorting = SortOrder.Ascending;
            SetFriendsListViewComparer();

            InitializeStrings();

            server.UserAreaUpdated += server_UserAreaUpdated;
            server.StateChanged += new Server.Connection.OnStateChanged(server_StateChanged);

            FriendsRefreshQueue.ReceivedData += FriendsRefreshQueue_ReceivedData;
        }

        public void InitializeStrings()
        {
            Text = LanguageManager.GetString("FriendsWindowTitle");
            colFriend.Text = LanguageManager.GetString("FriendsWindow_ColFriend");
            colIdleTime.Text = LanguageManager.GetString("FriendsWindow_ColIdle");
            colWhatAmIDoing.Text = LanguageManager.GetString("FriendsWindow_ColWhatAmIDoing");

            lblGetSomeFriends.Text = LanguageManager.GetString("FriendsWindow_GetSomeFreinds");
        }

        private void server_StateChanged(Server.Connection.StateValue newState)
        {
            // Only a fully logged-in connection reloads sessions and friend names. The immediate
            // UpdateList draws with whatever is already known, and the replies redraw again later.
            if (newState == Server.Connection.StateValue.CONNECTED_LOGGED_IN)
            {
                RequestOnlineList();
                RequestAllNames();
                UpdateList();
            }
        }

        /// <summary>
        /// Besides subscribing, this also sends the same two requests as the logged-in state
        /// change, so it works even if the login already happened.
        /// </summary>
        public void InitAsyncs()
        {
            server.AsyncHandler.async_login_1 += AsyncHandler_async_login_1;
            server.AsyncHandler.async_logout_1 += AsyncHandler_async_logout_1;
            server.AsyncHandler.async_i_am_on_1 += AsyncHandler_async_i_am_on_1;
            server.AsyncHandler.async_new_motd_11 += AsyncHandler_async_new_motd_11;
            RequestOnlineList();
            RequestAllNames();
        }

        private void AsyncHandler_async_new_motd_11(async_new_motd_11 msg)
        {
            lock (mutex)
            {
                // Keyed by the message's conference number, which the rebuild looks up with friend
                // numbers from AllFriends.
                personMOTD[(UInt32)msg.conf_no] = (UInt32)msg.new_motd;
            }

            // Motd changes for non-friends are stored but cause no redraw.
            if (server.CurrentUserAreaCache.IsFriend((UInt32)msg.conf_no))
            {
                UpdateList();
            }
        }

        private void AsyncHandler_async_i_am_on_1(async_i_am_on_1 msg)
        {
            bool update = false;
            lock (mutex)
            {
                // An i-am-on message counts as activity, so this session's idle time restarts at
                // zero.
                lastSessionIdleTime[(UInt32)msg.info.session] = DateTime.Now;
                sessionWhatAmIDoingStrings[(UInt32)msg.info.session] = msg.info.what_am_i_doing;
                // A session not yet in sessionUsers, such as one seen before the who-is-on reply
                // arrives, is recorded but triggers no redraw.
                if (sessionUsers.ContainsKey((UInt32)msg.info.session) && server.CurrentUserAreaCache.IsFriend(sessionUsers[(UInt32)msg.info.session]))
                    update = true;
            }
            if (update)
                UpdateList();

        }

        private void AsyncHandler_async_login_1(async_login_1 msg)
        {
            lock (mutex)
            {
                // A new login is active right now and also sets the person's logon time, which the
                // idle column falls back on.
                lastSessionIdleTime[(UInt32)msg.session_no] = DateTime.Now;
                sessionUsers[(UInt32)msg.session_no] = (UInt32)msg.pers_no;
                lastPersonLogonTime[(UInt32)msg.pers_no] = DateTime.Now;
            }

            if (server.CurrentUserAreaCache.IsFriend((uint)msg.pers_no))
            {
                UpdateList();
            }
        }

        private void AsyncHandler_async_logout_1(async_logout_1 msg)
        {
            lock (mutex)
            {
                if (sessionUsers.ContainsKey((UInt32)msg.session_no))
                    sessionUsers.Remove((UInt32)msg.session_no);

                // The logout time goes into the same dictionary as logins. An offline friend
                // therefore shows the time since logging out, for example "5 m" five minutes after
                // leaving.
                lastPersonLogonTime[(uint)msg.pers_no] = DateTime.Now;
            }

            if (server.CurrentUserAreaCache.IsFriend((uint)msg.pers_no))
            {
                UpdateList();
            }
        }

        private void RequestOnlineList()
        {
            var r = new Requests.who_is_on_dynamic_9();
            // Only visible sessions are asked for, so invisible friends appear offline.
            r.want_invisible = false;
            r.want_visible = true;
            r.active_last = 0;
            r.Complete += requestWhoIsOn_Complete;
            server.Send(r);
        }

        private void requestWhoIsOn_Complete(Request request)
        {
            // Each request object is sent once, so the handler detaches itself.
            request.Complete -= requestWhoIsOn_Complete;
            if (!request.error.isError)
            {
                var r = request as Requests.who_is_on_dynamic_9;
                lock (mutex)
                {
                    // Clearing lastPersonLogonTime makes the next rebuild issue a fresh
                    // person-stat request for every friend. Stale entries left in the
                    // session-keyed dictionaries are harmless, because the rebuild only visits
                    // sessions present in sessionUsers.
                    sessionUsers.Clear();
                    lastPersonLogonTime.Clear();
                    foreach (var session in r.response)
                    {
                        sessionUsers[(UInt32)session.session] = (UInt32)session.person;
                        // The reported idle seconds are back-dated from now: idle_time 120 gives a
                        // time two minutes ago, which is shown as "2 m".
                        lastSessionIdleTime[(UInt32)session.session] = DateTime.Now.AddSeconds(-(UInt32)session.idle_time);
                        sessionWhatAmIDoingStrings[(UInt32)session.session] = session.what_am_i_doing;
                    }
                }
            }
            // Redraws even after an error, so the list still reflects current friends.
            UpdateList();
        }

        private void server_UserAreaUpdated(object sender, EventArgs<UserArea> e)
        {
            RequestAllNames();
            UpdateList();
        }

        private void RequestAllNames()
        {
            // Sends one conference-stat request per friend to learn its motd.
            var requests = new List<Requests.get_conf_stat_10>();
            foreach (var friend in serverView.Server.CurrentUserAreaCache.AllFriends)
            {
                var r = new Requests.get_conf_stat_10();
                r.conf_no = (UInt16)friend;
                r.Complete += getConfNameForFriendName_Complete;
                requests.Add(r);
            }

            // The callback handed to the aggregator, RequestAggregatorComplete, does the redraw.
            // getConfNameForFriendName_Complete only stores the motd and never calls UpdateList.
            new RequestAggregator(requests.ConvertAll<Request>(r => r).ToArray(), RequestAggregatorComplete);
            foreach (var r in requests)
            {
                server.Send(r);
            }
        }

        public void RequestAggregatorComplete(Request[] requests)
        {
            UpdateList();
        }


        private void getConfNameForFriendName_Complete(Request request)
        {
            request.Complete -= getConfNameForFriendName_Complete;
            if (!request.error.isError)
            {
                var r = request as Requests.get_conf_stat_10;
                lock (mutex)
                {
                    // A msg_of_day of 0 stores no note, and GetStatusImageKey then picks a plain
                    // icon.
                    personMOTD[(UInt32)r.conf_no] = (UInt32)r.response.msg_of_day;
                }
            }
        }

        private void UpdateList()
        {
            // Any thread may call this; the actual work happens in the queue handler.
            FriendsRefreshQueue.Add(0);
        }

        private void FriendsRefreshQueue_ReceivedData(object sender, EventArgs<Int32[]> e)
        {
            // Re-enters itself synchronously on the UI thread and returns, so the body only ever
            // runs there.
            if (InvokeRequired)
            {
                Invoke(new EventHandler<EventArgs<Int32[]>>(FriendsRefreshQueue_ReceivedData), new Object[] { sender, e });
                return;
            }
            try
            {
                // Rows whose friend number is no longer in AllFriends are collected first and
                // removed afterwards, since removing inside the foreach over Items would break the
                // enumeration.
                var removeItems = new List<ListViewItem>();
                bool remove;
                foreach (ListViewItem item in lstFriends.Items)
                {
                    remove = true;
                    foreach (var friend in serverView.Server.CurrentUserAreaCache.AllFriends)
                    {
                        if ((UInt32)item.Tag == friend)
                        {
                            remove = false;
                            break;
                        }
                    }
                    if (remove)
                        removeItems.Add(item);
                }

                foreach (var item in removeItems)
                {
                    lstFriends.Items.Remove(item);
                }


                ListViewItem listItem;
                string idleTime;
                string whatAmIDoing = null;
                DateTime lastTime;
                TimeSpan diffTime;
                // The lock is held for the whole rebuild, including the person-stat sends below.
                lock (mutex)
                {
                    foreach (var friend in serverView.Server.CurrentUserAreaCache.AllFriends)
                    {
                        idleTime = null;
                        whatAmIDoing = String.Empty;
                        lastTime = DateTime.MinValue;
                        // Picks the friend's most recently active session. With sessions idle 10
                        // minutes and 2 minutes, lastTime comes from the second, so the row shows
                        // "2 m" and that session's doing text. With equal times, the one iterated
                        // last wins because of >=.
                        foreach (var session in sessionUsers.Keys)
                        {
                            if (sessionUsers[session] == friend
                                 && lastSessionIdleTime.ContainsKey(session)
                                 && lastSessionIdleTime[session] >= lastTime)
                            {
                                lastTime = lastSessionIdleTime[session];
                                diffTime = DateTime.Now.Subtract(lastTime);
                                idleTime = SpellTimeDiff(diffTime);
                                if (sessionWhatAmIDoingStrings.ContainsKey(session))
                                    whatAmIDoing = sessionWhatAmIDoingStrings[session];
                            }
                        }
                        if (lastPersonLogonTime.ContainsKey(friend))
                        {
                            // A newer login or logout time overrides the session time; a friend
                            // with no sessions gets only this value.
                            if (lastPersonLogonTime[friend] > lastTime)
                            {
                                lastTime = lastPersonLogonTime[friend];
                                diffTime = DateTime.Now.Subtract(lastTime);
                                idleTime = SpellTimeDiff(diffTime);
                            }
                        }
                        else
                        {
                            // The MinValue placeholder keeps later rebuilds from sending another
                            // request for the same friend until the reply replaces it.
                            lastPersonLogonTime[friend] = DateTime.MinValue;
                            var req = new Requests.get_person_stat_1();
                            req.pers_no = (UInt16)friend;
                            req.Complete += requestGetPersonStat_Complete;
                            server.Send(req);
                        }
                        // A friend with no session and no known logon time shows a blank idle
                        // cell.
                        if (idleTime == null)
                            idleTime = String.Empty;


                        string imageKey = GetStatusImageKey(friend, lastTime);

                        // Rows are keyed by the friend number as a string, while Tag keeps the
                        // uint used by removal and click handling.
                        if (lstFriends.Items.ContainsKey(friend.ToString()))
                        {
                            listItem = lstFriends.Items[friend.ToString()];
                            listItem.ImageKey = imageKey;
                            listItem.Text = server.MemberConferences[friend].Name;
                        }
                        else
                        {
                            listItem = lstFriends.Items.Add(friend.ToString(), server.MemberConferences[friend].Name, imageKey);
                            listItem.Tag = friend;
                            // The two empty subitems exist so the idle and doing column indexes
                            // below are valid on a new row.
                            listItem.SubItems.Add(String.Empty);
                            listItem.SubItems.Add(String.Empty);
                        }
                        listItem.SubItems[this.colIdleTime.Index].Text = idleTime;
                        listItem.SubItems[this.colWhatAmIDoing.Index].Text = whatAmIDoing;
                    }
                }

                // Idle text changes on every refresh, so that column is re-sorted here. Other
                // columns keep their order until the next header click.
                if (sortedColumn == colIdleTime.Index)
                    lstFriends.Sort();

                // An empty friends list is replaced by the explanatory label filling the window.
                if (lstFriends.Items.Count == 0)
                {
                    lblGetSomeFriends.Dock = DockStyle.Fill;
                    lblGetSomeFriends.Visible = true;
                    lstFriends.Visible = false;
                }
                else
                {
                    lblGetSomeFriends.Visible = false;
                    lstFriends.Visible = true;
                }
            }
            catch (ObjectDisposedException odEx)
            {
                SharpKomLog.Log("Handled:" + Environment.NewLine + odEx.ToString());

                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
            catch (InvalidOperationException ioEx)
            {
                SharpKomLog.Log("Handled:" + Environment.NewLine + ioEx.ToString());

                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
            catch(Exception ex)
            {
                SharpKomLog.Log(ex.ToString());
                throw;
            }
        }

        private void requestGetPersonStat_Complete(Request request)
        {
            request.Complete -= requestGetPersonStat_Complete;
            var r = request as Requests.get_person_stat_1;
            lock (mutex)
            {
                // On failure, an existing entry such as the MinValue placeholder is kept. A fixed
                // old date is stored only if a who-is-on reply cleared the entry meanwhile, so the
                // next rebuild does not ask again. No redraw follows an error.
                if (request.error.isError)
                {
                    if (!lastPersonLogonTime.ContainsKey((UInt32)r.pers_no))
                        lastPersonLogonTime[(UInt32)r.pers_no] = new DateTime(2000, 1, 1);
                
                    return;
                }
                // The server's last_login is converted according to the negotiated protocol
                // version.
                lastPersonLogonTime[(UInt32)r.pers_no] = Types.Conversions.ToDateTime(r.response.last_login, server.ServerProtocolVersion);
            }
            UpdateList();
        }

        /// <summary>
        /// Picks the icon. If no sessions are known at all, the online list has not arrived yet, so
        /// it shows a question mark. A friend with a session gets a note icon when the motd is
        /// above 0, and otherwise the online icon, or idle once lastTime is an hour or more ago. A
        /// friend without a session gets a note or offline icon. Example: online, no motd, last
        /// active 90 minutes ago gives idle.png. The inner locks re-enter mutex already held by
        /// UpdateList, which Monitor permits on the same thread.
        /// </summary>
        private string GetStatusImageKey(uint friend, DateTime lastTime)
        {
            string imageKey;
            if (sessionUsers.Count == 0)
            {
                imageKey = "questionmark.png";
            }
            else
            {
                imageKey = "offline.png";
                foreach (var session in sessionUsers.Values)
                {
                    if (session == friend)
                    {
                        lock (mutex)
                        {
                            if (personMOTD.ContainsKey(friend) && personMOTD[friend] > 0)
                            {
                                imageKey = "noteOnline.png";
                            }
                            else
                            {
                                imageKey = "online_16.png";
                                if (DateTime.Now.Subtract(lastTime).TotalHours >= 1D)
                                    imageKey = "idle.png";
                            }
                        }
                        break;
                    }
                }
                if (imageKey == "offline.png")
                {
                    lock (mutex)
                    {
                        if (personMOTD.ContainsKey(friend) && personMOTD[friend] > 0)
                        {
                            imageKey = "noteOffline.png";
                        }
                    }
                }
            }
            return imageKey;
        }

        /// <summary>
        /// Floors to the largest whole unit, so 59 s gives "59 s", 90 s gives "1 m", 5400 s gives
        /// "1 h" and 30 hours gives "1 d". The "number space unit" shape must match the comparer's
        /// regex.
        /// </summary>
        private static string SpellTimeDiff(TimeSpan diffTime)
        {
            if (diffTime.TotalMinutes < 1D)
            {
                Double sec = Math.Floor(diffTime.TotalSeconds);
                return sec+ " s";
            }
            else if (diffTime.TotalHours < 1D)
            {
                Double min = Math.Floor(diffTime.TotalMinutes);
                return min+" m";
            }
            else if (diffTime.TotalDays < 1D)
            {
                Double hours = Math.Floor(diffTime.TotalHours);
                return hours+" h";
            }
            else
                return Math.Floor(diffTime.TotalDays) + " d";
        }

        private void lstFriends_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking the sorted column again flips the order; a different column starts
            // ascending.
            if (e.Column == sortedColumn)
            {
                if (lstFriends.Sorting == SortOrder.Ascending)
                    lstFriends.Sorting = SortOrder.Descending;
                else lstFriends.Sorting = SortOrder.Ascending;
            }
            else
            {
                lstFriends.Sorting = SortOrder.Ascending;
                sortedColumn = e.Column;
            }
            // The comparer is rebuilt because it holds its own copy of column and order.
            SetFriendsListViewComparer();
            lstFriends.Sort();
        }

        private void SetFriendsListViewComparer()
        {
            if (sortedColumn == colIdleTime.Index)
                lstFriends.ListViewItemSorter = new ListViewIdleTimeComparer(sortedColumn, lstFriends.Sorting);
            else lstFriends.ListViewItemSorter = new ListViewStringComparer(sortedColumn, lstFriends.Sorting);
        }

        private void lstFriends_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                foreach (ListViewItem item in lstFriends.Items)
                {
                    // The clicked row is found by testing each row's bounds against the pointer.
                    if (item.Bounds.Contains(e.Location))
                    {
                        var conf = (UInt32)item.Tag;
                        serverView.GetMainForm.ShowConfContextMenu(sender, e.Location, conf, server.MemberConferences[conf].IsMember, null);
                        break;
                    }
                }
            }
        }

        private void lstFriends_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            foreach (ListViewItem item in lstFriends.Items)
            {
                if (item.Bounds.Contains(e.Location))
                {
                    var conf = (UInt32)item.Tag;
                    // A double-click on a row starts a new letter to that friend.
                    serverView.CreateNewLetter(conf);
                    break;
                }
            }
        }

        private void tmrUpdateIdle_Tick(object sender, EventArgs e)
        {
            // The designer sets the interval to 60000 ms, so idle times refresh once a minute even
            // without server events.
            UpdateList();
        }

    }

    /// <summary>
    /// Sorts idle cells by their real duration by parsing the "n unit" text back into a TimeSpan,
    /// so "2 h" sorts after "50 m" even though it is the smaller string.
    /// </summary>
    internal class ListViewIdleTimeComparer : IComparer
    {
        public ListViewIdleTimeComparer()
        {
            col = 0;
        }

        public ListViewIdleTimeComparer(int column, SortOrder sortOrder)
        {
            this.sortOrder = sortOrder;
            col = column;
        }

        private const string number = "number";
        private const string unit = "unit";
        private static System.Text.RegularExpressions.Regex split = new System.Text.RegularExpressions.Regex(@"(?<number>\d+)\s(?<unit>\w+)", System.Text.RegularExpressions.RegexOptions.ExplicitCapture|System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        private int col;
        private SortOrder sortOrder = SortOrder.Ascending;

        public int Compare(object x, object y)
        {
            string x1, y1;
			// A row without that subitem falls back to TimeSpan.Zero.ToString(). The regex does
			// not match it, so ParseTimeSpan yields zero, just as it does for a blank cell.
			x1 = TimeSpan.Zero.ToString();
			if (((ListViewItem)x).SubItems.Count > col)
                x1 = ((ListViewItem)x).SubItems[col].Text;
			y1 = TimeSpan.Zero.ToString();
			if (((ListViewItem)y).SubItems.Count > col)
                y1 = ((ListViewItem)y).SubItems[col].Text;
            TimeSpan x2 = ParseTimeSpan(x1);
            TimeSpan y2 = ParseTimeSpan(y1);

            int result = x2.CompareTo(y2);
            // Descending order simply negates the ascending result.
            if (sortOrder == SortOrder.Descending)
                return -result;
            else return result;
        }

        private static TimeSpan ParseTimeSpan(string text)
        {
            TimeSpan result = new TimeSpan();
            if (text != null)
            {
                var match = split.Match(text);
                if (match.Success)
                {
                    // Only the first "number unit" match is used. Units other than s, m, h and d
                    // leave the result at zero.
                    switch (match.Groups[unit].Value)
                    {
                        case "s":
                            result = new TimeSpan(0, 0, Int32.Parse(match.Groups[number].Value));
                            break;
                        case "m":
                            result = new TimeSpan(0, Int32.Parse(match.Groups[number].Value), 0);
                            break;
                        case "h":
                            result = new TimeSpan(Int32.Parse(match.Groups[number].Value), 0, 0);
                            break;
                        case "d":
                            result = new TimeSpan(Int32.Parse(match.Groups[number].Value), 0, 0, 0);
                            break;
                        default:
                            break;
                    }
                }
            }
            return result;
        }
    }
}
