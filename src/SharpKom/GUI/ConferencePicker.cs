/*
 * A single-line rich text box where the user types a person or conference name, and the box
 * resolves it to a conference number through server lookups. Typing, leaving the box or picking a
 * completion mode starts a NameLookup. Its reply is moved onto the UI thread and then recolours
 * the box: one match fills in the full name and validates it, several matches offer a sorted
 * choice menu, and none marks an error. Setting Conference sends a GetConfInfo and shows the
 * returned name. State lives in currentConfNo, lookupResponse and the text, and listeners follow
 * it through the validation and navigation events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using SharpKom;
using SharpKom.Types;
using SharpKom.Requests;
using SharpKom.Server;

using MonoHelpers;

namespace SharpKom.GUI
{
	public class ConferencePicker : RichTextBox, ILanguageControl
	{
		SharpKom.Server.Server server;
		/// <summary>
		/// Both flags are copied onto every lookup to restrict which kinds of names it returns.
		/// </summary>
		bool wantPers;
		bool wantConf;
		/// <summary>
		/// Adds the Everyone menu entry, and lets the everyone string with number 0 count as
		/// validated.
		/// </summary>
		bool allowEveryone;
		ContextMenuStrip contextMenu;
		ToolStripMenuItem menuKomCompletion;
		ToolStripMenuItem menuRegExpCompletion;
		ToolStripMenuItem menuNumberCompletion;
        ToolStripMenuItem menuEveryone;
		/// <summary>
		/// Choice items built while the menu opens; ResetContextMenu disposes them once the menu
		/// closes.
		/// </summary>
		ToolStripMenuItem[] menuCompletions;
		ToolStripMenuItem[] externalMenuItems;

		/// <summary>
		/// Zero means nothing is confirmed, or Everyone when the text is the everyone string.
		/// </summary>
		UInt32 currentConfNo = 0;
		/// <summary>
		/// Last lookup result, or null when none applies; IsAllValidated needs an entry whose
		/// number and name both match.
		/// </summary>
		ARRAY<Conf_Z_Info_7> lookupResponse = null;

		/// <summary>
		/// Set in KeyDown and cleared after each TextChanged, so edits made by Back or Delete do
		/// not start auto completion.
		/// </summary>
		Keys lastKeyDown;

		public ConferencePicker(SharpKom.Server.Server server, bool wantPers, bool wantConf, bool allowEveryone)
		{
            // The background colour doubles as the state marker; rTBox_BackColorChanged switches
            // the font whenever okColor is set.
            this.everyoneString = LanguageManager.GetString("Everyone");
            this.okColor = System.Drawing.Color.LightGreen;
            this.lookupBrush = System.Drawing.Brushes.Gray;
            this.choiceColor = System.Drawing.Color.LightSkyBlue;
            this.errorColor = System.Drawing.Color.Coral;
            this.everyoneColor = System.Drawing.Color.LightPink;

			this.wantConf = wantConf;
			this.wantPers = wantPers;
			this.server = server;
			this.allowEveryone = allowEveryone;

			contextMenu = new ContextMenuStrip();
			contextMenu.Opening += new System.ComponentModel.CancelEventHandler(contextMenu_Opening);
			contextMenu.Closed += new ToolStripDropDownClosedEventHandler(contextMenu_Closed);

			menuKomCompletion = new ToolStripMenuItem("Lys&KOM completion");
			menuKomCompletion.ShortcutKeyDisplayString = "Ctrl+K";
			menuKomCompletion.ShortcutKeys = Keys.Control | Keys.K;
			menuKomCompletion.Click += new EventHandler(menuKomCompletion_Click);

			menuRegExpCompletion = new ToolStripMenuItem("&RegExp completion");
			menuRegExpCompletion.ShortcutKeyDisplayString = "Ctrl+R";
			menuRegExpCompletion.ShortcutKeys = Keys.Control | Keys.R;
			menuRegExpCompletion.Click += new EventHandler(menuRegExpCompletion_Click);

			menuNumberCompletion = new ToolStripMenuItem("&Number completion");
			menuNumberCompletion.ShortcutKeyDisplayString = "Ctrl+N";
			menuNumberCompletion.ShortcutKeys = Keys.Control | Keys.N;
			menuNumberCompletion.Click += new EventHandler(menuNumberCompletion_Click);

            menuEveryone = new ToolStripMenuItem("Everyone");
            menuEveryone.ShortcutKeyDisplayString = "Ctrl+E";
            menuEveryone.ShortcutKeys = Keys.Control | Keys.E;
            menuEveryone.Click += new EventHandler(menuEveryone_Click);

			// Needs the items created above; InitializeStrings then replaces the fixed captions
			// with localized ones.
			ResetContextMenu();
			InitializeStrings();

			this.ContextMenuStrip = contextMenu;
			this.DetectUrls = false;
			this.Multiline = false;

			this.Leave += new EventHandler(rTBox_Leave);
			this.KeyDown += new KeyEventHandler(rTBox_KeyDown);
			this.TextChanged += new EventHandler(rTBox_TextChanged);

			// normalFont is captured before any change; okFont (bold, or italic on Mono) marks a
			// confirmed match.
			normalFont = this.Font;
			okFont = new Font(normalFont, FontStyle.Bold);

			if (RuntimeChecker.IsRunningOnMono)
			{
				okFont = new Font(normalFont, FontStyle.Italic);
			}

			this.BackColorChanged += new EventHandler(rTBox_BackColorChanged);
		}

        readonly string everyoneString;

        readonly Color okColor;
        readonly Brush lookupBrush;
        readonly Color choiceColor;
        readonly Color errorColor;
        readonly Color everyoneColor;

        public void InitializeStrings()
        {
            menuKomCompletion.Text = LanguageManager.GetString("Mnu_LysKOMCompletion");
            menuRegExpCompletion.Text = LanguageManager.GetString("Mnu_RegExpCompletion");
            menuNumberCompletion.Text = LanguageManager.GetString("Mnu_NumberCompletion");
            menuEveryone.Text = LanguageManager.GetString("Everyone");
        }

		readonly Font normalFont;
		readonly Font okFont;

		void rTBox_BackColorChanged(object sender, EventArgs e)
		{
			if (this.BackColor == okColor)
				this.Font = okFont;
			else
				this.Font = normalFont;
		}

		/// <summary>
		/// Setting clears the box first. Zero shows Everyone when allowed and otherwise leaves the
		/// box empty. Any other value sends one GetConfInfo, cast to INT16, and
		/// GetConfNamesForSetComplete fills in the name when it answers.
		/// </summary>
		public UInt32 Conference
		{
			set
			{
				ClearPicker();

				currentConfNo = value;

				if (currentConfNo == 0)
				{
					if (allowEveryone)
						SetSenderEveryone();
					return;
				}

				GetConfInfo[] requests = new GetConfInfo[] {
					new GetConfInfo() { confNo = (INT16) value },
				};
				// The aggregator is set up before the request is sent and calls
				// GetConfNamesForSetComplete once the array completes.
				new RequestAggregator(requests, new RequestAggregator.OnComplete(GetConfNamesForSetComplete));
				foreach (GetConfInfo request in requests)
				{
					server.Send(request);
				}
			}
			get
			{ return currentConfNo; }
		}

		/// <summary>
		/// Ignores whitespace, unlike Empty below: "  " is IsEmpty but not Empty.
		/// </summary>
		public bool IsEmpty
		{
			get { return this.Text.Trim().Length == 0; }
		}

		public bool IsAllValidated
		{
			get
			{
				// Everyone counts only with number 0. Otherwise the text must equal exactly the
				// name of the response entry whose number is current, so any edit invalidates it.
				if (this.Text == everyoneString && allowEveryone && currentConfNo == 0)
					return (true);

				if (lookupResponse == null)
					return (false);

				if (lookupResponse.Length == 0)
					return (false);

				foreach (Conf_Z_Info_7 entry in lookupResponse)
				{
					if (currentConfNo == entry.conf_no  && this.Text == (string) entry.name)
						return (true);
				}
				return (false);
			}
		}

		public bool Empty
		{
			get
			{ return this.TextLength == 0; }
		}

		public ToolStripMenuItem[] ExternalContextMenuItems
		{
			set
			{
				// Rebuilding at once puts the caller's items into the next menu shown.
				externalMenuItems = value;
				ResetContextMenu();
			}
			get
			{ return externalMenuItems; }
		}

		/// <summary>
		/// Clear raises TextChanged; the number and lookup are reset afterwards anyway.
		/// </summary>
		public void ClearPicker()
		{
			this.Clear();
			this.ClearUndo();
			this.BackColor = SystemColors.Window;
			this.currentConfNo = 0;
			this.lookupResponse = null;
		}

		public void openContextMenuIfNeeded()
		{
            if (!IsAllValidated)
            {
                ShowContextMenu();
            }
		}

		/// <summary>
		/// Base menu: Everyone when allowed, the three completion modes, then external items.
		/// Choice items from the last opening are disposed here.
		/// </summary>
		void ResetContextMenu()
		{
			contextMenu.Items.Clear();

            if (allowEveryone)
            {
                contextMenu.Items.Add(menuEveryone);
            }

			contextMenu.Items.AddRange(new ToolStripMenuItem[] {
				menuKomCompletion,
				menuRegExpCompletion,
				menuNumberCompletion,
			});

			if (externalMenuItems != null)
				contextMenu.Items.AddRange(externalMenuItems);

			if (menuCompletions != null)
			{
				foreach (var entry in menuCompletions)
					entry.Dispose();
				menuCompletions = null;
			}
		}

		/// <summary>
		/// The lookup keeps the text it searched, so OnLookupComplete_Body can drop replies to text
		/// that has changed since. Exceptions are swallowed, which leaves the picker unchanged.
		/// </summary>
		internal void DoCompletion(NameLookup.LookupTypes type)
		{
			try
			{
				NameLookup lup = NameLookup.CreateLookup(type);
				lup.Lookup = this.Text;
				lup.WantConfs = wantConf;
				lup.WantPers = wantPers;
                lup.Complete += new NameLookup.OnComplete(OnLookupComplete);
				lup.Send(server);
			}
			catch (Exception) { }
		}

		void ShowContextMenu()
		{
			// Anchors the menu at the character after the caret.
			Point p = GetPositionFromCharIndex(this.SelectionStart + 1);
			contextMenu.Show(this, p);
		}


		void menuEveryone_Click(object sender, EventArgs e)
		{
			server.IsActive();
            SetSenderEveryone();
		}

		/// <summary>
		/// The number is zeroed and validation fired explicitly, because IsAllValidated accepts the
		/// everyone string only with number 0.
		/// </summary>
		private void SetSenderEveryone()
		{
			this.Text = everyoneString;
			this.BackColor = everyoneColor;
			this.currentConfNo = 0;
			FireAllValidated();
		}

		void rTBox_Leave(object sender, EventArgs e)
		{
			// Non-blank, unresolved text gets a LysKOM-style completion when focus moves away.
			if (IsAllValidated == false && !this.IsEmpty)
			{
				DoCompletion(NameLookup.LookupTypes.KomCompl);
			}
		}

		void rTBox_KeyDown(object sender, KeyEventArgs e)
		{
			lastKeyDown = e.KeyCode;

			// While a lookup result exists and nothing is confirmed, the arrows open the choice
			// menu; otherwise they become navigation events.
			if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
			{
				if (this.currentConfNo == 0 && lookupResponse != null)
				{
					ShowContextMenu();
				}
				else if (e.KeyCode == Keys.Up)
				{
					FireNavigateUp();
				}
				else if (e.KeyCode == Keys.Down)
				{
					FireNavigateDown();
				}
			}
		}


		/// <summary>
		/// Still-valid text just re-reports validation. Otherwise the number, lookup and colour are
		/// dropped and ConferencesNotValidated fires.
		/// </summary>
		void rTBox_TextChanged(object sender, EventArgs e)
		{
			if (IsAllValidated)
				FireAllValidated();
			else
			{
				this.currentConfNo = 0;
				lookupResponse = null;
				this.BackColor = SystemColors.Window;
				FireNotValidated();
				if (lastKeyDown != Keys.Back && lastKeyDown != Keys.Delete && this.Text.Trim().Length > 0)
				{
					// Auto completion needs a space after the leading whitespace, or at least 5
					// trimmed characters. For example, "ab c" and "abcde" start a lookup, but
					// "abcd" does not.
					if (this.Text.TrimStart().Contains(" ") || this.Text.Trim().Length >= 5)
					{
						DoCompletion(NameLookup.LookupTypes.Auto);
					}
				}

				// An emptied box reports not validated and then validated, in that order.
				if (this.IsEmpty)    // We've been setting up a cross-post, then removed the conferences
					FireAllValidated();
			}
			// Limits the Back/Delete suppression to the change caused by that keystroke.
			lastKeyDown = Keys.None;
		}

		void contextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			server.IsActive();
			ResetContextMenu();
		}

		/// <summary>
		/// When a result exists or the text is confirmed, the whole menu becomes state items. These
		/// are a disabled notice, a loading entry while the response is not Valid, a no-match
		/// entry, or the sorted names.
		/// </summary>
		void contextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			server.IsActive();
            if (lookupResponse != null || IsAllValidated)
            {
                contextMenu.Items.Clear();
                if (IsAllValidated)
                {
                    menuCompletions = new ToolStripMenuItem[] {
                        new ToolStripMenuItem("Conference name already matched.")
                        {
                            Enabled = false,
                        }
                    };
                }
                else if (lookupResponse == null || !lookupResponse.Valid)
                {
                    menuCompletions = new ToolStripMenuItem[] {
                        new ToolStripMenuItem("Loading...")
                        {
                            Enabled = false,
                        }
                    };
                }
                else if (lookupResponse.Length == 0)
                {
                    menuCompletions = new ToolStripMenuItem[] {
                        new ToolStripMenuItem("No matching conference found.") {
                            Enabled = false,
                        }
                    };
                }
                else if (lookupResponse.Length == 1)
                {
                    // One-result responses are resolved earlier (validated in
                    // OnLookupComplete_Body or GetConfNamesForSetComplete), so reaching this point
                    // is treated as a program error.
                    throw new InvalidProgramException();
                }
                else
                {
                    menuCompletions = new ToolStripMenuItem[lookupResponse.Length]; ;

                    // Items are sorted by name, so item i holds the i-th sorted name rather than
                    // response entry i.
                    List<string> items = new List<string>();
                    foreach (var entry in lookupResponse)
                        items.Add(entry.name);

                    items.Sort();

                    for (int i = 0; i < lookupResponse.Length; i++)
                    {
                        string entry = items[i];
                        menuCompletions[i] = new ToolStripMenuItem(entry);
                        menuCompletions[i].Click += new EventHandler(menuCompletions_Click);
                    }
                }
                contextMenu.Items.AddRange(menuCompletions);
            }
            else
            {
                menuNumberCompletion.Enabled = true;
                // Number completion is enabled only when the text parses as an unsigned number
                // that INT16 accepts; "12" passes, while "abc" and "-3" fail.
                try { new INT16(UInt32.Parse(this.Text)); }
                catch (Exception) { menuNumberCompletion.Enabled = false; }
                contextMenu.Items.Add(menuKomCompletion);
            }
        }

		void menuKomCompletion_Click(object sender, EventArgs e)
		{
			server.IsActive();
			DoCompletion(NameLookup.LookupTypes.KomCompl);
		}

		void menuRegExpCompletion_Click(object sender, EventArgs e)
		{
			server.IsActive();
			DoCompletion(NameLookup.LookupTypes.Regexp);
		}

		void menuNumberCompletion_Click(object sender, EventArgs e)
		{
			server.IsActive();
			DoCompletion(NameLookup.LookupTypes.LetterNumber);
		}

		void menuCompletions_Click(object sender, EventArgs e)
		{
			server.IsActive();
			// The item's ToString is its caption, the chosen name. The number is set before the
			// text so that TextChanged finds a matching entry and keeps the validation.
			currentConfNo = server.GetConfInfo(sender.ToString()).conf_no;
			this.Text = sender.ToString();
			this.SelectionStart = this.Text.Length;
			this.BackColor = okColor;

			FireAllValidated();
		}

		void GetConfNamesForSetComplete(Request[] requests)
		{
			// Server replies may arrive off the UI thread, so the method re-enters itself through
			// Invoke.
			if (InvokeRequired)
			{
				Invoke((RequestAggregator.OnComplete) GetConfNamesForSetComplete, new object[] { requests });
				return;
			}
			GetConfInfo[] confNameInfo = (GetConfInfo[]) requests;

			this.ClearPicker();
			if (confNameInfo[0].error.isError)
			{
				// On error the requested number is shown in brackets, with number 0, since
				// ClearPicker zeroed it.
				this.Text = "[" + confNameInfo[0].confNo + "]";
				this.BackColor = errorColor;
			}
			else
			{
				// A one-entry response is stored before the text is set, so IsAllValidated accepts
				// the name when TextChanged runs.
				lookupResponse = new Types.Conf_Z_Info_7[] {
					confNameInfo[0].response,
				};

				currentConfNo = confNameInfo[0].response.conf_no;
				this.Text = confNameInfo[0].response.name;
				this.BackColor = okColor;
				FireAllValidated();
			}
		}

		void OnLookupComplete(NameLookup lookup)
		{
			// Unsubscribing first makes each lookup report only once.
			lookup.Complete -= new NameLookup.OnComplete(OnLookupComplete);
			if (InvokeRequired)
			{
				Invoke((NameLookup.OnComplete) OnLookupComplete_Body, new object[] {  lookup  });
				return;
			}
			OnLookupComplete_Body(lookup);
		}

		void OnLookupComplete_Body(NameLookup lookup)
		{
			// Drops results for text that has changed since the lookup was sent.
			if (lookup.Lookup != this.Text)
				return;

			currentConfNo = 0;

			if (lookup.Error.isError)
			{
				MessageBox.Show(Errors.ErrorMessage(lookup.Error), SharpKom.Server.Server.client_name);
				this.BackColor = errorColor;
				return;
			}

			lookupResponse = lookup.Response;

			switch (lookup.Response.Length)
			{
				case 0:
					this.BackColor = errorColor;
					return;
				case 1:
					// The number and lookupResponse are set before the text is replaced, so the
					// TextChanged raised inside ReplaceTextWithLookup sees a validated state.
					currentConfNo = lookup.Response[0].conf_no;
					ReplaceTextWithLookup(lookup);
					this.BackColor = okColor;

					FireAllValidated();
					return;
				default:
					this.BackColor = choiceColor;

					// The choice menu opens only while the box has focus and the lookup does not
					// suppress it.
					if(this.Focused == true && lookup.SupressCompletionMenu == false)
					{
						ShowContextMenu();
					}
					return;
			}
		}

		/// <summary>
		/// Finds where the typed part ends in the full name, so the completed rest is selected.
		/// Each typed word skips name words it doesn't prefix (case-insensitive), adding their
		/// length plus 1. The last typed word adds its own length; earlier ones add the matched
		/// word's length plus 1. For "al be" against "Alpha Beta": 6 after "alpha", plus 2, giving
		/// 8, so "ta" is selected.
		/// </summary>
		void ReplaceTextWithLookup(NameLookup lookup)
		{
			string[] shown = this.Text.TrimStart().Split(new char[] { ' ' });
			string[] actual = lookup.Response[0].name.ToString().TrimStart().Split(new char[] { ' ' });

			int lastIndex = 0;
			int j = 0;
			for (int i = 0; i < shown.Length; i++)
			{
				string shownToken = shown[i].ToLower();
				// Empty tokens from repeated spaces are skipped.
				if (shownToken.Length == 0)
					continue;
				while (j < actual.Length)
				{
					string actToken = actual[j].ToLower();
					if (actToken.StartsWith(shownToken))
						break;
					lastIndex += actual[j].Length + 1;
					j ++;
				}
				if (i == shown.Length - 1)
					lastIndex += shownToken.Length;
				else if (j < actual.Length)
					lastIndex += actual[j].Length + 1;
				j++;
			}

			this.Text = lookup.Response[0].name;
			try
			{
				// Unmatched words can push the index past the end, hence the clamp.
				lastIndex = Math.Min(lastIndex, this.Text.Length);
				this.SelectionStart = lastIndex;
				this.SelectionLength = this.Text.Length - lastIndex;
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Raises TextChanged just like typed input.
		/// </summary>
		internal void SetText(string newText)
		{
			this.Text = newText;
		}

		public event EventHandler ConferencesNotValidated;
		/// <summary>
		/// Raised whenever an edit leaves the text unconfirmed.
		/// </summary>
		void FireNotValidated()
		{
			if (ConferencesNotValidated != null)
				ConferencesNotValidated(this, new EventArgs());
		}

		public event EventHandler ConferencesValidated;
		/// <summary>
		/// Raised on every confirmation path, sometimes twice for one change.
		/// </summary>
		void FireAllValidated()
		{
			if (ConferencesValidated != null)
				ConferencesValidated(this, new EventArgs());
		}

		public event EventHandler NavigateUp;
		void FireNavigateUp()
		{
			if (NavigateUp != null)
				NavigateUp(this, new EventArgs());
		}

		public event EventHandler NavigateDown;
		void FireNavigateDown()
		{
			if (NavigateDown != null)
				NavigateDown(this, new EventArgs());
		}
	}
}
