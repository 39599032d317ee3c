/*
 * Shows the sessions logged on to a server in a list that can be sorted and searched. On load it
 * sends one dynamic who-is-on request. When that completes, it builds a conference-status request
 * for each nonzero person and working-conference number, plus static session info, client name and
 * client version requests for each session. It registers them all with a RequestAggregator and
 * then sends them. The table is drawn once at once from the bare session data, and again on the UI
 * thread when the aggregator hands back every follow-up request. Search hits are marked by
 * background color, and the find buttons locate rows by that color.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Types;

namespace SharpKom.GUI {
	public class WhoIsOnForm:BaseClosingForm, ILanguageControl {
		SharpKom.Server.Server server;
		ServerView serverView;
		/// <summary>
		/// Session list from the last who-is-on response. Both the first render and the aggregated
		/// render loop over it, so it must be set before OnGetConfCompleted runs.
		/// </summary>
		ARRAY<Dynamic_Session_Info_9> dynamicWhoIsOnResponse;
		/// <summary>
		/// Index into the Columns collection of the last sorted column. It starts at 0, so a first
		/// click on the session column takes the toggle branch; since Sorting is not yet Ascending,
		/// that still gives ascending.
		/// </summary>
		int sortedColumn;
		#region Init
		public WhoIsOnForm(SharpKom.Server.Server server, ServerView serverView) {
			this.server = server;
			this.serverView = serverView;

			InitializeComponent();
		}
		#endregion
		#region Start who is on
		private void WhoIsOnForm_Load(object sender, EventArgs e) {
			InitializeStrings();

			// InitializeStrings has already set the title, and at that point the list holds no
			// rows, so the count reads zero until the table is filled.
			StartWhoIsOn();

			// Only a saved maximized state is restored; any other saved state leaves the
			// designer's default.
			if(Options.WhoIsWindowState == FormWindowState.Maximized) {
				WindowState = Options.WhoIsWindowState;
			}
		}

		void StartWhoIsOn() {
			who_is_on_dynamic_9 whoIsOn = new who_is_on_dynamic_9();
			// Asks for visible sessions only. active_last is left at zero.
			whoIsOn.want_invisible = false;
			whoIsOn.want_visible = true;
			whoIsOn.active_last = 0;
			// The handler is attached before Send, so it is in place however soon the response
			// arrives.
			whoIsOn.Complete += who_is_on_Complete;

			server.Send(whoIsOn);
		}

		void who_is_on_Complete(Request request) {
			// Detaching the handler keeps this request from calling back into the form again.
			request.Complete -= who_is_on_Complete;

			who_is_on_dynamic_9 whoIsOn = request as who_is_on_dynamic_9;

			List<Request> reqs = new List<Request>();
			List<get_uconf_stat_8> confReqs = new List<get_uconf_stat_8>();
			List<get_static_session_info_9> sessionInfoReqs = new List<get_static_session_info_9>();
			List<get_client_name_6> clientNameReqs = new List<get_client_name_6>();
			List<get_client_version_6> clientVersionReqs = new List<get_client_version_6>();

			dynamicWhoIsOnResponse = whoIsOn.response;
			foreach(Dynamic_Session_Info_9 info in dynamicWhoIsOnResponse) {
				get_uconf_stat_8 gucReq = new get_uconf_stat_8();
				// Number 0 is skipped because TypeConfNo shows 0 as "not in conference" without a
				// lookup. The same person in two sessions gives two requests, and later results
				// overwrite earlier ones by key.
				if(info.person != 0) {
					gucReq.conference = info.person;
					confReqs.Add(gucReq);
				}
				if(info.working_conference != 0) {
					gucReq = new get_uconf_stat_8();
					gucReq.conference = info.working_conference;
					confReqs.Add(gucReq);
				}

				get_static_session_info_9 gssi = new get_static_session_info_9();
				gssi.session_no = info.session;
				sessionInfoReqs.Add(gssi);

				get_client_name_6 clientNameReq = new get_client_name_6();
				clientNameReq.session = info.session;
				clientNameReqs.Add(clientNameReq);

				get_client_version_6 clientVersionReq = new get_client_version_6();
				clientVersionReq.session = info.session;
				clientVersionReqs.Add(clientVersionReq);
			}

			// Draws a first table from the session data alone. With no results, every lookup
			// misses: names show as "[1234]" and the session-info and client columns show "-".
			OnGetConfCompleted(new Request[]{});

			reqs.AddRange(confReqs.ConvertAll<Request>(delegate(get_uconf_stat_8 i) { return i; }));
			reqs.AddRange(sessionInfoReqs.ConvertAll<Request>(delegate(get_static_session_info_9 i) { return i; }));
			reqs.AddRange(clientNameReqs.ConvertAll<Request>(delegate(get_client_name_6 i) { return i; }));
			reqs.AddRange(clientVersionReqs.ConvertAll<Request>(delegate(get_client_version_6 i) { return i; }));
			// The aggregator is given every request and its callback before anything is sent, so
			// no response can arrive before it holds the request.
			new RequestAggregator(reqs.ToArray(), new RequestAggregator.OnComplete(OnGetConfCompleted));

			foreach(get_uconf_stat_8 req in confReqs) {
				server.Send(req);
			}

			foreach(get_static_session_info_9 req in sessionInfoReqs) {
				server.Send(req);
			}

			foreach(get_client_name_6 req in clientNameReqs) {
				server.Send(req);
			}

			foreach(get_client_version_6 req in clientVersionReqs) {
				server.Send(req);
			}
		}

		/// <summary>
		/// Adapts the aggregator's array callback to the list overload.
		/// </summary>
		void OnGetConfCompleted(Request[] requests) {
			OnGetConfCompleted(new List<Request>(requests));
		}
		#endregion

		void OnGetConfCompleted(List<Request> requests) {
			// Callbacks can come on a network thread. BeginInvoke reposts the same list to the UI
			// thread before any control is touched.
			if(InvokeRequired) {
				BeginInvoke(new Action<List<Request>>(OnGetConfCompleted), requests);
				return;
			}

			Dictionary<uint, UConference_8> conferenceStats = new Dictionary<uint, UConference_8>();
			Dictionary<uint, Static_Session_Info_9> sessionInfos = new Dictionary<uint, Static_Session_Info_9>();
			Dictionary<uint, string> sessionClientNames = new Dictionary<uint, string>();
			Dictionary<uint, string> sessionClientVersions = new Dictionary<uint, string>();

			foreach(Request request in requests) {
				// Failed requests are ignored, so their cells fall back to "[n]" or "-" exactly as
				// in the first render.
				if(!request.error.isError) {
					if(request is get_uconf_stat_8) {
						conferenceStats[((get_uconf_stat_8)request).conference] = ((get_uconf_stat_8)request).response;
					}

					if(request is get_static_session_info_9) {
						sessionInfos[((get_static_session_info_9)request).session_no] = ((get_static_session_info_9)request).response;
					}

					if(request is get_client_name_6) {
						sessionClientNames[((get_client_name_6)request).session] = ((get_client_name_6)request).response.ToString();
					}

					if(request is get_client_version_6) {
						sessionClientVersions[((get_client_version_6)request).session] = ((get_client_version_6)request).response.ToString();
					}
				}
			}

			List<ListViewItem> lstWhoIsOnItems = new List<ListViewItem>();

			foreach(Dynamic_Session_Info_9 info in dynamicWhoIsOnResponse) {
				// idle_time is in seconds, so 3725 gives 01:02:05.
				TimeSpan idleTimeSpan = new TimeSpan(0, 0, info.idle_time);

				Static_Session_Info_9 sessionInfo = null;
				if(sessionInfos.ContainsKey(info.session)) {
					sessionInfo = sessionInfos[info.session];
				}

				// The form may have closed while requests were pending; no items are built for a
				// disposed list.
				if(lstWhoIsOn != null && !lstWhoIsOn.IsDisposed) {
					ListViewItem item = new ListViewItem();

					// Color reference: http://msdn.microsoft.com/en-us/library/system.drawing.knowncolor%28v=VS.90%29.aspx
					Color itemBackColor = Color.LightGoldenrodYellow;
					// A row whose client name equals this program's own client name gets the
					// highlight background.
					if(TypeClientString(sessionClientNames, info.session) == Server.Server.client_name) {
						itemBackColor = SharpKomHighligtColor;
					} else {
						itemBackColor = lstWhoIsOn.BackColor;
					}

					item.BackColor = itemBackColor;

					// Item text and subitems must follow the designer's column order, because
					// sorting and search index subitems by column position.
					item.Text = info.session.ToString();
					item.Tag = info;
					item.SubItems.Add(idleTimeSpan.ToString());

					var subPerson = item.SubItems.Add(TypeConfNo(conferenceStats, info.person));
					if(server.CurrentUserAreaCache.IsFriend(info.person)) {
						// Per-subitem fore colors only show once the item style no longer applies
						// to subitems.
						item.UseItemStyleForSubItems = false;
						subPerson.ForeColor = Options.Colors.KomFriendColor;
					} else if(server.CurrentUserAreaCache.IsMoron(info.person)) {
						item.UseItemStyleForSubItems = false;
						subPerson.ForeColor = Options.Colors.KomMoronColor;
					}

					var subWorkingConference = item.SubItems.Add(TypeConfNo(conferenceStats, info.working_conference));
					if(server.CurrentUserAreaCache.IsFilterRecipient(info.working_conference)) {
						item.UseItemStyleForSubItems = false;
						subWorkingConference.ForeColor = Options.Colors.KomFilterColor;
					}

					item.SubItems.Add(info.what_am_i_doing);
					// The protocol version is passed so the connection time is converted for this
					// server.
					item.SubItems.Add(sessionInfo == null ? "-" : Conversions.ToDateTime(sessionInfo.connection_time, server.ServerProtocolVersion).ToString());
					item.SubItems.Add(sessionInfo == null ? "-" : sessionInfo.hostname.ToString());
					item.SubItems.Add(sessionInfo == null ? "-" : sessionInfo.ident_user.ToString());
					item.SubItems.Add(sessionInfo == null ? "-" : sessionInfo.username.ToString());
					item.SubItems.Add(TypeClientString(sessionClientNames, info.session));
					item.SubItems.Add(TypeClientString(sessionClientVersions, info.session));

					// With the item style off, subitems no longer inherit the row background, so
					// it is copied to each one.
					if(!item.UseItemStyleForSubItems) {
						foreach(ListViewItem.ListViewSubItem subItem in item.SubItems) {
							subItem.BackColor = item.BackColor;
						}
					}

					lstWhoIsOnItems.Add(item);
				}
			}

			if(lstWhoIsOn != null && !lstWhoIsOn.IsDisposed) {

				lstWhoIsOn.BeginUpdate();
				// Replaces all rows within one BeginUpdate/EndUpdate pair, then fits the columns
				// to the new content.
				lstWhoIsOn.Items.Clear();
				lstWhoIsOn.Items.AddRange(lstWhoIsOnItems.ToArray());
				lstWhoIsOn.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
				lstWhoIsOn.EndUpdate();

				Text = string.Format(LanguageManager.GetString("WhoIsOn_Title2"), server.ServerName, lstWhoIsOnItems.Count);
			}
		}

		/// <summary>
		/// Returns the localized "not in conference" text for 0, the bracketed number when no
		/// status was fetched (for example "[42]"), and otherwise the conference name.
		/// </summary>
		string TypeConfNo(Dictionary<uint, UConference_8> confStats, uint confNo) {
			if(confNo == 0) {
				return LanguageManager.GetString("WhoIsOn_NotInConference");
			}

			if(!confStats.ContainsKey(confNo)) {
				return "[" + confNo + "]";
			}

			return confStats[confNo].name.ToString();
		}

		/// <summary>
		/// Returns "-" when the session's client request failed or has not yet been answered.
		/// </summary>
		string TypeClientString(Dictionary<uint, string> clientStrings, uint sessionNo) {
			if(!clientStrings.ContainsKey(sessionNo)) {
				return "-";
			}
			return clientStrings[sessionNo];
		}

		#region List events
		private void lstWhoIsOn_ColumnClick(object sender, ColumnClickEventArgs e) {
			// Clicking the same column again flips the direction; clicking another column resets
			// to ascending.
			if(e.Column == sortedColumn) {
				// Reverse the current sort direction for this column.
				if(lstWhoIsOn.Sorting == SortOrder.Ascending) {
					lstWhoIsOn.Sorting = SortOrder.Descending;
				} else {
					lstWhoIsOn.Sorting = SortOrder.Ascending;
				}
			} else {
				// Set the column number that is to be sorted; default to ascending.
				lstWhoIsOn.Sorting = SortOrder.Ascending;
				sortedColumn = e.Column;
			}

			// Set the ListViewItemSorter property to a new ListViewItemComparer
			// object.

			SetWhoIsListViewComparer();

			// Call the sort method to manually sort.
			lstWhoIsOn.Sort();
		}

		private void SetWhoIsListViewComparer() {
			// Picks a comparer by column index: session number as an integer, idle time as a
			// TimeSpan, connection time as a date, and every other column as a string. These cases
			// must follow any change in column order.
			switch(sortedColumn) {
			case 0:
				lstWhoIsOn.ListViewItemSorter = new ListViewItemIntComparer(sortedColumn, lstWhoIsOn.Sorting);
				break;
			case 1:
				lstWhoIsOn.ListViewItemSorter = new ListViewItemTimespanComparer(sortedColumn, lstWhoIsOn.Sorting);
				break;
			case 5:
				lstWhoIsOn.ListViewItemSorter = new ListViewItemDateComparer(sortedColumn, lstWhoIsOn.Sorting);
				break;
			default:
				lstWhoIsOn.ListViewItemSorter = new ListViewStringComparer(sortedColumn, lstWhoIsOn.Sorting);
				break;
			}
		}

		private void lstWhoIsOn_MouseClick(object sender, MouseEventArgs e) {
			if(e.Button == MouseButtons.Right) {
				foreach(ListViewItem item in lstWhoIsOn.Items) {
					// The right-clicked row is found by hit-testing each item's bounds, and the
					// menu is shown for that row's person.
					if(item.Bounds.Contains(e.Location)) {
						Dynamic_Session_Info_9 info = item.Tag as Dynamic_Session_Info_9;

						uint confNo = info.person;
						// MemberConferences is indexed by the person number of the clicked row.
						serverView.GetMainForm.ShowConfContextMenu(sender, e.Location, confNo, server.MemberConferences[confNo].IsMember, info.session);
						return;
					}
				}
			}
		}
		#endregion

		#region Button methods
		private void WhoIsOnForm_SizeChanged(object sender, EventArgs e) {
			// Runs on every resize, so the stored state always matches the latest size change.
			Options.WhoIsWindowState = WindowState;
		}

		private void txtSearchBox_TextChanged(object sender, EventArgs e) {
			String searchText = txtSearchBox.Text;

			// Color all search hits
			foreach(ListViewItem item in lstWhoIsOn.Items) {
				bool itemMatch = false;
				// Turned off for every row so that single matching cells can be colored on their
				// own.
				item.UseItemStyleForSubItems = false;

				// Matching ignores case through ToUpper. A blank or whitespace-only search matches
				// nothing, which resets all backgrounds. The item's own text is the session
				// number.
				if(searchText.Trim().Length > 0 && item.Text.ToUpper().Contains(searchText.ToUpper())) {
					item.BackColor = FindMarkingColor;
					itemMatch = true;
				} else if(item.SubItems[colClientName.Index].Text == Server.Server.client_name) {
					item.BackColor = SharpKomHighligtColor;
				} else {
					item.BackColor = lstWhoIsOn.BackColor;
				}

				// Only backgrounds are reset here. Fore colors for friends, morons and filters
				// stay as they were.
				foreach(ListViewItem.ListViewSubItem subItem in item.SubItems) {
					if(searchText.Trim().Length > 0 && subItem.Text.ToUpper().Contains(searchText.ToUpper())) {
						subItem.BackColor = FindMarkingColor;
						itemMatch = true;
					} else {
						// Color reference: http://msdn.microsoft.com/en-us/library/system.drawing.knowncolor%28v=VS.90%29.aspx
						Color itemBackColor = Color.LightGoldenrodYellow;
						if(item.SubItems[colClientName.Index].Text == Server.Server.client_name) {
							itemBackColor = SharpKomHighligtColor;
						} else {
							itemBackColor = lstWhoIsOn.BackColor;
						}
						subItem.BackColor = itemBackColor;
					}
				}
			}

			// Find next search hit
			int startIndex = 0;
			// The search starts at the selected row itself, so a selection that still matches
			// stays put. With 10 rows and row 7 selected, it checks 7, 8, 9, then 0 to 6.
			if(lstWhoIsOn.SelectedIndices.Count > 0) {
				startIndex = lstWhoIsOn.SelectedIndices[0];
			}

			for(int i = 0; i < lstWhoIsOn.Items.Count; i++) {
				ListViewItem currItem = lstWhoIsOn.Items[(i + startIndex) % lstWhoIsOn.Items.Count];
				bool isFindMatch = IsItemFindMatch(currItem);
				if(isFindMatch) {
					currItem.Selected = true;
					currItem.EnsureVisible();
					break;
				}
			}
		}

		/// <summary>
		/// A hit is recognized only by FindMarkingColor. That color must therefore differ from the
		/// row highlight (Yellow versus LightGoldenrodYellow).
		/// </summary>
		private bool IsItemFindMatch(ListViewItem currItem) {
			if(currItem.BackColor == FindMarkingColor) {
				return true;
			}
			
			foreach(ListViewItem.ListViewSubItem subItem in currItem.SubItems) {
				if(subItem.BackColor == FindMarkingColor) {
					return true;
				}
			}
			return false;
		}

		private void btnFindNext_Click(object sender, EventArgs e) {
			int startIndex = 0;
			if(lstWhoIsOn.SelectedIndices.Count > 0) {
				startIndex = lstWhoIsOn.SelectedIndices[0];
			}

			for(int i = 0; i < lstWhoIsOn.Items.Count; i++) {
				// The +1 skips the current row. With 10 rows and row 7 selected, it checks 8, 9, 0
				// to 6, and finally 7.
				ListViewItem currItem = lstWhoIsOn.Items[(i + startIndex + 1) % lstWhoIsOn.Items.Count];
				bool isFindMatch = IsItemFindMatch(currItem);
				if(isFindMatch) {
					currItem.Selected = true;
					currItem.EnsureVisible();
					break;
				}
			}
		}

		private void btnFindPrev_Click(object sender, EventArgs e) {
			int startIndex = 0;
			if(lstWhoIsOn.SelectedIndices.Count > 0) {
				startIndex = lstWhoIsOn.SelectedIndices[0];
			}

			// As i falls from Count-1 to 0, the index runs backward from the row before the
			// selection and wraps. With 10 rows and row 7 selected, it checks 6 down to 0, then 9,
			// 8 and 7.
			for(int i = lstWhoIsOn.Items.Count - 1; i >= 0; i--) {
				ListViewItem currItem = lstWhoIsOn.Items[(i + startIndex) % lstWhoIsOn.Items.Count];
				bool isFindMatch = IsItemFindMatch(currItem);
				if(isFindMatch) {
					currItem.Selected = true;
					currItem.EnsureVisible();
					break;
				}
			}
		}

		private readonly Color SharpKomHighligtColor = Color.LightGoldenrodYellow;
		private readonly Color FindMarkingColor = Color.Yellow;

		private void WhoIsOnForm_KeyDown(object sender, KeyEventArgs e) {
			// Set focus to search box
			if(e.Modifiers == Keys.Control && e.KeyCode == Keys.F && !txtSearchBox.Focused) {
				txtSearchBox.Focus();
				txtSearchBox.SelectionStart = 0;
				txtSearchBox.SelectionLength = txtSearchBox.Text.Length;
			}

			// Find next
			if(e.Modifiers == Keys.Control && e.KeyCode == Keys.G) {
				btnFindNext_Click(this, new EventArgs());
			}

			// Find previous
			if(e.Modifiers == (Keys.Control | Keys.Shift) && e.KeyCode == Keys.G) {
				btnFindPrev_Click(this, new EventArgs());
			}

			// Only key names one character long, which are the letter keys, are sent to the search
			// box. Typing into the box fires TextChanged, and that runs the search.
			if(e.KeyCode.ToString().Length == 1) {
				if(e.Modifiers == Keys.None || (e.Modifiers == Keys.Shift && e.KeyCode != Keys.ShiftKey)) {
					// Once the box has focus, it receives later keys itself, so only the first key
					// is inserted here.
					if(!txtSearchBox.Focused) {
						txtSearchBox.Focus();
						if(e.Modifiers == Keys.Shift) {
							txtSearchBox.SelectedText = e.KeyCode.ToString().ToUpper();
						} else {
							txtSearchBox.SelectedText = e.KeyCode.ToString().ToLower();
						}
					}
				}
			}
		}
		#endregion
		#region Language stuff
		public void InitializeStrings() {
			if(server != null) {
				// The title shows the server name and the current row count.
				Text = string.Format(LanguageManager.GetString("WhoIsOn_Title2"), server.ServerName, lstWhoIsOn.Items.Count);
			} else {
				Text = LanguageManager.GetString("WhoIsOn_Title") + server.ServerName;
			}
			lblDescription.Text = string.Format(LanguageManager.GetString("WhoIsOn_lblDescription"), server.ServerName);
			colSession.Text = LanguageManager.GetString("WhoIsOn_colSession");
			colIdleTime.Text = LanguageManager.GetString("WhoIsOn_colIdleTime");
			colPerson.Text = LanguageManager.GetString("WhoIsOn_colPerson");
			colWorkingConference.Text = LanguageManager.GetString("WhoIsOn_colWorkingConference");
			colWhatAmIDoing.Text = LanguageManager.GetString("WhoIsOn_colWhatAmIDoing");
			colConnectionTime.Text = LanguageManager.GetString("WhoIsOn_colConnectionTime");
			colHostName.Text = LanguageManager.GetString("WhoIsOn_colHostName");
			colIdentUser.Text = LanguageManager.GetString("WhoIsOn_colIdentUser");
			colUsername.Text = LanguageManager.GetString("WhoIsOn_colUsername");
			colClientName.Text = LanguageManager.GetString("WhoIsOn_colClientName");
			colClientVersion.Text = LanguageManager.GetString("WhoIsOn_colClientVersion");
			btnFindPrev.Text = LanguageManager.GetString("WhoIsOn_btnFindPrev");
			btnFindNext.Text = LanguageManager.GetString("WhoIsOn_btnFindNext");
			lblSearch.Text = LanguageManager.GetString("WhoIsOn_lblSearch");
		}
		#endregion
		#region Designer
		IContainer components;
		ListView lstWhoIsOn;
		Label lblDescription;
		ColumnHeader colSession;
		ColumnHeader colIdleTime;
		ColumnHeader colWorkingConference;
		ColumnHeader colWhatAmIDoing;
		ColumnHeader colConnectionTime;
		ColumnHeader colHostName;
		ColumnHeader colIdentUser;
		ColumnHeader colUsername;
		ColumnHeader colClientName;
		ColumnHeader colClientVersion;
		ColumnHeader colPerson;
		Panel panel1;
		Label lblSearch;
		TextBox txtSearchBox;
		Button btnFindPrev;
		Button btnFindNext;

		/// <summary>
		/// Frees the designer components container before the base form is disposed.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// DisplayIndex only changes the on-screen order. For example, Client name is index 9 in
		/// Columns but is shown in seventh place. Sorting and search use the Columns indices.
		/// </summary>
		void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(WhoIsOnForm));
			lstWhoIsOn = new ListView();
			colSession = new ColumnHeader();
			colIdleTime = new ColumnHeader();
			colPerson = new ColumnHeader();
			colWorkingConference = new ColumnHeader();
			colWhatAmIDoing = new ColumnHeader();
			colConnectionTime = new ColumnHeader();
			colHostName = new ColumnHeader();
			colIdentUser = new ColumnHeader();
			colUsername = new ColumnHeader();
			colClientName = new ColumnHeader();
			colClientVersion = new ColumnHeader();
			lblDescription = new Label();
			panel1 = new Panel();
			btnFindPrev = new Button();
			btnFindNext = new Button();
			lblSearch = new Label();
			txtSearchBox = new TextBox();
			panel1.SuspendLayout();
			SuspendLayout();
			//
			// lstWhoIsOn
			//
			lstWhoIsOn.Columns.AddRange(new ColumnHeader[] {
				colSession,
				colIdleTime,
				colPerson,
				colWorkingConference,
				colWhatAmIDoing,
				colConnectionTime,
				colHostName,
				colIdentUser,
				colUsername,
				colClientName,
				colClientVersion});
			lstWhoIsOn.Dock = DockStyle.Fill;
			lstWhoIsOn.FullRowSelect = true;
			lstWhoIsOn.Location = new Point(0, 40);
			lstWhoIsOn.MultiSelect = false;
			lstWhoIsOn.Name = "lstWhoIsOn";
			lstWhoIsOn.Size = new Size(1008, 692);
			lstWhoIsOn.TabIndex = 2;
			lstWhoIsOn.UseCompatibleStateImageBehavior = false;
			lstWhoIsOn.View = View.Details;
			lstWhoIsOn.MouseClick += new MouseEventHandler(lstWhoIsOn_MouseClick);
			lstWhoIsOn.ColumnClick += new ColumnClickEventHandler(lstWhoIsOn_ColumnClick);
			//
			// columns
			//
			colSession.Text = "Session No";
			colIdleTime.Text = "Idle time";
			colPerson.Text = "Person";
			colWorkingConference.Text = "Working conference";
			colWhatAmIDoing.Text = "What's up?";
			colConnectionTime.Text = "Connection time";
			colHostName.Text = "Host name";
			colIdentUser.DisplayIndex = 10;
			colIdentUser.Text = "Ident user";
			colUsername.DisplayIndex = 9;
			colUsername.Text = "Username";
			colClientName.DisplayIndex = 7;
			colClientName.Text = "Client name";
			colClientVersion.DisplayIndex = 8;
			colClientVersion.Text = "Client version";
			//
			// lblDescription
			//
			lblDescription.AutoSize = true;
			lblDescription.Dock = DockStyle.Top;
			lblDescription.Location = new Point(0, 0);
			lblDescription.Name = "lblDescription";
			lblDescription.Size = new Size(35, 13);
			lblDescription.TabIndex = 0;
			lblDescription.Text = "label1";
			//
			// panel1
			//
			panel1.AutoSize = true;
			panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			panel1.Controls.Add(btnFindPrev);
			panel1.Controls.Add(btnFindNext);
			panel1.Controls.Add(lblSearch);
			panel1.Controls.Add(txtSearchBox);
			panel1.Dock = DockStyle.Top;
			panel1.Location = new Point(0, 13);
			panel1.Name = "panel1";
			panel1.Size = new Size(1008, 27);
			panel1.TabIndex = 1;
			//
			// btnFindPrev
			//
			btnFindPrev.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnFindPrev.Location = new Point(857, 1);
			btnFindPrev.Name = "btnFindPrev";
			btnFindPrev.Size = new Size(148, 23);
			btnFindPrev.TabIndex = 3;
			btnFindPrev.Text = "&Previous (Ctrl+Shift+G)";
			btnFindPrev.UseVisualStyleBackColor = true;
			btnFindPrev.Click += new EventHandler(btnFindPrev_Click);
			//
			// btnFindNext
			//
			btnFindNext.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnFindNext.Location = new Point(747, 1);
			btnFindNext.Name = "btnFindNext";
			btnFindNext.Size = new Size(104, 23);
			btnFindNext.TabIndex = 2;
			btnFindNext.Text = "&Next (Ctrl+G)";
			btnFindNext.UseVisualStyleBackColor = true;
			btnFindNext.Click += new EventHandler(btnFindNext_Click);
			//
			// lblSearch
			//
			lblSearch.AutoSize = true;
			lblSearch.Location = new Point(3, 6);
			lblSearch.Name = "lblSearch";
			lblSearch.Size = new Size(56, 13);
			lblSearch.TabIndex = 0;
			lblSearch.Text = "&Search list";
			//
			// txtSearchBox
			//
			txtSearchBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtSearchBox.Location = new Point(65, 3);
			txtSearchBox.Name = "txtSearchBox";
			txtSearchBox.Size = new Size(676, 20);
			txtSearchBox.TabIndex = 1;
			txtSearchBox.TextChanged += new EventHandler(txtSearchBox_TextChanged);
			//
			// WhoIsOnForm
			//
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(1008, 732);
			Controls.Add(lstWhoIsOn);
			Controls.Add(panel1);
			Controls.Add(lblDescription);
			Icon = (Icon)resources.GetObject("$this.Icon");
			Name = "WhoIsOnForm";
			Text = "WhoIsOnForm";
			Load += new EventHandler(WhoIsOnForm_Load);
			SizeChanged += new EventHandler(WhoIsOnForm_SizeChanged);
			KeyDown += new KeyEventHandler(WhoIsOnForm_KeyDown);
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion
	}
}
