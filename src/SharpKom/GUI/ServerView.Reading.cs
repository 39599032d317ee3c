/*
 * Keeps a conference list in the left panel of a split container, whose right panel receives the
 * text view and the other panes, and drives reading through the server's asynchronous requests.
 * Replies and the server's UnreadChanged event can arrive off the UI thread, so their handlers go
 * through BeginInvoke or RunOnUI before touching controls. Each text shown by a command goes
 * through SetNewText, which keeps a browser-like history that back and forward walk without
 * changing it. ProcessSpace chains the reading steps: scroll the text, then the next unread text,
 * then the next conference, then auto-review.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SharpKom.Cache;
using SharpKom.Requests;
using SharpKom.Types;

namespace SharpKom.GUI
{
    /// <summary>Reading: the conferences with unread texts, the shown text, the history and the reading commands.</summary>
    public partial class ServerView
    {
        /// <summary>
        /// Panel1 holds the conference list and is fixed, so resizing the window only resizes
        /// Panel2, where the text view, text info and new-text panes are added.
        /// </summary>
        private readonly SplitContainer splitter = new SplitContainer();
        private readonly ListView lstConferences = new ListView();
        /// <summary>
        /// Shown texts in order; entries after historyIndex are the forward history. The same
        /// number may appear more than once.
        /// </summary>
        private readonly List<uint> history = new List<uint>();
        /// <summary>
        /// Guarded by a lock in RegisterMOTDhasRead, since callers may be on different threads.
        /// </summary>
        private readonly HashSet<uint> readMotds = new HashSet<uint>();
        /// <summary>
        /// Index of the shown entry in history; -1 while the history is empty.
        /// </summary>
        private int historyIndex = -1;

        /// <summary>The text shown, 0 when none.</summary>
        public uint CurrentTextNo { get; private set; }

        private void InitializeReading()
        {
            lstConferences.View = View.Details;
            lstConferences.FullRowSelect = true;
            lstConferences.HideSelection = false;
            lstConferences.MultiSelect = false;
            lstConferences.Dock = DockStyle.Fill;
            lstConferences.BackColor = Options.Colors.ConferenceListBackColor;
            // Headers are left empty here and filled by InitializeReadingStrings, which also runs
            // again when the language changes.
            lstConferences.Columns.Add("", 170);
            lstConferences.Columns.Add("", 50, HorizontalAlignment.Right);
            // Activation goes to the conference whose number is stored in the item's Tag.
            lstConferences.ItemActivate += delegate
            {
                if (lstConferences.SelectedItems.Count > 0)
                    GotoConference((uint)lstConferences.SelectedItems[0].Tag);
            };
            // Only a right-click on an item opens the menu; the membership flag is looked up by
            // the item's conference number.
            lstConferences.MouseClick += delegate(object sender, MouseEventArgs e)
            {
                var item = lstConferences.GetItemAt(e.X, e.Y);
                if (e.Button == MouseButtons.Right && item != null)
                    mainForm.ShowConfContextMenu(lstConferences, e.Location, (uint)item.Tag, server.MemberConferences[(uint)item.Tag].IsMember);
            };
            splitter.Dock = DockStyle.Fill;
            splitter.FixedPanel = FixedPanel.Panel1;
            Load += delegate { splitter.SplitterDistance = 240; };
            splitter.Panel1.Controls.Add(lstConferences);
            Controls.Add(splitter);
            // Unsubscribed in OnFormClosed, so the server does not keep calling a closed view.
            server.UnreadChanged += Server_UnreadChanged;
            InitializeReadingStrings();
            RefreshConferences();
        }

        private void InitializeReadingStrings()
        {
            lstConferences.Columns[0].Text = LanguageManager.GetString("ServerView_ColConference");
            lstConferences.Columns[1].Text = LanguageManager.GetString("ServerView_ColUnread");
        }

        private void Server_UnreadChanged(object sender, EventArgs e)
        {
            // Without a handle BeginInvoke would throw, so events before the handle exists or
            // after disposal are dropped; otherwise the refresh is queued on the UI thread.
            if (IsHandleCreated && !IsDisposed)
                BeginInvoke(new Action(RefreshConferences));
        }

        /// <summary>Lists the conferences with unread texts (priority order) and the current one, with their counts.</summary>
        private void RefreshConferences()
        {
            // If the current conference has no unread texts it is put first, so the user still
            // sees where they are: in conference 5 with unread texts only in 8 and 3, the list
            // becomes 5, 8, 3.
            var confs = server.UnreadConferences.ToList();
            if (server.CurrentConferenceNo != 0 && !confs.Any(c => c.ConfNo == server.CurrentConferenceNo))
                confs.Insert(0, server.MemberConferences[server.CurrentConferenceNo]);
            // BeginUpdate and EndUpdate keep the list from repainting after each cleared or added
            // item.
            lstConferences.BeginUpdate();
            lstConferences.Items.Clear();
            foreach (var conf in confs)
            {
                // The Tag carries the conference number read back by the click handlers and
                // ShownConferences.
                var item = new ListViewItem(new[] { conf.Name, conf.UnreadCount.ToString() }) { Tag = conf.ConfNo };
                if (conf.ConfNo == server.CurrentConferenceNo)
                    item.Font = new Font(lstConferences.Font, FontStyle.Bold);
                lstConferences.Items.Add(item);
                // A status request is sent for every uncached conference on every refresh.
                if (!conf.IsInCache)
                    server.Send(new get_uconf_stat_8 { conference = conf.ConfNo });
            }
            lstConferences.EndUpdate();
        }

        /// <summary>The conferences in the list and their unread counts, as shown.</summary>
        internal IEnumerable<KeyValuePair<uint, string>> ShownConferences
        {
            // Reads the list items, so it gives the counts as of the last refresh and as displayed
            // strings.
            get { return lstConferences.Items.Cast<ListViewItem>().Select(i => new KeyValuePair<uint, string>((uint)i.Tag, i.SubItems[1].Text)); }
        }

        private void RunOnUI(Action action)
        {
            // On the UI thread the action runs at once; from another thread it is queued and this
            // returns before it runs.
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }

        /// <summary>Shows a text and puts it in the history; from any thread (the conference info window calls it from replies).</summary>
        public void SetNewText(uint textNo)
        {
            if (InvokeRequired)
            {
                // Comes back through here on the UI thread with the same number, so the history is
                // only changed there.
                BeginInvoke(new Action<uint>(SetNewText), textNo);
                return;
            }
            // Showing a new text after going back drops the forward history: with 10, 20, 30 and
            // index 0, showing 40 leaves 10, 40 with index 1.
            if (historyIndex < history.Count - 1)
                history.RemoveRange(historyIndex + 1, history.Count - historyIndex - 1);
            history.Add(textNo);
            historyIndex = history.Count - 1;
            ShowText(textNo);
        }

        private void ShowText(uint textNo)
        {
            // Unlike SetNewText this leaves the history alone, which is what back and forward
            // need.
            CurrentTextNo = textNo;
            ShowTextInView(textNo);
            if (IsHandleCreated)
                BeginInvoke(new Action(delegate
                {
                    // Deferred and skipped while the user is typing, so showing a text does not
                    // take the keyboard away from a text being written.
                    if (!mainForm.IsTyping())
                        EnterNavigationMode();
                }));
        }

        public void NavigateBackTextHistory()
        {
            // At index 0, or with an empty history, nothing happens; otherwise the index moves
            // first and then that text is shown.
            if (historyIndex > 0)
                ShowText(history[--historyIndex]);
        }

        public void NavigateForwardTextHistory()
        {
            if (historyIndex < history.Count - 1)
                ShowText(history[++historyIndex]);
        }

        /// <summary>
        /// Space: scrolls the shown text if there is more of it, else shows the next unread text (and
        /// marks it read; texts by morons are skipped if the user area says so), else goes on to the
        /// next conference with unread texts, else shows a marked text of an auto-reviewed mark type.
        /// </summary>
        public void ProcessSpace()
        {
            // True means a page was scrolled, which is all one space does then.
            if (TryScrollText())
                return;
            server.NextUnreadText(next => RunOnUI(delegate
            {
                if (next != 0)
                {
                    // Shown before being marked read, and through SetNewText, so it enters the
                    // history.
                    SetNewText(next);
                    server.MarkAsRead(next);
                    // Fetches up to three other unread texts of the current conference ahead of
                    // time, unless low bandwidth is set.
                    if (!Options.LowBandwidth)
                        foreach (uint coming in server.MemberConferences[server.CurrentConferenceNo].UnreadTexts.Where(t => t != next).Take(3))
                            server.GetCompleteTextAsync(coming, null);
                    SetStatus(string.Format(LanguageManager.GetString("Status_Reading"), next, server.MemberConferences[server.CurrentConferenceNo].Name,
                        server.MemberConferences[server.CurrentConferenceNo].UnreadCount));
                    return;
                }
                // 0 means no conference has unread texts left.
                uint conf = server.NextUnreadConference();
                if (conf != 0)
                    GotoConference(conf);
                else
                    server.NextAutoReviewText(review => RunOnUI(delegate
                    {
                        if (review != 0)
                            SetNewText(review);
                        // With no text left to review the status says there is nothing unread.
                        SetStatus(review != 0 ? string.Format(LanguageManager.GetString("Status_AutoReview"), review) : LanguageManager.GetString("Status_NoUnread"));
                    }));
            }));
        }

        /// <summary>Asks for a text number and shows that text.</summary>
        public void ShowGlobalText()
        {
            AskForText(0);
        }

        /// <summary>Asks for a text number that starts with the digit typed, and shows that text.</summary>
        public void ShowGlobalText(int firstDigit)
        {
            // The typed digit becomes the dialog's start value, so typing 7 opens it showing 7.
            AskForText((uint)firstDigit);
        }

        private void AskForText(uint start)
        {
            new NumericInput(LanguageManager.GetString("ShowText_Title"), LanguageManager.GetString("ShowText_Description"), start, uint.MaxValue,
                number =>
                {
                    // 0 is not a text number and is ignored.
                    if (number == 0)
                        return;
                    // The text's status is fetched before showing it, so a missing or unreadable
                    // text gives the server's error message in the status line instead.
                    var request = new get_text_stat_10 { text_no = (uint)number };
                    request.Complete += delegate { RunOnUI(delegate { if (request.error.isError) SetStatus(SharpKom.Server.Errors.ErrorMessage(request.error)); else SetNewText(request.text_no); }); };
                    server.Send(request);
                }).Show(this);
        }

        /// <summary>Asks for a conference (or letterbox) and goes there.</summary>
        public void GotoConference()
        {
            new ConfPickerDialog(LanguageManager.GetString("GotoConference_Title"), LanguageManager.GetString("GotoConference_Description"),
                confs => GotoConference(confs[0]), server, true, true, false).Show(this);
        }

        public void GotoConference(uint confNo)
        {
            server.ChangeConference(confNo, request => RunOnUI(delegate
            {
                if (request.error.isError)
                {
                    SetStatus(SharpKom.Server.Errors.ErrorMessage(request.error));
                    return;
                }
                var conf = server.MemberConferences[confNo];
                SetStatus(string.Format(LanguageManager.GetString("Status_InConference"), conf.Name, conf.UnreadCount));
                // Refreshing moves the bold row to the new current conference and adds it when it
                // has no unread texts.
                RefreshConferences();
            }));
        }

        private StandardCompletionHandler StatusHandler(string successMessage)
        {
            // The handler reports through its own StatusChanged, which is routed to this view's
            // status line.
            var handler = new StandardCompletionHandler(successMessage, this);
            handler.StatusChanged += SetStatus;
            return handler;
        }

        public void SetAllRead(uint confNo)
        {
            // An unread count of 0 marks every text in the conference read.
            server.SetUnread(confNo, 0, StatusHandler(string.Format(LanguageManager.GetString("Status_AllRead"), server.MemberConferences[confNo].Name)).OnComplete);
        }

        /// <summary>Asks how many of the last texts in the conference are to be unread, and sets that.</summary>
        public void SetUnread(uint confNo)
        {
            var conf = server.MemberConferences[confNo];
            new NumericInput(LanguageManager.GetString("SetUnread_Title"), string.Format(LanguageManager.GetString("SetUnread_Description"), conf.Name),
                (uint)Math.Max(conf.UnreadCount, 0), uint.MaxValue,
                count => server.SetUnread(confNo, (uint)count, StatusHandler(string.Format(LanguageManager.GetString("Status_Unread"), conf.Name, count)).OnComplete)).Show(this);
        }

        public void MarkTextAsUnread(uint textNo)
        {
            // The status line is set at once, without waiting for the server's reply.
            server.MarkAsUnread(textNo);
            SetStatus(string.Format(LanguageManager.GetString("Status_MarkedUnread"), textNo));
        }

        public void MarkTextAsSuspended(uint textNo)
        {
            server.SuspendText(textNo);
            SetStatus(string.Format(LanguageManager.GetString("Status_Suspended"), textNo));
        }

        public void UnsuspendAllConferences()
        {
            server.UnsuspendAll();
            SetStatus(LanguageManager.GetString("Status_Unsuspended"));
        }

        public void GetServerTime()
        {
            var request = new get_time_1();
            request.Complete += delegate
            {
                // Handlers run in the order added: this one writes the time on success; the
                // StandardCompletionHandler added after it reports errors.
                if (!request.error.isError)
                    SetStatus(string.Format(LanguageManager.GetString("Status_ServerTime"), Conversions.ToDateTime(request.response, server.ServerProtocolVersion)));
            };
            request.Complete += new StandardCompletionHandler(null, this).OnComplete;
            server.Send(request);
        }

        /// <summary>Shows the presentation of a conference or person.</summary>
        public void ReviewPresentation(uint confNo)
        {
            var request = new get_conf_stat_10 { conf_no = confNo };
            request.Complete += delegate
            {
                // Errors are left to the StandardCompletionHandler added below.
                if (request.error.isError)
                    return;
                uint presentation = request.response.presentation;
                RunOnUI(delegate
                {
                    // Presentation number 0 means the conference or person has none.
                    if (presentation != 0)
                        SetNewText(presentation);
                    else
                        SetStatus(string.Format(LanguageManager.GetString("Status_NoPresentation"), (string)request.response.name));
                });
            };
            request.Complete += new StandardCompletionHandler(null, this).OnComplete;
            server.Send(request);
        }

        /// <summary>True if the MOTD was registered as read before; registers it otherwise.</summary>
        public bool RegisterMOTDhasRead(uint motdTextNo)
        {
            // HashSet.Add returns false for a number already present, so the first call for a MOTD
            // records it and returns false, later calls return true.
            lock (readMotds)
                return !readMotds.Add(motdTextNo);
        }

        public void FlushTextStatCache(INT32 textNo)
        {
            server.FlushTextStatCache(textNo);
        }
    }
}
