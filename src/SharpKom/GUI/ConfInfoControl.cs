/*
 * Shows one conference, or one person's letterbox, in a tabbed user control and lets the user
 * change it through asynchronous server requests. ShowConference sends a conference-status
 * request. Its completion handler stores the response and fills the name, misc info, presentation,
 * MOTD, aux items and membership tabs, and it fetches person statistics when the conference is a
 * letterbox. Every completion handler re-enters itself on the UI thread through Invoke, detaches
 * itself from the request and then checks the request's error before touching controls. Most
 * editing actions end in allChangeReferencesRequest_Complete, which calls FlushConference to
 * reload the same conference past the cache and redraw everything. SetServer, and SetServerView
 * for navigation, must be called before ShowConference, because nearly every method reads these
 * two fields without checking them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using SharpKom.Server;
using SharpKom.Types;
using SharpKom.Requests;
using WeifenLuo.WinFormsUI.Docking;
using SharpKom.Cache;
using System.Diagnostics;
using WhelkMud.WindowOutput;


namespace SharpKom.GUI
{
    public partial class ConfInfoControl : UserControl
    {
        /// <summary>
        /// The connection used for every request and name lookup. It stays null until SetServer
        /// runs, so ShowConference or any button before that would fail on the first dereference.
        /// </summary>
        private Server.Server server = null;
        /// <summary>
        /// The view used for text navigation and the conference context menu. It is only set
        /// through SetServerView.
        /// </summary>
        private ServerView serverView = null;
        /// <summary>
        /// The conference or person shown now. ShowConference sets it, and FlushConference, the
        /// membership calls and every modify request read it at the moment they run.
        /// </summary>
        private uint currentConfNo = 0;
        /// <summary>
        /// The complete presentation text last loaded. OnFoundValidDiffParentComplete matches
        /// candidate texts against its TextNo and does nothing while it is still null.
        /// </summary>
        private Text currentPresentationText = null;
        /// <summary>
        /// Text number of the loaded presentation, with 0 meaning none. The navigate button reads
        /// it, and when the link box is checked it becomes the comment_to target of a newly saved
        /// presentation.
        /// </summary>
        private uint presentationNo = 0;
        /// <summary>
        /// Text number of the loaded message of the day, with 0 meaning none. The navigate-to-MOTD
        /// button reads it.
        /// </summary>
        private uint MotdNo = 0;
        /// <summary>
        /// Conference names this control has already resolved through getConfName_Complete, keyed
        /// by number. Every read and write happens under a lock on the dictionary itself.
        /// </summary>
        private Dictionary<uint, string> confNameLookup = new Dictionary<uint, string>();
        /// <summary>
        /// Index of the member-list column last sorted. A second click on the same index flips the
        /// sort direction instead of resetting it.
        /// </summary>
        private int sortedColumn = 0;
        private int memberOfSortedColumn = 0;
        /// <summary>
        /// The presentation body exactly as loaded, including the appended fast replies. The save
        /// button and the one-shot subject handler compare the textbox against this to tell a user
        /// edit from the program's own load.
        /// </summary>
        private string originalPresentationText = string.Empty;
        private string originalSubjectText = string.Empty;
        /// <summary>
        /// Type flags from the last conference status. The presentation save path reads its
        /// letterbox flag to choose the personal rather than the conference presentation
        /// conference.
        /// </summary>
        private Extended_Conf_Type_1 confType;
        /// <summary>
        /// The last successful conference-status response. Redraws after name lookups, the picker
        /// dialogs' initial selection and the nice and keep-commented dialogs read from it, and it
        /// is null until the first response arrives.
        /// </summary>
        private Conference_10 lastConference10;
        /// <summary>
        /// Set the first time the Members tab is selected, so that tab's list is requested at most
        /// once per control. Nothing in this class clears it again.
        /// </summary>
        private bool hasRequestedMembers = false;
        /// <summary>
        /// The same once-only guard for the Member of tab.
        /// </summary>
        private bool hasRequestedMemberOf = false;

        /// <summary>
        /// InitializeComponent must run first because the following calls reach into the controls
        /// it creates.
        /// </summary>
        public ConfInfoControl()
        {
            InitializeComponent();
            // Fills the tag combo box before any conference is shown, so the box depends only on
            // the tag enum and not on the server.
            FillAuxItemsList();
            SetColors();
            SetPresentationSubjectHandlerEvents();
        }

        /// <summary>
        /// Adds a second TextChanged handler to the presentation body next to the save-button
        /// toggle wired in the designer. The added handler detaches itself after the first real
        /// edit, so it runs its effect at most once for the life of the control.
        /// </summary>
        private void SetPresentationSubjectHandlerEvents()
        {
            this.txtPresentationArticle.TextChanged += txtPresentationArticle_TextChanged;

        }

        /// <summary>
        /// Makes the two read-only header boxes use the shared background colour from Options.
        /// </summary>
        private void SetColors()
        {
            this.txtConfNo.BackColor = Options.Colors.CommonBackColor;
            this.txtConfName.BackColor = Options.Colors.CommonBackColor;
        }

        /// <summary>
        /// Chains to the parameterless constructor so the controls exist before the server is
        /// attached.
        /// </summary>
        public ConfInfoControl(Server.Server server)
            : this()
        {
            // Reading Handle forces the window handle to be created on the constructing thread.
            // InvokeRequired in later callbacks then compares against that thread instead of
            // returning false for a control without a handle.
            this.Handle.ToString();
            SetServer(server);
        }

        internal void SetServerView(ServerView serverView)
        {
            this.serverView = serverView;
        }

        internal void SetServer(Server.Server server)
        {
            this.Handle.ToString();
            // The per-row updater classes call InvokeRequired and Invoke on this list view, so it
            // needs its own handle on the UI thread as well.
            this.lstMembers.Handle.ToString(); //Create the handle from this form thread

            this.server = server;
        }

        /// <summary>
        /// Lists, by enum name, each Aux_Item_Tags value that AuxItemTypeMap allows on conferences.
        /// btnAddAuxItem_Click turns the chosen name back into a tag with Enum.Parse, so the
        /// entries must stay exact enum names.
        /// </summary>
        private void FillAuxItemsList()
        {
            this.cboAuxTags.Items.Clear();
            foreach (Aux_Item_Tags tag in Enum.GetValues(typeof(Aux_Item_Tags)))
            {
                if (AuxItemTypeMap.IsAuxTypeAllowed((uint)tag, AuxItemTypeMap.AuxItemApplyTo.Conference))
                {
                    string auxTagName = Enum.GetName(typeof(Aux_Item_Tags), tag);
                    this.cboAuxTags.Items.Add(auxTagName);
                }
            }
        }

        /// <summary>
        /// Starts loading a conference and returns at once; the tabs are filled later in
        /// reqGetConfStat_Complete. When the number is the logged-in person's own, the delete
        /// button is relabelled with that person's cached name.
        /// </summary>
        internal void ShowConference(uint confNo)
        {
            if (confNo == server.MyNumber)
            {
                btnDeleteConference.Text = "Delete user " + server.MemberConferences[confNo].Name;
            }
            this.txtConfNo.Text = confNo.ToString();
            this.currentConfNo = confNo;

            // Two handlers share the request. reqGetConfStat_Complete fills the UI and
            // req_Complete_ShowError shows a dialog on failure, and each detaches itself when it
            // runs.
            get_conf_stat_10 get_conf_Request = new get_conf_stat_10();
            get_conf_Request.conf_no = (INT16)confNo;
            get_conf_Request.Complete += new Request.OnComplete(reqGetConfStat_Complete);
            get_conf_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
            server.Send(get_conf_Request);
        }

        /// <summary>
        /// Sends the same request as ShowConference for currentConfNo, but with FlushCache set so
        /// the reply holds the server's current state rather than a cached copy. Every change
        /// handler reaches this through allChangeReferencesRequest_Complete.
        /// </summary>
        internal void FlushConference()
        {
            get_conf_stat_10 get_conf_Request = new get_conf_stat_10();
            get_conf_Request.Info.FlushCache = true;
            get_conf_Request.conf_no = (INT16)currentConfNo;
            get_conf_Request.Complete += new Request.OnComplete(reqGetConfStat_Complete);
            get_conf_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
            server.Send(get_conf_Request);
        }

        /// <summary>
        /// Runs once on the UI thread. When called from another thread it re-invokes itself, and
        /// the else branch keeps the work from running twice.
        /// </summary>
        private void reqGetConfStat_Complete(Request request)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Request.OnComplete(reqGetConfStat_Complete), request);
            }
            else
            {
                // Detaches before the error check, so a failed request also stops calling this
                // handler.
                request.Complete -= reqGetConfStat_Complete;
                if (request.error.isError) { return; }
                get_conf_stat_10 get_conf_Request = request as get_conf_stat_10;
                // Stored before the helper calls below, because name lookups started by
                // ShowMiscInfo and FillAuxItems redraw later from this field.
                lastConference10 = get_conf_Request.response;
                this.confType = get_conf_Request.response.type;
                SetName((string)get_conf_Request.response.name);
                ShowMiscInfo(get_conf_Request.response);
                GetPresentation(get_conf_Request.response.presentation);
                GetMOTD(get_conf_Request.response.msg_of_day);
                FillAuxItems(get_conf_Request.response.aux_items);

                // Membership details come from the local MemberConferences cache, not from this
                // response.
                LoadMembershipInfo(this.currentConfNo);
                // A letterbox conference is a person, so person statistics are fetched. Returning
                // here leaves the Member of and Person stat tabs for the person-stat and
                // membership handlers to add or remove.
                if ((bool)(BOOL)get_conf_Request.response.type.letterbox)
                {
                    GetPersonStat();
                    return;
                }

                // An ordinary conference has no person data, so both person-only tabs are taken
                // out.
                if (tabControl1.TabPages.Contains(tabPageMemberOf))
                {
                    tabControl1.TabPages.Remove(tabPageMemberOf);
                }
                if (tabControl1.TabPages.Contains(tabPagePersonStat))
                {
                    tabControl1.TabPages.Remove(tabPagePersonStat);
                }
            }
        }

        /// <summary>
        /// Asks for the memberships of currentConfNo treated as a person, starting at index 0 and
        /// allowing up to 32767 entries, with read ranges included. MembershipLviUpdater later uses
        /// those ranges to count unread texts.
        /// </summary>
        private void GetMembership()
        {
            get_membership_11 get_membership_Request = new get_membership_11();
            get_membership_Request.person = (INT16)this.currentConfNo;
            get_membership_Request.first = (INT16)0u;
            get_membership_Request.no_of_confs = (INT16)32767u;
            get_membership_Request.want_read_ranges = (BOOL)true;
            get_membership_Request.max_ranges = (INT32)0u;
            get_membership_Request.Complete += new Request.OnComplete(reqGetMembership_Complete);
            server.Send(get_membership_Request);
        }

        /// <summary>
        /// Called only for letterbox conferences. The result lands in reqGetPersonstat_Complete.
        /// </summary>
        private void GetPersonStat()
        {
            get_person_stat_1 get_person_stat_Request = new get_person_stat_1();
            get_person_stat_Request.pers_no = (INT16)this.currentConfNo;
            get_person_stat_Request.Complete += new Request.OnComplete(reqGetPersonstat_Complete);
            server.Send(get_person_stat_Request);
        }

        /// <summary>
        /// Shows the Person stat tab only when the request succeeds and removes it on error. The
        /// text is rebuilt in full from the response each time.
        /// </summary>
        private void reqGetPersonstat_Complete(Request request)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Request.OnComplete(reqGetPersonstat_Complete), request);
            }
            else
            {
                request.Complete -= reqGetPersonstat_Complete;
                // The control can be disposed while the request is in flight, and then nothing may
                // be touched.
                if (this.IsDisposed) { return; }

                if (request.error.isError)
                {
                    if (tabControl1.TabPages.Contains(tabPagePersonStat))
                    {
                        tabControl1.TabPages.Remove(tabPagePersonStat);
                    }
                    return;
                }

                if (!tabControl1.TabPages.Contains(tabPagePersonStat))
                {
                    tabControl1.TabPages.Add(tabPagePersonStat);
                }

                get_person_stat_1 get_person_stat_Request = request as get_person_stat_1;

                Person_1 person_stat = get_person_stat_Request.response;

                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Privileges:");
                sb.AppendLine(string.Format("  {0}", GetPersonPrivbits(person_stat.privileges)));
                sb.AppendLine("Flags:");
                sb.AppendLine(string.Format("  {0}", GetPersonStatFlags(person_stat.flags)));
                sb.AppendLine("Last login:");
                // Protocol time values are turned into DateTime through Conversions with the
                // server's protocol version.
                sb.AppendLine(string.Format("  {0}", Conversions.ToDateTime(person_stat.last_login, server.ServerProtocolVersion)));
                sb.AppendLine("User area:");
                sb.AppendLine(string.Format("  {0}", person_stat.user_area));
                sb.AppendLine("Total time present:");
                // Splits seconds present into whole days plus a time of day, then counts years as
                // blocks of 365 days. For example, 40,000,000 seconds is 462 days and 23:06:40,
                // shown as "1 Y 97 D 23:06:40".
                TimeSpan timespan = TimeSpan.FromSeconds((uint)person_stat.total_time_present);
                int totalDays = timespan.Days;
                timespan = timespan.Subtract(TimeSpan.FromDays(totalDays));
                sb.AppendLine(string.Format("  {0} Y {1} D {2}", totalDays / 365, totalDays % 365, timespan.ToString()));
                sb.AppendLine("Sessions:");
                sb.AppendLine(string.Format("  {0}", person_stat.sessions));
                sb.AppendLine("Created lines:");
                sb.AppendLine(string.Format("  {0}", person_stat.created_lines));
                sb.AppendLine("Created bytes:");
                sb.AppendLine(string.Format("  {0}", person_stat.created_bytes));
                sb.AppendLine("Read texts:");
                sb.AppendLine(string.Format("  {0}", person_stat.read_texts));
                sb.AppendLine("No of text fetches:");
                sb.AppendLine(string.Format("  {0}", person_stat.no_of_text_fetches));
                sb.AppendLine("Created persons:");
                sb.AppendLine(string.Format("  {0}", person_stat.created_persons));
                sb.AppendLine("Created conferences:");
                sb.AppendLine(string.Format("  {0}", person_stat.created_confs));
                sb.AppendLine("First created local number:");
                sb.AppendLine(string.Format("  {0}", person_stat.first_created_local_no));
                sb.AppendLine("Number of created texts:");
                sb.AppendLine(string.Format("  {0}", person_stat.no_of_created_texts));
                sb.AppendLine("Number of marked texts:");
                sb.AppendLine(string.Format("  {0}", person_stat.no_of_marks));
                sb.AppendLine("Number of conferences where member:");
                sb.AppendLine(string.Format("  {0}", person_stat.no_of_confs));
                this.txtPersonStat.Text = sb.ToString();
            }
        }

        /// <summary>
        /// Joins the set privilege bits with commas in a fixed order, for example "wheel,admin". It
        /// returns an empty string when no bit is set.
        /// </summary>
        private string GetPersonPrivbits(Priv_Bits_1 privBits)
        {
            List<string> privList = new List<string>();
            if ((bool)(BOOL)privBits.wheel) { privList.Add("wheel"); }
            if ((bool)(BOOL)privBits.admin) { privList.Add("admin"); }
            if ((bool)(BOOL)privBits.statistic) { privList.Add("statistic"); }
            if ((bool)(BOOL)privBits.create_pers) { privList.Add("create_pers"); }
            if ((bool)(BOOL)privBits.create_conf) { privList.Add("create_conf"); }
            if ((bool)(BOOL)privBits.change_name) { privList.Add("change_name"); }
            if (privList.Count == 0) { return string.Empty; }
            return string.Join(",", privList.ToArray());
        }

        /// <summary>
        /// Same pattern as GetPersonPrivbits, with unread_is_secret as the one flag checked.
        /// </summary>
        private string GetPersonStatFlags(Personal_Flags_1 flags)
        {
            List<string> flagList = new List<string>();
            if ((bool)(BOOL)flags.unread_is_secret) { flagList.Add("unread_is_secret"); }
            if (flagList.Count == 0) { return string.Empty; }
            return string.Join(",", flagList.ToArray());
        }

        /// <summary>
        /// Fills the Member of list with placeholder text first. It then starts one
        /// MembershipLviUpdater per row, and each updater fills in names and unread counts as their
        /// replies arrive.
        /// </summary>
        private void reqGetMembership_Complete(Request request)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Request.OnComplete(reqGetMembership_Complete), request);
            }
            else
            {
                request.Complete -= reqGetMembership_Complete;
                // The control may have been disposed while the membership request was in flight.
                if (this.IsDisposed) { return; }

                if (request.error.isError)
                {
                    if (tabControl1.TabPages.Contains(tabPageMemberOf))
                    {
                        tabControl1.TabPages.Remove(tabPageMemberOf);
                    }
                    return;
                }


                // On success the tab is re-added if an earlier error or a non-letterbox load
                // removed it.
                if (!tabControl1.TabPages.Contains(tabPageMemberOf))
                {
                    tabControl1.TabPages.Add(tabPageMemberOf);
                }

                get_membership_11 get_membership_Request = request as get_membership_11;
                lstMemberOf.Items.Clear();

                List<ListViewItem> lviList = new List<ListViewItem>();
                // One shared counter for all rows, so the Unread column header shows the running
                // total across conferences.
                UnreadUpdater unreadUpdater = new UnreadUpdater(colMemberOfUnreads);
                foreach (Membership_11 membership in get_membership_Request.response)
                {
                    // Column order is conference, last read, priority, type, added by, added at
                    // and unread. MembershipLviUpdater writes sub-items 4 and 6, and
                    // SetMemberOfListViewComparer picks comparers by these indices.
                    ListViewItem lvi = new ListViewItem("[" + membership.conference + "]");
                    lvi.Tag = membership;
                    lvi.SubItems.Add(Conversions.ToDateTime(membership.last_time_read, server.ServerProtocolVersion).ToString());
                    lvi.SubItems.Add(membership.priority.ToString());
                    lvi.SubItems.Add(GetMembershipTypeFlags(membership.type));
                    // An added_by of 0 still adds two empty sub-items, so the unread column stays
                    // at index 6 on every row.
                    if ((uint)membership.added_by == 0u)
                    {
                        lvi.SubItems.Add("");
                        lvi.SubItems.Add("");
                    }
                    else
                    {
                        lvi.SubItems.Add("[...]");
                        lvi.SubItems.Add(Conversions.ToDateTime(membership.added_at, server.ServerProtocolVersion).ToString());
                    }
                    lvi.SubItems.Add("...");

                    lviList.Add(lvi);
                }
                // Rows are added to the list before the updaters start. The updaters' callbacks
                // discard results while lvi.ListView is null.
                lstMemberOf.Items.AddRange(lviList.ToArray());
                foreach (ListViewItem lvi in lviList)
                {
                    // The updater is not stored. The delegates it registers on its requests keep
                    // it reachable until they complete.
                    new MembershipLviUpdater(server, lvi, lvi.Tag as Membership_11, unreadUpdater);
                }

                tabPageMemberOf.Text = "Member of (" + lviList.Count + ")";
            }
        }

        /// <summary>
        /// Requests up to 32767 members from index 0. Unlike the other requests, the error handler
        /// is attached before the data handler.
        /// </summary>
        private void GetMembers()
        {
            get_members_10 get_members_Request = new get_members_10();
            get_members_Request.conf = (INT16)this.currentConfNo;
            get_members_Request.first = (INT16)0u;
            get_members_Request.no_of_members = (INT16)32767u;
            get_members_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
            get_members_Request.Complete += new Request.OnComplete(reqGetMembers_Complete);
            server.Send(get_members_Request);
        }

        private void reqGetMembers_Complete(Request request)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Request.OnComplete(reqGetMembers_Complete), request);
            }
            else
            {
                request.Complete -= reqGetMembers_Complete;
                if (request.error.isError) { return; }

                get_members_10 get_members_Request = request as get_members_10;
                OnGetMembers(get_members_Request.response);
            }
        }

        /// <summary>
        /// Builds the Members rows with columns member, type, added by and added time. LviUpdater
        /// later overwrites column 0 and sub-item 2 with names.
        /// </summary>
        private void OnGetMembers(ARRAY<Member_10> members)
        {
            if (this.IsDisposed) { return; }

            this.lstMembers.Items.Clear();

            List<ListViewItem> lviList = new List<ListViewItem>();
            foreach (Member_10 member in members)
            {
                ListViewItem lvi = new ListViewItem("[" + member.member + "]");
                lvi.Tag = member;
                lvi.SubItems.Add(GetMembershipTypeFlags(member.type));
                // When added_by is 0, empty sub-items keep the column count the same, so the date
                // comparer on column 3 always finds a cell.
                if ((uint)member.added_by == 0u)
                {
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add("");
                }
                else
                {
                    lvi.SubItems.Add("[...]");
                    lvi.SubItems.Add(Conversions.ToDateTime(member.added_at, server.ServerProtocolVersion).ToString());
                }
                lviList.Add(lvi);
            }

            this.lstMembers.Items.AddRange(lviList.ToArray());

            foreach (ListViewItem lvi in lviList)
            {
                new LviUpdater(server, lvi, lvi.Tag as Member_10);
            }

            this.tabPageMembers.Text = "Members (" + lviList.Count + ")";
        }

        /// <summary>
        /// A text number of 0 means no presentation. The fields are cleared, and the article's own
        /// TextChanged handler ignores this because the text is empty.
        /// </summary>
        private void GetPresentation(INT32 textNo)
        {

            if ((uint)textNo == 0u)
            {
                presentationNo = 0u;
                this.txtPresentationSubject.Text = "";
                this.txtPresentationArticle.Text = "";
                return;
            }
            presentationNo = (uint)textNo;

            get_text_1 get_Text = new get_text_1();
            get_Text.text = textNo;
            get_Text.start_char = (INT32)0u;
            // Asks for characters 0 through int.MaxValue, which covers the whole text.
            get_Text.end_char = (INT32)2147483647u;
            get_Text.Complete += new Request.OnComplete(getConfPresentation_Complete);
            server.Send(get_Text);
        }

        /// <summary>
        /// Mirrors GetPresentation for the message of the day. Here the reply is parsed directly in
        /// getMOTD_Complete with no second fetch.
        /// </summary>
        private void GetMOTD(INT32 textNo)
        {

            if ((uint)textNo == 0)
            {
                MotdNo = 0;
                this.txtMOTDSubject.Text = "";
                this.txtMOTDArticle.Text = "";
                return;
            }

            MotdNo = (uint)textNo;

            get_text_1 get_Text = new get_text_1();
            get_Text.text = textNo;
            get_Text.start_char = (INT32)0u;
            get_Text.end_char = (INT32)2147483647u;
            get_Text.Complete += new Request.OnComplete(getMOTD_Complete);
            server.Send(get_Text);
        }

        /// <summary>
        /// The get_text reply serves only to confirm the text is readable. The full Text object,
        /// with fast replies, is fetched through GetCompleteTextAsync using the same number.
        /// </summary>
        private void getConfPresentation_Complete(Request request)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Request.OnComplete(getConfPresentation_Complete), request);
            }
            else
            {
                request.Complete -= getConfPresentation_Complete;
                if (request.error.isError)
                {
                    presentationNo = 0;
                    this.txtPresentationSubject.Text = "";
                    this.txtPresentationArticle.Text = "";
                }
                else
                {
                    get_text_1 get_Text = request as get_text_1;
                    this.server.GetCompleteTextAsync(get_Text.text, OnGetCompletePresentationText);
                }
            }
        }

        /// <summary>
        /// Fills the presentation tab from the complete text. The original subject and body are
        /// stored before the textboxes are assigned, so the TextChanged handlers this assignment
        /// fires see the loaded text and neither enable saving nor replace the subject.
        /// </summary>
        private void OnGetCompletePresentationText(Text text)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new TextCollection.OnTextUpdated(OnGetCompletePresentationText), text);
            }
            else
            {
                try
                {
                    this.currentPresentationText = text;
                    this.originalSubjectText = text.Subject;
                    this.txtPresentationSubject.Text = text.Subject;
                    this.originalPresentationText = text.TextContent + GetFastRepliesText(text);
                    this.txtPresentationArticle.Text = this.originalPresentationText;
                    // Clears any comparison left from an earlier presentation before DiffChecker
                    // reports a parent text through OnFoundValidDiffParentComplete.
                    this.txtPresentationArticle.SetCompareText("", ExtendedRichTextBox.VisualDiffMode.NoCheck);
                    new DiffChecker(server, text, OnFoundValidDiffParentComplete);
                }
                catch (ObjectDisposedException oe)
                {
                    // These two exception types raised while updating the controls are logged and
                    // swallowed, and they break into the debugger only when one is attached.
                    SharpKomLog.Log("Handled:" + Environment.NewLine + oe.ToString());
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                }
                catch (InvalidOperationException ioe)
                {
                    SharpKomLog.Log("Handled:" + Environment.NewLine + ioe.ToString());
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                }
            }
        }

        /// <summary>
        /// Gets a candidate earlier text from DiffChecker and shows a diff against it only if that
        /// text lists the current presentation in a commented_in entry, meaning the presentation
        /// was written as a comment to it.
        /// </summary>
        private void OnFoundValidDiffParentComplete(Text text)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new TextCollection.OnTextUpdated(OnFoundValidDiffParentComplete), text);
                return;
            }

            Text compText = this.currentPresentationText;
            // A null here means no presentation has finished loading, so there is nothing to
            // compare.
            if (compText == null) { return; }

            bool textIsComment = false;

            // Every misc-info entry is checked. Any one commented_in entry equal to the current
            // text number is enough.
            foreach (Misc_Info_1 misc in text.Misc_Info)
            {
                Misc_Info_1.commented_in comNumber = misc.Item as Misc_Info_1.commented_in;
                if (comNumber != null)
                {
                    if ((uint)comNumber.Item == compText.TextNo)
                    {
                        textIsComment = true;
                    }
                }
            }

            if (!textIsComment) { return; }

            try
            {
                // The comparison text is built the same way as the displayed text, body plus fast
                // replies, so the two line up for the append-diff view.
                txtPresentationArticle.SetCompareText(text.TextContent + GetFastRepliesText(text), ExtendedRichTextBox.VisualDiffMode.AppendDiff);
                // When ShowDiffmarkersByDefault is off, the comparison text is still stored, but
                // the mode is set back to NoCheck.
                if (Options.ShowDiffmarkersByDefault == false)
                {
                    txtPresentationArticle.LastDetectedDiffMode = ExtendedRichTextBox.VisualDiffMode.NoCheck;
                }
            }
            catch (ObjectDisposedException oe)
            {
                SharpKomLog.Log("Handled:" + Environment.NewLine + oe.ToString());
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }
            catch (InvalidOperationException ioe)
            {
                SharpKomLog.Log("Handled:" + Environment.NewLine + ioe.ToString());
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }
        }

        /// <summary>
        /// Appends one block per fast-reply aux item, formatted as a blank line, "---", "Fast reply
        /// by NAME, sent at TIME:" and the data. An item with no fast replies gives an empty
        /// string, so the displayed body equals TextContent.
        /// </summary>
        private string GetFastRepliesText(Text completeText)
        {
            StringBuilder rtbTextSb = new StringBuilder();
            foreach (Aux_Item_10 aux in completeText.Fast_Replies)
            {

                // An uncached creator triggers a name request with no completion handler. The name
                // on the next line is read from the cache as it stands at that moment.
                if (!server.MemberConferences[(uint)aux.creator].IsInCache)
                {
                    get_uconf_stat_8 getUConfStat = new get_uconf_stat_8();
                    getUConfStat.conference = aux.creator;
                    server.Send(getUConfStat);
                }
                rtbTextSb.AppendLine();
                rtbTextSb.AppendLine("---");
                rtbTextSb.AppendLine(string.Format("Fast reply by {0}, sent at {1}:", server.MemberConferences[(uint)aux.creator].Name, Conversions.ToDateTime(aux.created_at, server.ServerProtocolVersion)));
                rtbTextSb.AppendLine(aux.data.ToString());
            }

            return rtbTextSb.ToString();
        }

        /// <summary>
        /// Splits the raw text data into subject and body with the Cache.Text helpers. An error
        /// clears both fields and resets MotdNo.
        /// </summary>
        private void getMOTD_Complete(Request request)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Request.OnComplete(getMOTD_Complete), request);
            }
            else
            {
                request.Complete -= getMOTD_Complete;
                if (request.error.isError)
                {
                    MotdNo = 0;
                    this.txtMOTDSubject.Text = "";
                    this.txtMOTDArticle.Text = "";
                }
                else
                {
                    get_text_1 get_Text = request as get_text_1;
                    this.txtMOTDSubject.Text = Cache.Text.SubjectFromTextData((string)get_Text.response);
                    this.txtMOTDArticle.Text = Cache.Text.TextContentFromTextData((string)get_Text.response);
                }
            }
        }

        /// <summary>
        /// Rebuilds the Misc tab as label and value lines. Names come through
        /// GetConfNameOrSendRequest, whose replies call this method again with lastConference10.
        /// </summary>
        private void ShowMiscInfo(Conference_10 conference_10)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Creation time:");
            sb.AppendLine(string.Format("  {0}", Conversions.ToDateTime(conference_10.creation_time, server.ServerProtocolVersion)));
            sb.AppendLine("Creator:");
            sb.AppendLine(string.Format("  [{0}] {1}", conference_10.creator, GetConfNameOrSendRequest((uint)conference_10.creator)));
            sb.AppendLine("Type:");
            sb.AppendLine(string.Format("  {0}", GetConfTypeFlags(conference_10.type)));
            sb.AppendLine("First local no:");
            sb.AppendLine(string.Format("  {0}", conference_10.first_local_no));
            sb.AppendLine("Last written:");
            sb.AppendLine(string.Format("  {0}", Conversions.ToDateTime(conference_10.last_written, server.ServerProtocolVersion)));
            sb.AppendLine("Msg of day:");
            sb.AppendLine(string.Format("  {0}", conference_10.msg_of_day));
            sb.AppendLine("Days to keep articles (nice):");
            sb.AppendLine(string.Format("  {0}", conference_10.nice));
            sb.AppendLine("Keep commented:");
            sb.AppendLine(string.Format("  {0}", conference_10.keep_commented));
            sb.AppendLine("No of members:");
            sb.AppendLine(string.Format("  {0}", conference_10.no_of_members));
            sb.AppendLine("No of text:");
            sb.AppendLine(string.Format("  {0}", conference_10.no_of_texts));
            sb.AppendLine("Permitted submitters:");
            sb.AppendLine(string.Format("  [{0}] {1}", conference_10.permitted_submitters, GetConfNameOrSendRequest((uint)conference_10.permitted_submitters)));
            sb.AppendLine("Super conf:");
            sb.AppendLine(string.Format("  [{0}] {1}", conference_10.super_conf, GetConfNameOrSendRequest((uint)conference_10.super_conf)));
            sb.AppendLine("Supervisor:");
            sb.AppendLine(string.Format("  [{0}] {1}", conference_10.supervisor, GetConfNameOrSendRequest((uint)conference_10.supervisor)));

            this.txtMiscInfo.Text = sb.ToString();
        }

        private void SetName(string confName)
        {
            this.txtConfName.Text = confName;
        }
        /// <summary>
        /// Rebuilds the aux-item list with columns tag, data, creator, created at, flags and
        /// inherit limit. lstAuxItems_MouseClick joins these same cells for copying.
        /// </summary>
        private void FillAuxItems(ARRAY<Aux_Item_10> auxItems)
        {
            // Can run from a late name reply after the control is gone, so a disposed list is left
            // alone.
            if (this.lstAuxItems.IsDisposed) { return; }
            this.lstAuxItems.Items.Clear();

            List<ListViewItem> lviList = new List<ListViewItem>();
            foreach (Aux_Item_10 item in auxItems)
            {
                ListViewItem lvi = new ListViewItem(item.TagAsEnum.ToString());
                lvi.Tag = item;
                lvi.SubItems.Add((string)item.data);
                lvi.SubItems.Add(GetConfNameOrSendRequest((uint)item.creator));
                lvi.SubItems.Add(Conversions.ToDateTime(item.created_at, server.ServerProtocolVersion).ToString());

                lvi.SubItems.Add(GetAuxItemFlags(item.flags));
                lvi.SubItems.Add(((uint)item.inherit_limit).ToString());
                lviList.Add(lvi);
            }
            lstAuxItems.Items.AddRange(lviList.ToArray());
            // Sizes the columns to their new contents after every refill.
            lstAuxItems.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        private string GetAuxItemFlags(Aux_Item_Flags_10 auxItemFlags)
        {
            List<string> flagList = new List<string>();
            if ((bool)(BOOL)auxItemFlags.deleted) { flagList.Add("deleted"); }
            if ((bool)(BOOL)auxItemFlags.inherit) { flagList.Add("inherit"); }
            if ((bool)(BOOL)auxItemFlags.secret) { flagList.Add("secret"); }
            if ((bool)(BOOL)auxItemFlags.hide_creator) { flagList.Add("hide-creator"); }
            if ((bool)(BOOL)auxItemFlags.dont_garb) { flagList.Add("dont-garb"); }
            if (flagList.Count == 0) { return "<none>"; }
            return string.Join(",", flagList.ToArray());

        }

        /// <summary>
        /// Joins the set membership bits with commas, for example "passive,secret". Both member
        /// lists use it for their Type column.
        /// </summary>
        private string GetMembershipTypeFlags(Membership_Type_10 membershipType)
        {
            List<string> flagList = new List<string>();
            if ((bool)(BOOL)membershipType.invitation) { flagList.Add("invitation"); }
            if ((bool)(BOOL)membershipType.passive) { flagList.Add("passive"); }
            if ((bool)(BOOL)membershipType.secret) { flagList.Add("secret"); }
            if ((bool)(BOOL)membershipType.passive_message_invert) { flagList.Add("passive-message-invert"); }
            if (flagList.Count == 0) { return string.Empty; }
            return string.Join(",", flagList.ToArray());
        }

        /// <summary>
        /// Joins the set conference type bits with commas for the Misc tab, or returns an empty
        /// string when none is set.
        /// </summary>
        private string GetConfTypeFlags(Extended_Conf_Type_1 confType)
        {
            List<string> flagList = new List<string>();
            if ((bool)(BOOL)confType.rd_prot) { flagList.Add("rd-prot"); }
            if ((bool)(BOOL)confType.original) { flagList.Add("original"); }
            if ((bool)(BOOL)confType.secret) { flagList.Add("secret"); }
            if ((bool)(BOOL)confType.letterbox) { flagList.Add("letterbox"); }
            if ((bool)(BOOL)confType.allow_anonymous) { flagList.Add("allow-anonymous"); }
            if ((bool)(BOOL)confType.forbid_secret) { flagList.Add("forbid-secret"); }
            if (flagList.Count == 0) { return string.Empty; }
            return string.Join(",", flagList.ToArray());
        }

        /// <summary>
        /// Returns a display name at once. A number this control has resolved before comes from
        /// confNameLookup. Otherwise, when the cache lacks it and the number is above 0, a lookup
        /// is started, and the cache's current name is returned meanwhile.
        /// </summary>
        private string GetConfNameOrSendRequest(uint confNo)
        {
            lock (confNameLookup)
            {
                if (confNameLookup.ContainsKey(confNo))
                {
                    return confNameLookup[confNo];
                }
            }

            // Number 0 is never requested. Its cached name is returned as it is.
            if (!server.MemberConferences[confNo].IsInCache && confNo > 0)
            {
                get_uconf_stat_8 getUconfStat = new get_uconf_stat_8();
                getUconfStat.conference = (INT16)confNo;
                getUconfStat.Complete += new Request.OnComplete(getConfName_Complete);
                server.Send(getUconfStat);
            }

            return server.MemberConferences[confNo].Name;
        }

        /// <summary>
        /// Records the resolved name and redraws Misc and Aux items from lastConference10. Because
        /// the name is now in confNameLookup, the redraw finds it locally and does not request it
        /// again.
        /// </summary>
        private void getConfName_Complete(Request request)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Request.OnComplete(getConfName_Complete), request);
                return;
            }
            request.Complete -= getConfName_Complete;
            get_uconf_stat_8 getReq = request as get_uconf_stat_8;
            lock (confNameLookup)
            {
                confNameLookup[(uint)getReq.conference] = server.MemberConferences[(uint)getReq.conference].Name;
            }
            ShowMiscInfo(lastConference10);
            FillAuxItems(lastConference10.aux_items);
        }

        /// <summary>
        /// Builds one aux item from the form and sends it to the conference in a modify request
        /// with an empty delete list. The conference is reloaded when the request completes.
        /// </summary>
        private void btnAddAuxItem_Click(object sender, EventArgs e)
        {
            Aux_Item_Input_10 aux_item = new Aux_Item_Input_10();
            if (cboAuxTags.SelectedItem != null)
            {
                // A selected entry is an enum name, so Enum.Parse turns it back into a tag value.
                aux_item.TagAsEnum = (Aux_Item_Tags)Enum.Parse(typeof(Aux_Item_Tags), this.cboAuxTags.SelectedItem.ToString());
            }
            else
            {
                try
                {
                    // Free text must be an unsigned number. For example, "abc" or an empty box
                    // raises FormatException, and "-1" raises OverflowException, each ending with
                    // a message.
                    aux_item.tag = (INT32)uint.Parse(this.cboAuxTags.Text);
                }
                catch (FormatException)
                {
                    MessageBox.Show("Invalid tag");
                    return;
                }
                catch (OverflowException)
                {
                    MessageBox.Show("Out of range tag value");
                    return;
                }
            }
            
            if (AuxItemTypeMap.IsAuxTypeAllowed((uint)aux_item.tag, AuxItemTypeMap.AuxItemApplyTo.Conference) == false)
            {
                // Tags that AuxItemTypeMap does not allow on conferences can still be sent after
                // confirmation. The default button is No.
                if (MessageBox.Show(
                        "The Aux-Item-Tag should not be used with texts, do you want to try anyway?",
                        "Aux-Item not allowed",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    return;
                }
            }

            aux_item.data = (HOLLERITH)this.txtAuxData.Text;
            aux_item.flags = new Aux_Item_Flags_10();
            // Flags are looked up by item text, so the five lstAuxFlags entries must keep the
            // exact names used below, or the indexer throws KeyNotFoundException.
            Dictionary<String, bool> checkedFlags = new Dictionary<string, bool>();
            foreach (ListViewItem lvi in this.lstAuxFlags.Items)
            {
                checkedFlags[lvi.Text] = lvi.Checked;
            }
            aux_item.flags.deleted = new BIT(checkedFlags["deleted"]);
            aux_item.flags.inherit = new BIT(checkedFlags["inherit"]);
            aux_item.flags.secret = new BIT(checkedFlags["secret"]);
            aux_item.flags.hide_creator = new BIT(checkedFlags["hide-creator"]);
            aux_item.flags.dont_garb = new BIT(checkedFlags["dont-garb"]);
            aux_item.flags.reserved2 = new BIT(false);
            aux_item.flags.reserved3 = new BIT(false);
            aux_item.flags.reserved4 = new BIT(false);
            // The NumericUpDown keeps its default range of 0 to 100 because the designer sets no
            // maximum.
            aux_item.inherit_limit = (INT32)(uint)this.numAuxInheritLevel.Value;

            modify_conf_info_10 modify_conf_info_Request = new modify_conf_info_10();
            modify_conf_info_Request.conf = (INT16)currentConfNo;
            modify_conf_info_Request.delete = (ARRAY<INT32>)new INT32[] { };
            modify_conf_info_Request.add = (ARRAY<Aux_Item_Input_10>)new Aux_Item_Input_10[] { aux_item };
            modify_conf_info_Request.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
            modify_conf_info_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
            server.Send(modify_conf_info_Request);
        }

        /// <summary>
        /// Shared error reporter for many requests. It detaches itself and shows the server's error
        /// text in a dialog titled with the client name.
        /// </summary>
        private void req_Complete_ShowError(Request request)
        {
            request.Complete -= req_Complete_ShowError;
            if (request.error.isError)
            {
                MessageBox.Show(Server.Errors.ErrorMessage(request.error), Server.Server.client_name);
            }
        }

        /// <summary>
        /// Reloads the conference after the request finishes, whether it succeeded or failed, so
        /// the tabs show what the server now holds.
        /// </summary>
        private void allChangeReferencesRequest_Complete(Request request)
        {
            request.Complete -= allChangeReferencesRequest_Complete;
            FlushConference();
        }

        /// <summary>
        /// Pressing Delete removes only the first selected aux item, identified by the aux_no
        /// stored in its Tag, through a modify request with an empty add list.
        /// </summary>
        private void lstAuxItems_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && lstAuxItems.SelectedItems.Count > 0)
            {
                modify_conf_info_10 modify_conf_info_Request = new modify_conf_info_10();
                modify_conf_info_Request.conf = (INT16)currentConfNo;
                modify_conf_info_Request.delete = (ARRAY<INT32>)new INT32[] { (lstAuxItems.SelectedItems[0].Tag as Aux_Item_10).aux_no };
                modify_conf_info_Request.add = (ARRAY<Aux_Item_Input_10>)new Aux_Item_Input_10[] { };
                modify_conf_info_Request.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
                modify_conf_info_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
                server.Send(modify_conf_info_Request);
            }
        }

        private void btnNavigateToPresentation_Click(object sender, EventArgs e)
        {
            serverView.SetNewText(presentationNo);
        }

        /// <summary>
        /// Starts a chain: fetch the conference status, re-set the current presentation as a
        /// permission probe, read server info, create the new text, set it as the presentation, and
        /// reload.
        /// </summary>
        private void btnCreatePresentation_Click(object sender, EventArgs e)
        {
            //Check if we have permission to change presentation in the conference.
            get_conf_stat_10 getConfPermissionCheck = new get_conf_stat_10();
            getConfPermissionCheck.conf_no = (INT16)this.currentConfNo;
            getConfPermissionCheck.Complete += new Request.OnComplete(getConfstatForPermissionCheck_Complete);
            server.Send(getConfPermissionCheck);
        }

        /// <summary>
        /// A failed status lookup ends the chain quietly, since no error handler is attached to
        /// that request.
        /// </summary>
        private void getConfstatForPermissionCheck_Complete(Request request)
        {
            request.Complete -= getConfstatForPermissionCheck_Complete;
            if (!request.error.isError)
            {
                get_conf_stat_10 getconf_request = request as get_conf_stat_10;
                // Re-sets the presentation number the conference already has. The server's answer
                // shows whether the user may change it, and nothing changes in the conference.
                set_presentation_1 setPresentationCheckPermission = new set_presentation_1();
                setPresentationCheckPermission.conf_no = getconf_request.conf_no;
                setPresentationCheckPermission.text_no = getconf_request.response.presentation;
                setPresentationCheckPermission.Complete += new Request.OnComplete(setPresentationForPermissionCheck_Complete);
                server.Send(setPresentationCheckPermission);
            }
        }

        private void setPresentationForPermissionCheck_Complete(Request request)
        {
            request.Complete -= setPresentationForPermissionCheck_Complete;
            if (request.error.isError)
            {
                if (request.error.ErrorCodeAsEnum == Request.Error.Lyskom_Error_Codes.PERMISSION_DENIED)
                {
                    MessageBox.Show("Permission denied, can not change presentation if not owner of conference or super user", Server.Server.client_name);
                }
                else
                {
                    MessageBox.Show(Server.Errors.ErrorMessage(request.error), Server.Server.client_name);
                }
                return;
            }


            //Check if we need to link to the old presentation or not
            GetPresentationConference();
        }

        /// <summary>
        /// Server info holds the conference and person presentation conferences, which become the
        /// new text's recipient.
        /// </summary>
        private void GetPresentationConference()
        {
            get_info_10 get_Request = new get_info_10();
            get_Request.Complete += new Request.OnComplete(reqGetPresentationConference_Complete);
            get_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
            server.Send(get_Request);
        }

        /// <summary>
        /// Builds and sends the new presentation text once the recipient is known.
        /// </summary>
        private void reqGetPresentationConference_Complete(Request request)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Request.OnComplete(reqGetPresentationConference_Complete), request);
            }
            else
            {
                request.Complete -= reqGetPresentationConference_Complete;
                if (request.error.isError)
                {
                    return;
                }

                get_info_10 get_infoRequest = request as get_info_10;

                uint conferencePresentationNo = (uint)get_infoRequest.response.conf_pres_conf;

                //Is this a letterbox?
                if (this.confType != null && (bool)(BOOL)this.confType.letterbox == true)
                {
                    //Then we need to look at personal presentation conference
                    conferencePresentationNo = (uint)get_infoRequest.response.pers_pres_conf;
                }

                string subject = txtPresentationSubject.Text;
                // Windows line breaks are sent as bare "\n", so "a\r\nb" becomes "a\nb".
                string text = txtPresentationArticle.Text.Replace(Environment.NewLine, "\n");

                // A whitespace-only subject or body counts as empty. The default button is Cancel.
                if (subject.Trim().Length == 0 || text.Trim().Length == 0)
                {
                    DialogResult dr = MessageBox.Show("Subject or text is empty, do you want to send the message anyway?", "Empty message", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    if (dr == DialogResult.Cancel)
                    {
                        return;
                    }
                }

                //miscinfo = recpt
                Misc_Info_1.recipient recipient = new Misc_Info_1.recipient(); recipient.Item = (INT16)conferencePresentationNo;
                Misc_Info_1 minfo = new Misc_Info_1();
                minfo.Item = recipient;

                List<Misc_Info_1> miList = new List<Misc_Info_1>();
                miList.Add(minfo);

                //is a comment to the old presentation, if there is one
                if (chkLinkToOldPresentation.Checked && presentationNo != 0)
                {
                    Misc_Info_1 minfo2 = new Misc_Info_1();
                    Misc_Info_1.comment_to comment = new Misc_Info_1.comment_to();
                    comment.Item = (INT32)presentationNo;
                    minfo2.Item = comment;
                    miList.Add(minfo2);
                }

                //Make a content type tag
                List<Aux_Item_Input_10> auxList = new List<Aux_Item_Input_10>();
                Aux_Item_Input_10 contentType = new Aux_Item_Input_10();
                contentType.TagAsEnum = Aux_Item_Tags.content_type;
                contentType.data = (HOLLERITH)"text/plain;charset=iso-8859-1";
                contentType.flags = new Aux_Item_Flags_10(false);
                contentType.inherit_limit = (INT32)0u;
                auxList.Add(contentType);


                //Make a generator tag

                Aux_Item_Input_10 generatorType = new Aux_Item_Input_10();
                generatorType.TagAsEnum = Aux_Item_Tags.generator;
                generatorType.data = (HOLLERITH)string.Format("{0} {1}", Server.Server.client_name, Server.Server.client_version);
                generatorType.flags = new Aux_Item_Flags_10(false);
                generatorType.inherit_limit = (INT32)0u;
                auxList.Add(generatorType);




                create_text_10 create_text_Request = new create_text_10();

                // The subject travels as the first line of the text body.
                create_text_Request.text = (HOLLERITH)(subject + "\n" + text);
                create_text_Request.misc_info = (ARRAY<Misc_Info_1>)miList;
                create_text_Request.aux_items = (ARRAY<Aux_Item_Input_10>)auxList;

                create_text_Request.Complete += new Request.OnComplete(reqCreatePresentationText_Complete);
                create_text_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
                server.Send(create_text_Request);

            }
        }

        /// <summary>
        /// The reply carries the new text's number, which becomes the presentation of the
        /// conference shown when the reply arrives. The following reload then fetches and displays
        /// it.
        /// </summary>
        private void reqCreatePresentationText_Complete(Request request)
        {
            request.Complete -= reqCreatePresentationText_Complete;
            if (request.error.isError) { return; }
            //Finally, set the new presentation
            create_text_10 create_text_Request = request as create_text_10;

            set_presentation_1 set_presentation_Request = new set_presentation_1();
            set_presentation_Request.conf_no = (INT16)this.currentConfNo;
            set_presentation_Request.text_no = create_text_Request.response;
            set_presentation_Request.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
            set_presentation_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
            server.Send(set_presentation_Request);
        }

        /// <summary>
        /// Shared by the Members and Member of lists. The row's Tag type decides whether the member
        /// or the conference number is looked up, and the conference's presentation is then opened.
        /// </summary>
        private void lstMembers_ItemActivate(object sender, EventArgs e)
        {
            Member_10 member = (sender as ListView).SelectedItems[0].Tag as Member_10;
            Membership_11 membership = (sender as ListView).SelectedItems[0].Tag as Membership_11;
            if (member == null && membership == null) { return; }
            get_conf_stat_10 get_conf_Request = new get_conf_stat_10();
            if (member != null)
            {
                get_conf_Request.conf_no = member.member;
            }
            else
            {
                get_conf_Request.conf_no = membership.conference;
            }
            get_conf_Request.Complete += new Request.OnComplete(getActivatedMemberStat_Complete);
            server.Send(get_conf_Request);
        }

        /// <summary>
        /// Opens the presentation only when the conference has one, meaning a non-zero number.
        /// </summary>
        private void getActivatedMemberStat_Complete(Request request)
        {
            request.Complete -= getActivatedMemberStat_Complete;
            if (request.error.isError) { return; }
            get_conf_stat_10 get_conf_Request = request as get_conf_stat_10;

            if ((uint)get_conf_Request.response.presentation != 0)
            {
                serverView.SetNewText((uint)get_conf_Request.response.presentation);
            }
        }

        /// <summary>
        /// Also serves the membership tab's leave button and Deny invitation. It first calls
        /// SetNewText(0) on the view, then removes the logged-in person from the current
        /// conference.
        /// </summary>
        private void btnLeaveConference_Click(object sender, EventArgs e)
        {

            serverView.SetNewText(0);

            sub_member_1 leaveRequest = new sub_member_1();
            leaveRequest.conf_no = (INT16)currentConfNo;
            leaveRequest.pers_no = (INT16)server.MyNumber;
            leaveRequest.Complete += new Request.OnComplete(req_Complete_ShowError);
            leaveRequest.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
            server.Send(leaveRequest);
        }

        /// <summary>
        /// Opens a non-modal picker with the current super conference preselected. The callback
        /// acts only when exactly one conference is chosen.
        /// </summary>
        private void btnSetSuperConf_Click(object sender, EventArgs e)
        {
            ConfPickerDialog confPicker = new ConfPickerDialog(
                LanguageManager.GetString("SetSuperConference_Title"),
                string.Format(
                    LanguageManager.GetString("SetSuperConference_Description"),
                    currentConfNo, server.MemberConferences[currentConfNo].Name),
                    (uint[] confNumbers) =>
                    {
                        if (confNumbers.Length == 1)
                        {
                            set_super_conf_1 set_sc_Request = new set_super_conf_1();
                            set_sc_Request.conf_no = (INT16)this.currentConfNo;
                            set_sc_Request.super_conf = (INT16)confNumbers[0];
                            set_sc_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
                            set_sc_Request.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
                            server.Send(set_sc_Request);
                        }
                    },
                    server,
                    true,
                    true,
                    false);
            if (this.lastConference10 != null)
            {
                confPicker.SetInitConferences((uint)lastConference10.super_conf);
            }
            confPicker.Show(this);

        }

        /// <summary>
        /// Same picker flow as the super conference. The chosen number goes into the request's
        /// admin field.
        /// </summary>
        private void btnSetSupervisor_Click(object sender, EventArgs e)
        {
            ConfPickerDialog confPicker = new ConfPickerDialog(
                LanguageManager.GetString("SetSupervisor_Title"),
                string.Format(
                    LanguageManager.GetString("SetSupervisor_Description"),
                    currentConfNo, server.MemberConferences[currentConfNo].Name),
                    (uint[] confNumbers) =>
                    {
                        if (confNumbers.Length == 1)
                        {
                            set_supervisor_1 set_cs_Request = new set_supervisor_1();
                            set_cs_Request.conf_no = (INT16)this.currentConfNo;
                            set_cs_Request.admin = (INT16)confNumbers[0];
                            set_cs_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
                            set_cs_Request.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
                            server.Send(set_cs_Request);
                        }
                    },
                    server,
                    true,
                    true,
                    false);
            if (this.lastConference10 != null)
            {
                confPicker.SetInitConferences((uint)lastConference10.supervisor);
            }
            confPicker.Show(this);

        }

        /// <summary>
        /// Asks for confirmation, worded for a user when the conference is the logged-in person's
        /// own, with No as the default. Only the error handler is attached, so no reload follows.
        /// </summary>
        private void btnDeleteConference_Click(object sender, EventArgs e)
        {
            string txt = string.Format("Do you really want to delete conference {0}?\nThis is permanent.", server.MemberConferences[currentConfNo].Name);
            string caption = "Delete conference";
            if (server.MyNumber == currentConfNo)
            {
                txt = string.Format("Do you really want to delete user {0}?\nThis is permanent.", server.MemberConferences[currentConfNo].Name);
                caption = "Delete user";
            }

            if (MessageBox.Show(txt,
                caption,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                delete_conf_1 delete_conf_Request = new delete_conf_1();
                delete_conf_Request.conf = (INT16)currentConfNo;
                delete_conf_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
                server.Send(delete_conf_Request);
            }
        }

        /// <summary>
        /// Opens a non-modal text input prefilled with the cached name. The entered string goes to
        /// SetNewConfName.
        /// </summary>
        private void btnChangeConfName_Click(object sender, EventArgs e)
        {
            StringInput textInput = new StringInput(
                LanguageManager.GetString("StringInput_ChangeConfName_Title"),
                string.Format(LanguageManager.GetString("StringInput_ChangeConfName_Description"), server.MemberConferences[currentConfNo].Name, currentConfNo),
                server.MemberConferences[currentConfNo].Name,
                (string s) =>
                {
                    SetNewConfName(s);
                });

            textInput.Show(this);
        }

        /// <summary>
        /// Handlers run in subscription order: error dialog, conference reload, then a flush of the
        /// cached name.
        /// </summary>
        private void SetNewConfName(string s)
        {
            change_name_1 change_name_Request = new change_name_1();
            change_name_Request.conference = (INT16)this.currentConfNo;
            change_name_Request.new_name = (HOLLERITH)s;
            change_name_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
            change_name_Request.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
            change_name_Request.Complete += new Request.OnComplete(requestChangeName_Complete);
            server.Send(change_name_Request);
        }

        /// <summary>
        /// Re-fetches the renamed conference past the cache so MemberConferences returns the new
        /// name. No handler is attached to this fetch.
        /// </summary>
        private void requestChangeName_Complete(Request request)
        {
            request.Complete -= requestChangeName_Complete;
            if (request.error.isError)
            {
                return;
            }
            change_name_1 change_name_Request = request as change_name_1;
            get_uconf_stat_8 get_stat_Request = new get_uconf_stat_8();
            get_stat_Request.Info.FlushCache = true;
            get_stat_Request.conference = change_name_Request.conference;
            server.Send(get_stat_Request);
        }

        /// <summary>
        /// Starts the MOTD save chain: server info gives motd_conf as the recipient, then the text
        /// is created and set as the conference's MOTD.
        /// </summary>
        private void btnSaveMOTD_Click(object sender, EventArgs e)
        {
            get_info_10 get_Request = new get_info_10();
            get_Request.Complete += new Request.OnComplete(reqGetMOTDConference_Complete);
            get_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
            server.Send(get_Request);
        }

        /// <summary>
        /// Same build as the presentation save, but with no comment link to the previous MOTD.
        /// </summary>
        private void reqGetMOTDConference_Complete(Request request)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Request.OnComplete(reqGetMOTDConference_Complete), request);
            }
            else
            {
                request.Complete -= reqGetMOTDConference_Complete;
                if (request.error.isError)
                {
                    return;
                }

                get_info_10 get_infoRequest = request as get_info_10;

                uint motdConfNo = (uint)get_infoRequest.response.motd_conf;

                string subject = txtMOTDSubject.Text;
                string text = txtMOTDArticle.Text.Replace(Environment.NewLine, "\n");

                if (subject.Trim().Length == 0 || text.Trim().Length == 0)
                {
                    DialogResult dr = MessageBox.Show("Subject or text is empty, do you want to send the message anyway?", "Empty message", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    if (dr == DialogResult.Cancel)
                    {
                        return;
                    }
                }

                //miscinfo = recpt
                Misc_Info_1.recipient recipient = new Misc_Info_1.recipient(); recipient.Item = (INT16)motdConfNo;
                Misc_Info_1 minfo = new Misc_Info_1();
                minfo.Item = recipient;
                List<Misc_Info_1> miList = new List<Misc_Info_1>();
                miList.Add(minfo);


                //Make a content type tag
                List<Aux_Item_Input_10> auxList = new List<Aux_Item_Input_10>();
                Aux_Item_Input_10 contentType = new Aux_Item_Input_10();
                contentType.TagAsEnum = Aux_Item_Tags.content_type;
                contentType.data = (HOLLERITH)"text/plain;charset=iso-8859-1";
                contentType.flags = new Aux_Item_Flags_10(false);
                contentType.inherit_limit = (INT32)0u;
                auxList.Add(contentType);


                //Make a generator tag
                Aux_Item_Input_10 generatorType = new Aux_Item_Input_10();
                generatorType.TagAsEnum = Aux_Item_Tags.generator;
                generatorType.data = (HOLLERITH)string.Format("{0} {1}", Server.Server.client_name, Server.Server.client_version);
                generatorType.flags = new Aux_Item_Flags_10(false);
                generatorType.inherit_limit = (INT32)0u;
                auxList.Add(generatorType);


                create_text_10 create_text_Request = new create_text_10();

                create_text_Request.text = (HOLLERITH)(subject + "\n" + text);
                create_text_Request.misc_info = (ARRAY<Misc_Info_1>)miList;
                create_text_Request.aux_items = (ARRAY<Aux_Item_Input_10>)auxList;

                create_text_Request.Complete += new Request.OnComplete(reqCreateMOTDText_Complete);
                create_text_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
                server.Send(create_text_Request);

            }
        }

        /// <summary>
        /// Sets the created text as the MOTD of currentConfNo and reloads.
        /// </summary>
        private void reqCreateMOTDText_Complete(Request request)
        {
            request.Complete -= reqCreateMOTDText_Complete;
            if (request.error.isError) { return; }
            //Finally, set the new MOTD
            create_text_10 create_text_Request = request as create_text_10;

            set_etc_motd_1 set_etc_motd_Request = new set_etc_motd_1();
            set_etc_motd_Request.conf_no = (INT16)this.currentConfNo;
            set_etc_motd_Request.text_no = create_text_Request.response;
            set_etc_motd_Request.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
            set_etc_motd_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
            server.Send(set_etc_motd_Request);
        }

        private void btnNavigateToMOTD_Click(object sender, EventArgs e)
        {
            serverView.SetNewText(MotdNo);
        }

        /// <summary>
        /// Setting text number 0 removes the message of the day, and the reload then clears the
        /// MOTD tab.
        /// </summary>
        private void btnRemoveMOTD_Click(object sender, EventArgs e)
        {
            set_etc_motd_1 set_etc_motd_Request = new set_etc_motd_1();
            set_etc_motd_Request.conf_no = (INT16)this.currentConfNo;
            set_etc_motd_Request.text_no = (INT32)0u;
            set_etc_motd_Request.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
            set_etc_motd_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
            server.Send(set_etc_motd_Request);
        }

        /// <summary>
        /// Fills one Members row asynchronously: the member's name into column 0 and, when added_by
        /// is non-zero, the adder's name into sub-item 2.
        /// </summary>
        private class LviUpdater
        {
            private Server.Server server;
            private ListViewItem lvi;
            private Member_10 member;
            public LviUpdater(Server.Server server, ListViewItem lvi, Member_10 member)
            {
                this.server = server;
                this.lvi = lvi;
                this.member = member;

                GetMemberName(server, (uint)member.member, reqLviMemberName_Complete);
                if ((uint)member.added_by > 0u)
                {
                    GetMemberName(server, (uint)member.added_by, reqLviAddedName_Complete);
                }
            }

            private void GetMemberName(Server.Server server, uint memberNo, Request.OnComplete completeEvent)
            {
                get_uconf_stat_8 getMemberInfo = new get_uconf_stat_8();
                getMemberInfo.conference = (INT16)memberNo;
                getMemberInfo.Complete += completeEvent;
                server.Send(getMemberInfo);
            }

            /// <summary>
            /// A row taken off its list has a null ListView. There is then no control to marshal
            /// through, so the handler detaches and drops the reply.
            /// </summary>
            private void reqLviMemberName_Complete(Request request)
            {
                if (this.lvi.ListView == null) { request.Complete -= reqLviMemberName_Complete; return; }
                if (this.lvi.ListView.InvokeRequired)
                {
                    this.lvi.ListView.Invoke(new Request.OnComplete(reqLviMemberName_Complete), request);
                    return;
                }
                request.Complete -= reqLviMemberName_Complete;
                // On error the "[n]" placeholder stays.
                if (request.error.isError) { return; }
                get_uconf_stat_8 get_uconf_stat_Request = request as get_uconf_stat_8;
                this.lvi.Text = (string)get_uconf_stat_Request.response.name;
            }

            private void reqLviAddedName_Complete(Request request)
            {

                if (this.lvi.ListView == null) { request.Complete -= reqLviAddedName_Complete; return; }
                if (this.lvi.ListView.InvokeRequired)
                {
                    this.lvi.ListView.Invoke(new Request.OnComplete(reqLviAddedName_Complete), request);
                    return;
                }
                request.Complete -= reqLviAddedName_Complete;
                if (request.error.isError) { return; }
                get_uconf_stat_8 get_uconf_stat_Request = request as get_uconf_stat_8;
                this.lvi.SubItems[2].Text = (string)get_uconf_stat_Request.response.name;
            }
        }


        /// <summary>
        /// Keeps one running total for the whole Member of list and writes it into the Unread
        /// header. A zero is ignored, so the header keeps its designer text until the first
        /// non-zero count. Counts of 3 then 5 show "3 Unread" and then "8 Unread".
        /// </summary>
        private class UnreadUpdater
        {
            private uint unreads = 0;
            private ColumnHeader unreadHeader;
            public UnreadUpdater(ColumnHeader unreadHeader)
            {
                this.unreadHeader = unreadHeader;
            }

            public void AddUnreads(uint addNoUnreads)
            {
                if (addNoUnreads > 0)
                {
                    unreads += addNoUnreads;
                    unreadHeader.Text = unreads + " Unread";
                }
            }
        }

        /// <summary>
        /// Fills one Member of row through up to three requests: the conference name into column 0,
        /// the unread count into column 6, and the adder's name into column 4 when added_by is
        /// non-zero.
        /// </summary>
        private class MembershipLviUpdater
        {
            private Server.Server server;
            private ListViewItem lvi;
            private Membership_11 membership;
            private UnreadUpdater unreadUpdater;
            public MembershipLviUpdater(Server.Server server, ListViewItem lvi, Membership_11 membership, UnreadUpdater unreadUpdater)
            {
                this.server = server;
                this.lvi = lvi;
                this.membership = membership;
                this.unreadUpdater = unreadUpdater;
                GetConfName(server, (uint)membership.conference, reqLviConfName_Complete);
                GetConfUnread(server, (uint)membership.conference);
                if ((uint)membership.added_by > 0u)
                {
                    GetConfName(server, (uint)membership.added_by, reqLviAddedName_Complete);
                }
            }

            private void GetConfName(Server.Server server, uint memberNo, Request.OnComplete completeEvent)
            {
                get_uconf_stat_8 getMemberInfo = new get_uconf_stat_8();
                getMemberInfo.conference = (INT16)memberNo;
                getMemberInfo.Complete += completeEvent;
                server.Send(getMemberInfo);
            }

            /// <summary>
            /// Flushes the cache so highest_local_no reflects texts written since the cache was
            /// filled.
            /// </summary>
            private void GetConfUnread(Server.Server server, uint confNo)
            {
                get_uconf_stat_8 getMemberInfo = new get_uconf_stat_8();
                getMemberInfo.Info.FlushCache = true;
                getMemberInfo.conference = (INT16)confNo;
                getMemberInfo.Complete += new Request.OnComplete(reqUnreadConfStat_Complete);
                server.Send(getMemberInfo);
            }

            /// <summary>
            /// Unread count is highest_local_no minus the size of each inclusive read range. With
            /// highest 100 and ranges 1 to 40 and 45 to 60, that is 100 − 40 − 16 = 44.
            /// </summary>
            private void reqUnreadConfStat_Complete(Request request)
            {
                if (this.lvi.ListView == null) { request.Complete -= reqUnreadConfStat_Complete; return; }
                if (this.lvi.ListView.InvokeRequired)
                {
                    this.lvi.ListView.Invoke(new Request.OnComplete(reqUnreadConfStat_Complete), request);
                    return;
                }
                request.Complete -= reqUnreadConfStat_Complete;
                if (request.error.isError) { return; }
                get_uconf_stat_8 get_uconf_stat_Request = request as get_uconf_stat_8;

                uint confUnreads = (uint)get_uconf_stat_Request.response.highest_local_no;
                foreach (Read_Range_11 range in this.membership.read_ranges)
                {
                    confUnreads -= ((uint)range.last_read - (uint)range.first_read) + 1;
                }

                lvi.SubItems[6].Text = confUnreads.ToString();

                // Counted in the header total only when passive XOR passive_message_invert is
                // false. A passive membership without invert is left out, while a passive one with
                // invert is counted.
                if (!((bool)(BOOL)membership.type.passive ^ (bool)(BOOL)membership.type.passive_message_invert))
                {
                    this.unreadUpdater.AddUnreads(confUnreads);
                }

            }

            private void reqLviConfName_Complete(Request request)
            {
                if (this.lvi.ListView == null) { request.Complete -= reqLviConfName_Complete; return; }
                if (this.lvi.ListView.InvokeRequired)
                {
                    this.lvi.ListView.Invoke(new Request.OnComplete(reqLviConfName_Complete), request);
                    return;
                }
                request.Complete -= reqLviConfName_Complete;
                if (request.error.isError) { return; }
                get_uconf_stat_8 get_uconf_stat_Request = request as get_uconf_stat_8;
                this.lvi.Text = (string)get_uconf_stat_Request.response.name;
            }

            private void reqLviAddedName_Complete(Request request)
            {
                if (this.lvi.ListView == null) { request.Complete -= reqLviAddedName_Complete; return; }
                if (this.lvi.ListView.InvokeRequired)
                {
                    this.lvi.ListView.Invoke(new Request.OnComplete(reqLviAddedName_Complete), request);
                    return;
                }
                request.Complete -= reqLviAddedName_Complete;
                if (request.error.isError) { return; }
                get_uconf_stat_8 get_uconf_stat_Request = request as get_uconf_stat_8;
                this.lvi.SubItems[4].Text = (string)get_uconf_stat_Request.response.name;
            }
        }
        /// <summary>
        /// Clicking the sorted column flips the direction. Another column starts ascending, and the
        /// comparer is rebuilt before sorting.
        /// </summary>
        private void lstMembers_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == sortedColumn)
            {
                // Reverse the current sort direction for this column.
                if (lstMembers.Sorting == SortOrder.Ascending)
                {
                    lstMembers.Sorting = SortOrder.Descending;
                }
                else
                {
                    lstMembers.Sorting = SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                // Set the sort order to ascending by default.
                lstMembers.Sorting = SortOrder.Ascending;
                sortedColumn = e.Column;
            }
            SetMemberListViewComparer();
            // Perform the sort with these new sort options.
            lstMembers.Sort();
        }
        /// <summary>
        /// Only the Added time column, index 3, compares as dates. The rest, including the name
        /// placeholders, compare as strings.
        /// </summary>
        private void SetMemberListViewComparer()
        {
            switch (sortedColumn)
            {
                case 3:
                    this.lstMembers.ListViewItemSorter = new ListViewItemDateComparer(sortedColumn, lstMembers.Sorting);
                    break;
                default:
                    this.lstMembers.ListViewItemSorter = new ListViewStringComparer(sortedColumn, lstMembers.Sorting);
                    break;
            }
        }

        /// <summary>
        /// Right-click handler for both lists. It finds the row under the pointer by its bounds,
        /// takes the number from the Tag (0 when the Tag is neither type), and shows the main
        /// form's context menu with the cached membership state.
        /// </summary>
        private void lstMembers_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                foreach (ListViewItem lvi in (sender as ListView).Items)
                {
                    if (lvi.Bounds.Contains(e.Location))
                    {
                        uint confNumber = 0;
                        if (lvi.Tag is Member_10)
                        {
                            confNumber = (uint)(lvi.Tag as Member_10).member;
                        }
                        else if (lvi.Tag is Membership_11)
                        {
                            confNumber = (uint)(lvi.Tag as Membership_11).conference;
                        }
                        serverView.GetMainForm.ShowConfContextMenu(sender, e.Location, confNumber, server.MemberConferences[confNumber].IsMember);
                        return;
                    }
                }

            }
        }

        /// <summary>
        /// Fills My Membership from the local cache. Invitation buttons and the label colour are
        /// reset first, because the same control is reused for other conferences.
        /// </summary>
        private void LoadMembershipInfo(uint confNo)
        {
            Cache.Cache.MemberConference membership = server.MemberConferences[confNo];

            //Reset tabpage
            btnAcceptInvitation.Visible = false;
            btnDenyInvitation.Visible = false;
            lblInivtedBy.BackColor = System.Drawing.Color.Transparent;

            if (membership.IsMember)
            {
                // Priority must fit the control's 0 to 255 range and Where its 0 to 32768 range,
                // or NumericUpDown throws ArgumentOutOfRangeException.
                numMembershipPrio.Value = membership.Priority;
                numMembershipWhere.Value = membership.Where;
                this.chkMembershipInvitation.Checked = (bool)(BOOL)membership.MemberShipType.invitation;
                this.chkMembershipPassive.Checked = (bool)(BOOL)membership.MemberShipType.passive;
                this.chkMembershipSecret.Checked = (bool)(BOOL)membership.MemberShipType.secret;
                this.chkMembershipPassiveMessageInvert.Checked = (bool)(BOOL)membership.MemberShipType.passive_message_invert;
                UpdatePassiveMessageInvertText();
                this.btnMembershipAddConf.Text = "Update this membership";
                lblIsMember.Text = "You are member of this conference";

                FillAddedByLabel(membership.AddedBy);

                if ((bool)(BOOL)membership.MemberShipType.invitation == true)
                {
                    // Same colour as the designer's default background for this label.
                    lblInivtedBy.BackColor = System.Drawing.Color.FromArgb(0xFF, 0x80, 0x80);
                    btnAcceptInvitation.Visible = true;
                    btnDenyInvitation.Visible = true;
                }
                // The label shows for an open invitation or when someone other than the logged-in
                // person added the membership. A membership you added yourself keeps it hidden.
                lblInivtedBy.Visible = ((bool)(BOOL)membership.MemberShipType.invitation || (membership.AddedBy != 0 && membership.AddedBy != server.MyNumber));
            }
            else
            {
                this.btnMembershipAddConf.Text = "Add this conference";
                lblIsMember.Text = "You are NOT member of this conference";
                lblInivtedBy.Visible = false;
            }

            // When not a member, the checkboxes and numbers keep their previous values. Only the
            // labels, button text and this enabled state change.
            this.btnMembershipLeaveConference.Enabled = membership.IsMember;
        }

        /// <summary>
        /// Shows 0 as unknown and your own number as yourself. Any other number shows its cached
        /// name, then requests the real name to replace it.
        /// </summary>
        private void FillAddedByLabel(uint persNo)
        {
            if (persNo == 0)
            {
                this.lblInivtedBy.Text = "Invited by unknown";
            }
            else if (persNo == server.MyNumber)
            {
                this.lblInivtedBy.Text = "Invited by myself";
            }
            else
            {
                this.lblInivtedBy.Text = "Invited by " + server.MemberConferences[persNo].Name;

                get_uconf_stat_8 getConferenceName = new get_uconf_stat_8();
                getConferenceName.conference = (INT16)persNo;
                getConferenceName.Complete += new Request.OnComplete(reqGetAddedByName_Complete);
                server.Send(getConferenceName);
            }
        }

        /// <summary>
        /// On error the cached name stays, with the error code's enum name on a second line.
        /// </summary>
        private void reqGetAddedByName_Complete(Request request)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Request.OnComplete(reqGetAddedByName_Complete), request);
            }
            else
            {
                request.Complete -= reqGetAddedByName_Complete;
                get_uconf_stat_8 getConf = request as get_uconf_stat_8;
                if (request.error.isError)
                {
                    this.lblInivtedBy.Text = "Invited by " + server.MemberConferences[(uint)getConf.conference].Name + Environment.NewLine + "Error: " + request.error.ErrorCodeAsEnum.ToString();
                }
                else
                {
                    this.lblInivtedBy.Text = "Invited by " + (string)getConf.response.name;
                }

            }
        }

        /// <summary>
        /// Adds or updates your own membership from the tab's current values, with all reserved
        /// bits cleared. The conference is reloaded afterwards.
        /// </summary>
        private void btnMembershipAddConf_Click(object sender, EventArgs e)
        {
            add_member_10 add_member_Request = new add_member_10();
            add_member_Request.conf_no = (INT16)currentConfNo;
            add_member_Request.pers_no = (INT16)server.MyNumber;
            // Priority is sent as an 8-bit value, which the numeric control's 0 to 255 range fits.
            add_member_Request.priority = (INT8)(uint)numMembershipPrio.Value;
            add_member_Request.where = (INT16)(uint)numMembershipWhere.Value;
            add_member_Request.type = new Membership_Type_10();

            add_member_Request.type.invitation = new BIT(this.chkMembershipInvitation.Checked);
            add_member_Request.type.passive = new BIT(this.chkMembershipPassive.Checked);
            add_member_Request.type.secret = new BIT(this.chkMembershipSecret.Checked);
            add_member_Request.type.passive_message_invert = new BIT(this.chkMembershipPassiveMessageInvert.Checked);
            add_member_Request.type.reserved2 = new BIT(false);
            add_member_Request.type.reserved3 = new BIT(false);
            add_member_Request.type.reserved4 = new BIT(false);
            add_member_Request.type.reserved5 = new BIT(false);
            add_member_Request.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
            add_member_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
            server.Send(add_member_Request);
        }
        /// <summary>
        /// Same toggle as lstMembers_ColumnClick, with its own column state for the Member of list.
        /// </summary>
        private void lstMemberOf_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == memberOfSortedColumn)
            {
                // Reverse the current sort direction for this column.
                if (lstMemberOf.Sorting == SortOrder.Ascending)
                {
                    lstMemberOf.Sorting = SortOrder.Descending;
                }
                else
                {
                    lstMemberOf.Sorting = SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                // Set the sort order to ascending by default.
                lstMemberOf.Sorting = SortOrder.Ascending;
                memberOfSortedColumn = e.Column;
            }
            SetMemberOfListViewComparer();
            // Perform the sort with these new sort options.
            lstMemberOf.Sort();
        }
        /// <summary>
        /// Last time read (1) and Added at (5) compare as dates, Priority (2) and Unread (6) as
        /// integers, and the remaining columns as strings.
        /// </summary>
        private void SetMemberOfListViewComparer()
        {
            switch (memberOfSortedColumn)
            {
                case 1:
                case 5:
                case 7:
                    this.lstMemberOf.ListViewItemSorter = new ListViewItemDateComparer(memberOfSortedColumn, lstMemberOf.Sorting);
                    break;
                case 2:
                case 6:
                    this.lstMemberOf.ListViewItemSorter = new ListViewItemIntComparer(memberOfSortedColumn, lstMemberOf.Sorting);
                    break;
                default:
                    this.lstMemberOf.ListViewItemSorter = new ListViewStringComparer(memberOfSortedColumn, lstMemberOf.Sorting);
                    break;
            }
        }

        /// <summary>
        /// Lets outside callers open a specific tab. Selecting it fires tabControl1_Selected like a
        /// click does.
        /// </summary>
        internal void ShowMOTDtab()
        {
            this.tabControl1.SelectedTab = tabPageMOTD;
        }

        internal void ShowMyMembershipTab()
        {
            this.tabControl1.SelectedTab = tabPageMyMembership;
        }

        /// <summary>
        /// Fetches the large member lists only when their tab is first shown. The flags keep later
        /// visits from repeating the request.
        /// </summary>
        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage == tabPageMembers && !hasRequestedMembers)
            {
                GetMembers();
                hasRequestedMembers = true;
            }
            if (e.TabPage == tabPageMemberOf && !hasRequestedMemberOf)
            {
                GetMembership();
                hasRequestedMemberOf = true;
            }
        }

        /// <summary>
        /// Opens a non-modal picker. One chosen person is added with only the invitation bit set,
        /// priority 100 and where 0.
        /// </summary>
        private void btnInviteUser_Click(object sender, EventArgs e)
        {
            ConfPickerDialog cpd = new ConfPickerDialog(
                LanguageManager.GetString("InviteUser_Title"),
                string.Format(LanguageManager.GetString("InviteUser_Description"), server.MemberConferences[currentConfNo].Name),
                (uint[] result) =>
                {
                    if (result.Length == 1)
                    {
                        add_member_10 add_member_Request = new add_member_10();
                        add_member_Request.conf_no = (INT16)currentConfNo;
                        add_member_Request.pers_no = (INT16)result[0];
                        add_member_Request.priority = (INT8)100u;
                        add_member_Request.where = (INT16)0u;
                        add_member_Request.type = new Membership_Type_10();

                        add_member_Request.type.invitation = new BIT(true);
                        add_member_Request.type.passive = new BIT(false);
                        add_member_Request.type.passive_message_invert = new BIT(false);
                        add_member_Request.type.secret = new BIT(false);
                        add_member_Request.type.reserved2 = new BIT(false);
                        add_member_Request.type.reserved3 = new BIT(false);
                        add_member_Request.type.reserved4 = new BIT(false);
                        add_member_Request.type.reserved5 = new BIT(false);

                        add_member_Request.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
                        add_member_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
                        server.Send(add_member_Request);
                    }
                },
                    server,
                    true,
                    false,
                    false);
            cpd.Show(this);
        }

        /// <summary>
        /// Accepting clears the invitation box and re-submits the membership with the other current
        /// values unchanged.
        /// </summary>
        private void btnAcceptInvitation_Click(object sender, EventArgs e)
        {
            chkMembershipInvitation.Checked = false;
            btnMembershipAddConf_Click(sender, e);
        }

        /// <summary>
        /// Denying an invitation does the same as leaving the conference.
        /// </summary>
        private void btnDenyInvitation_Click(object sender, EventArgs e)
        {
            btnLeaveConference_Click(sender, e);
        }

        /// <summary>
        /// The designer starts the delete button disabled. Once enabled here, nothing in this class
        /// disables it again.
        /// </summary>
        private void btnUnlockCritical_Click(object sender, EventArgs e)
        {
            btnDeleteConference.Enabled = true;
        }

        /// <summary>
        /// Prefilled with the last loaded nice value, with an upper limit of uint.MaxValue. The
        /// entered decimal goes through uint to the protocol's INT32.
        /// </summary>
        private void btnSetNice_Click(object sender, EventArgs e)
        {
            NumericInput numInput = new NumericInput(
                "Set nice value for " + server.MemberConferences[currentConfNo].Name,
                "Set the number of days to keep articles in this conference",
                (uint)lastConference10.nice,
                uint.MaxValue,
                (decimal d) =>
                {
                    set_garb_nice_1 set_nice_Request = new set_garb_nice_1();
                    set_nice_Request.conf_no = (INT16)currentConfNo;
                    set_nice_Request.nice = (INT32)(uint)d;
                    set_nice_Request.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
                    set_nice_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
                    server.Send(set_nice_Request);
                });
            numInput.Show(this);
        }

        /// <summary>
        /// Same flow as btnSetNice_Click, for the keep-commented value.
        /// </summary>
        private void btnSetKeepCommented_Click(object sender, EventArgs e)
        {
            NumericInput numInput = new NumericInput(
                "Set keep-commented value for " + server.MemberConferences[currentConfNo].Name,
                "Set the number of days to keep articles in this conference after they are commented",
                (uint)lastConference10.keep_commented,
                uint.MaxValue,
                (decimal d) =>
                {
                    set_keep_commented_10 set_kc_Request = new set_keep_commented_10();
                    set_kc_Request.conf_no = (INT16)currentConfNo;
                    set_kc_Request.keep_commented = (INT32)(uint)d;
                    set_kc_Request.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
                    set_kc_Request.Complete += new Request.OnComplete(req_Complete_ShowError);
                    server.Send(set_kc_Request);
                });
            numInput.Show(this);
            
        }

        /// <summary>
        /// Both copy menu items share this handler. The text to copy sits in the clicked item's
        /// Tag, which lstAuxItems_MouseClick set when the menu opened.
        /// </summary>
        private void copyAuxItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Clipboard.Clear();
            Clipboard.SetText((sender as ToolStripMenuItem).Tag.ToString());
        }

        /// <summary>
        /// Right-click on a row prepares both menu items. Data gets the raw aux data, and Complete
        /// gets all cells joined with ", ". A row showing tag X with cells "a" and "b" copies as
        /// "X, a, b".
        /// </summary>
        private void lstAuxItems_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                foreach (ListViewItem lvi in (sender as ListView).Items)
                {
                    if (lvi.Bounds.Contains(e.Location))
                    {
                        Aux_Item_10 data = lvi.Tag as Aux_Item_10;
                        copyAuxItemdataToolStripMenuItem.Tag = data.data;
                        copyCompleteAuxItemToolStripMenuItem.Tag = lvi.Text;
                        for (int i = 1; i < lvi.SubItems.Count; i++)
                        {
                            ListViewItem.ListViewSubItem subItem = lvi.SubItems[i];
                            copyCompleteAuxItemToolStripMenuItem.Tag = (copyCompleteAuxItemToolStripMenuItem.Tag as string) + ", " + subItem.Text;
                        }
                        auxItemsContextMenu.Show(this.lstAuxItems, e.Location);
                        return;
                    }
                }

            }
        }




        /// <summary>
        /// On the first edit that leaves a non-empty body different from the loaded text, the
        /// subject is replaced with your own name.
        /// </summary>
        private void txtPresentationArticle_TextChanged(object sender, EventArgs e)
        {
            //Check if text contains something
            if (this.txtPresentationArticle.Text.Length == 0) { return; }
            //Check if text has changed from default value
            if (this.txtPresentationArticle.Text == originalPresentationText) { return; }

            //Once activated we only want it to be activated once
            this.txtPresentationArticle.TextChanged -= txtPresentationArticle_TextChanged;

            txtPresentationSubject.Text = server.MyName;
        }

        /// <summary>
        /// Saving is enabled only while the subject or the body differs from the text loaded from
        /// the server.
        /// </summary>
        private void presentationChangeToggleSave_TextChanged(object sender, EventArgs e)
        {
            btnCreatePresentation.Enabled =
                this.txtPresentationArticle.Text != originalPresentationText ||
                this.txtPresentationSubject.Text != originalSubjectText;
        }

        /// <summary>
        /// Opens a fixed help page through the shell's default handler for web addresses.
        /// </summary>
        private void btnWiki_Click(object sender, EventArgs e)
        {
            Process.Start("https://wiki.example/index.php?title=Change_presentation");
        }

        /// <summary>
        /// The checkbox label follows the Passive box, because the invert flag blocks messages for
        /// an active membership and unblocks them for a passive one.
        /// </summary>
        private void UpdatePassiveMessageInvertText()
        {
            if (chkMembershipPassive.Checked)
            {
                chkMembershipPassiveMessageInvert.Text = "Unblock instant messages, even though passive (Passive message invert)";
            }
            else
            {
                chkMembershipPassiveMessageInvert.Text = "Block instant messages (Passive message invert)";
            }
        }

        /// <summary>
        /// Keeps that label in step when the user toggles Passive.
        /// </summary>
        private void chkMembershipPassive_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePassiveMessageInvertText();
        }
    }
}
