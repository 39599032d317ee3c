namespace SharpKom.GUI
{
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using SharpKom.Commands;

	/// <summary>
	/// The CommandPicker control is used for selecting a command
	/// from a given list. Matching commands are shown as context-menu items
	/// when the Up, Down or Return key is pressed while the input is not yet
	/// validated, and abbreviated commands are completed automatically.
	/// A command is only executed once the typed text has been validated.
	/// </summary>
	public class CommandPicker : RichTextBox
	{
		private ContextMenuStrip contextMenu;
		private ToolStripMenuItem[] menuCompletions;
		private ToolStripMenuItem[] externalMenuItems;
		private Keys lastKeyDown;
		/// <summary>
		/// Fonts are fixed at construction; the okay font differs only in style.
		/// </summary>
		private readonly Font normalFont;
		private readonly Font okFont;
		private CommandLookup lookup = new CommandLookup();
		private readonly Color okColor = Color.LightGreen;
		private readonly Brush lookupBrush = Brushes.Gray;
		private readonly Color choiceColor = Color.LightSkyBlue;
		private readonly Color errorColor = Color.Coral;
		private readonly Color everyoneColor = Color.LightPink;

		/// <summary>
		/// This delegate is the event-handler 'type'.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Event arguments.</param>
		public delegate void ExecuteCommandEventHandler(object sender, ExecuteCommandEventArgs e);
		
		/// <summary>
		/// Constructor creates a new CommandPicker.
		/// </summary>
		public CommandPicker()
		{
			this.contextMenu = new ContextMenuStrip();
			this.contextMenu.Opening += new CancelEventHandler(contextMenu_Opening);
			this.contextMenu.Closed += new ToolStripDropDownClosedEventHandler(contextMenu_Closed);
			// Runs before any external items exist, so the menu starts empty.
			this.ResetContextMenu();
			this.ContextMenuStrip = contextMenu;
			this.DetectUrls = false;
			this.Multiline = false;
			this.Leave += new System.EventHandler(this.rTBox_Leave);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.rTBox_KeyDown);
			this.TextChanged += new System.EventHandler(this.rTBox_TextChanged);
			this.normalFont = this.Font;
			this.okFont = new Font(this.normalFont, FontStyle.Bold);
			// Validated input is shown bold, except on Mono.
			if (MonoHelpers.RuntimeChecker.IsRunningOnMono)
			{
				// In Mono, a validated entry is shown in italics instead.
				this.okFont = new Font(this.normalFont, FontStyle.Italic);
			}

			this.BackColorChanged += new EventHandler(rTBox_BackColorChanged);
		}

		/// <summary>
		/// This property is used for setting a command 'look-up' dictionary, 
		/// not provided by this control.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, BaseCommand> Commands
		{
			set { this.lookup.Commands = value; }
		}

		/// <summary>
		/// Handle the <c>ESCape</c> key for clearing the picker.
		/// </summary>
		/// <param name="keyData">The key pressed.</param>
		/// <returns>Returns true if the key was handled here.</returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Escape or CTRL+G clear the input
			if (keyData == (Keys.Control | Keys.G) || keyData == Keys.Escape)
			{
				this.ClearPicker();
				this.Visible = false;
				return true;
			}

			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Change the font when the RichTextBox's backcolor has been modified.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Event arguments.</param>
		private void rTBox_BackColorChanged(object sender, EventArgs e)
		{
			// The font follows the back color: whatever sets BackColor to okColor also switches to
			// the okay font.
			if (this.BackColor == this.okColor)
			{
				this.Font = this.okFont;
				return;
			}

			this.Font = this.normalFont;
		}

		/// <summary>
		/// This property is true only when the edit-box is empty.
		/// </summary>
		public bool IsEmpty
		{
			// Whitespace-only input counts as empty here, unlike Empty below.
			get { return this.Text.Trim().Length == 0; }
		}

		/// <summary>
		/// This property is true if the current text is in the set of valid commands.
		/// </summary>
		public bool IsAllValidated
		{
			get
			{
				// Response reflects the last lookup, which may predate the current text. Matching
				// is exact and case-sensitive.
				string[] resp = this.lookup.Response;

				if (resp.Length == 0)
				{
					return false;
				}

				foreach (string rs in resp)
				{
					if (this.Text == rs) { return true; }
				}

				return false;
			}
		}

		/// <summary>
		/// Returns whether the control as no input provided or not.
		/// </summary>
		public bool Empty
		{
			get { return this.TextLength == 0; }
		}
		
		/// <summary>
		/// Get and set the external context menu items, that will be appended
		/// to the list of commands in the control's context menu.
		/// </summary>
		/// <returns>The list of context menu items.</returns>
		public ToolStripMenuItem[] ExternalContextMenuItems
		{
			get
			{
				return this.externalMenuItems;
			}
			
			set
			{
				this.externalMenuItems = value;
				// Rebuilt at once, so new items show even while no completions exist.
				this.ResetContextMenu();
			}
		}

		/// <summary>
		/// Clears the contents of the picker.
		/// </summary>
		public void ClearPicker()
		{
			this.Clear();
			this.ClearUndo();
			this.BackColor = SystemColors.Window;
			if (this.lookup != null) { this.lookup.ClearLookup(); }
		}

		/// <summary>
		/// Opens the context menu <em>if</em> the input is not complete 
		/// <em>and</em> if we have a potential command found in the lookup table.
		/// </summary>
		public void openContextMenuIfNeeded()
		{
			if (!this.IsAllValidated && (this.lookup.Response.Length != 0))
			{
				this.ShowContextMenu();
			}
		}

		/// <summary>
		/// Resets the context menu to the preconfigured, initial state, thereby
		/// regenerating all sub-menus as necessary.</summary>
		private void ResetContextMenu()
		{
			// Clear does not dispose; external items belong to the caller and are reused, while
			// completion items are owned and disposed here.
			this.contextMenu.Items.Clear();

			if (this.externalMenuItems != null)
			{
				this.contextMenu.Items.AddRange(this.externalMenuItems);
			}

			if (this.menuCompletions != null)
			{
				foreach (ToolStripMenuItem m in this.menuCompletions)
				{
					m.Dispose();
				}
				this.menuCompletions = null;
			}
		}

		/// <summary>
		/// Perform the lookup of the typed, and find it.
		/// Hence, automatic completion is here ;-)
		/// </summary>
		public void DoCompletion()
		{
			// No match only colors the box; one match replaces the text and validates; several
			// fill in their common prefix.
			this.lookup.Lookup = this.Text;
			switch (this.lookup.Response.Length)
			{
				case 0:
					//no such conference found, do some nice eye-candy here
					this.BackColor = errorColor;
					break;

				case 1:
					// auto-complete the conference and remove the context-menu
					this.ReplaceTextWithLookup();
					this.BackColor = okColor;
					this.FireAllValidated();
					break;

				default:
					// multiple possibilites found, auto-complete as much as possible
					// and wait for user-action
					// On every key-stroke, we find the new choices.
					this.ReplacePartWithLookup();
					this.BackColor = choiceColor;
					break;
			}
		}

		/// <summary>Displays the context menu.</summary>
		private void ShowContextMenu()
		{
			// Find the position of the next character right of the caret and open the ContextMenu.
			Point nextCharPos = this.GetPositionFromCharIndex(this.SelectionStart + 1);
			// The menu opens one character right of the caret.
			this.contextMenu.Show(this, nextCharPos);
		}

		/// <summary>
		/// Event-handler for the picker losing focus, in order to
		/// automatically perform conference completions.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Event arguments.</param>
		private void rTBox_Leave(object sender, System.EventArgs e)
		{
			// Leaving with partial input completes it, so focus loss acts like Return.
			if (!this.IsAllValidated && !this.IsEmpty)
			{
				this.DoCompletion();
			}
		}

		/// <summary>
		/// Call completion on Up and Down key press, and execute the
		/// validated command on Return.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Event arguments.</param>
		private void rTBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Remembered so TextChanged can skip completion after Backspace or Delete, which would
			// otherwise re-insert the removed characters.
			this.lastKeyDown = e.KeyCode;

			if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
			{
				this.DoCompletion();
				this.openContextMenuIfNeeded();
			}
			else if (e.KeyCode == Keys.Return)
			{
				if (this.IsAllValidated)
				{
					// Only an exact validated text executes; anything else completes and offers
					// choices.
					this.FireExecuteCommand(this.lookup.Command_list[this.Text]);
				}
				else
				{
					this.DoCompletion();
					this.openContextMenuIfNeeded();
				}
			}
		}

		/// <summary>
		/// Handle text-changed events for the input controL.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Event arguments.</param>
		private void rTBox_TextChanged(object sender, System.EventArgs e)
		{
			if (this.IsAllValidated)
			{
				this.FireAllValidated();
			}
			else
			{
				this.BackColor = SystemColors.Window;
				this.FireNotValidated();
	            
				if (this.lastKeyDown != Keys.Back && this.lastKeyDown != Keys.Delete &&
					this.Text.Trim().Length > 0)
				{
					this.DoCompletion();
				}

				// Empty input is reported as validated.
				if (this.IsEmpty)
				{
					this.FireAllValidated();
				}
			}

			// Cleared so a later text change not caused by a key is not taken as a deletion.
			this.lastKeyDown = Keys.None;
		}

		/// <summary>
		/// Get rid of the child menu items when closed.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Event arguments.</param>
		private void contextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			this.ResetContextMenu();
		}

		/// <summary>
		/// Build the items (names) of the context menu for each conference found.
		/// </summary>	
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Event arguments.</param>
		private void contextMenu_Opening(object sender, CancelEventArgs e)
		{
			if ((this.lookup.Response != null) || (this.IsAllValidated))
			{
				// This clear also drops the external items; Closed restores them through
				// ResetContextMenu, which also disposes these completions.
				this.contextMenu.Items.Clear();

				if (this.IsAllValidated)
				{
					this.menuCompletions = new ToolStripMenuItem[1];
					this.menuCompletions[0] = new ToolStripMenuItem("Conference name already matched.");
					this.menuCompletions[0].Enabled = false;
				}
				else if (this.lookup.Response.Length == 0)
				{
					this.menuCompletions = new ToolStripMenuItem[1];
					this.menuCompletions[0] = new ToolStripMenuItem("No matching conference found.");
					this.menuCompletions[0].Enabled = false;
				}
				else
				{
					// a list of conferences has been found (or one, when the text was shortened
					// after its completion), add them as candidates
					// to the context menu strip.
					string[] cmdCompletions = this.lookup.Response;

					this.menuCompletions = new ToolStripMenuItem[cmdCompletions.Length];
					for (int n = 0; n < cmdCompletions.Length; n++)
					{
						this.menuCompletions[n] = new ToolStripMenuItem(cmdCompletions[n]);
						this.menuCompletions[n].Click += new System.EventHandler(this.menuCompletions_Click);
					}
				}

				this.contextMenu.Items.AddRange(this.menuCompletions);
			}
		}

		/// <summary>Replaces text in <see cref="CommandPicker"/> with the selected completion item from the ContextMenu.</summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Event arguments.</param>
		private void menuCompletions_Click(object sender, EventArgs e)
		{
			// Set new text and change color of RichTextBox to match ok-Color.
			// The text changed event will fire the application event AllValidated.
			this.Text = sender.ToString();
			this.SelectionStart = this.Text.Length;
			this.BackColor = okColor;
			this.FireAllValidated();
		}

		/// <summary>
		/// Substitute as many characters as possible from the 
		/// current list of options (command shortcuts) into the input control.
		/// </summary>
		private void ReplacePartWithLookup()
		{
			// Only reached with two or more responses, so index 0 always exists.
			string[] possibilities = this.lookup.Response;
				
			// Longest common prefix, case-sensitive: "list news" and "list new texts" give "list
			// new".
			string shortest = possibilities[0];
			int n;

			foreach (string toCompare in possibilities)
			{
				n = 0;
				while (n < Math.Min(shortest.Length, toCompare.Length))
				{
					if (shortest[n] != toCompare[n])
					{
						break;
					}
					n++;
				}

				shortest = shortest.Substring(0, n);
			}

			// if nothing matched we can't replace anything
			if (!String.IsNullOrEmpty(shortest) && !this.Text.StartsWith(shortest))
			{
				this.ReplaceWithStringAndSelect(shortest);
			}
		}

		/// <summary>Replaces the entire text in the control with the first 
		/// entry in the lookup completion search.</summary>
		private void ReplaceTextWithLookup()
		{
			string commandEntry = this.lookup.Response[0];
			this.ReplaceWithStringAndSelect(commandEntry);
		}
		
		/// <summary>Replaces the entire text in the picker with the given entry,
		/// while maintaining any typed in command arguments following the
		/// condensed text.</summary>
		/// <param name="replaceString">Filter command string.</param>
		private void ReplaceWithStringAndSelect(string replaceString)
		{
			// split user input and first match of lookup table at their
			// blanks and check if the lookup result contains the user input
			// in every chunk separated by blanks to avoid errors e.g. while
			// pasting a command without options (e.g "adp " instead of "schauen -a")
			string[] userInput = this.Text.TrimStart().Split(' ');
			string[] lookupMatch = replaceString.TrimStart().Split(' ');

			// Position where the typed part ends in the new text. With input "li n" and match
			// "list news": "li" is not last, so 4 + 1 = 5; "n" is last, so 5 + 1 = 6, and "ews"
			// ends up selected.
			int userWordIdx = 0;
			int lookupWordIdx = 0;

			// while user input chunks are still left
			for (int i = 0; i < userInput.Length; i++)
			{
				string userWord = userInput[i].ToLower();
				// Empty chunks from repeated blanks are skipped.
				if (userWord.Length > 0)
				{
					// while we haven't reached the next possible position get lookup chunks
					while (lookupWordIdx < lookupMatch.Length &&
						   !lookupMatch[lookupWordIdx].ToLower().StartsWith(userWord))
					{
						// Lookup words the user skipped are counted with their trailing blank.
						userWordIdx += (lookupMatch[lookupWordIdx].Length + 1);
						lookupWordIdx++;
					}

					// special case: last user input chunk is not 
					// finished, so highlight it
					if (i == userInput.Length - 1)
					{
						userWordIdx += userWord.Length;
					}
					else
					{
						// blank wasn't added to the length, so add it
						if (lookupWordIdx < lookupMatch.Length)
						{
							userWordIdx += lookupMatch[lookupWordIdx].Length + 1;
						}
					}
					lookupWordIdx++;
				}
			}

			// set the new mixed text and set the cursor to the position behind the user input
			this.Text = replaceString;

			try
			{
				// Clamped because words that match nothing can push the position past the end of
				// the text.
				userWordIdx = Math.Min(userWordIdx, this.Text.Length);
				this.SelectionStart = userWordIdx;
				this.SelectionLength = this.Text.Length - userWordIdx;
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Event firing when the search text cannot be validated as a conference.
		/// </summary>
		public event EventHandler ConferencesNotValidated;
		private void FireNotValidated()
		{
			if (this.ConferencesNotValidated != null)
			{
				// Invokes the delegates.
				this.ConferencesNotValidated(this, new EventArgs());
			}
		}

		/// <summary>
		/// Event firing when the search text has been validated in the
		/// lookup as a conference.
		/// </summary>
		public event EventHandler ConferencesValidated;
		private void FireAllValidated()
		{
			if (this.ConferencesValidated != null)
			{
				// Invokes the delegates.
				this.ConferencesValidated(this, new EventArgs());
			}
		}
		
		/// <summary>
		/// Event firing when a validated command is to be executed.
		/// </summary>
		public event ExecuteCommandEventHandler ExecuteCommand;
		private void FireExecuteCommand(BaseCommand cmd)
		{
			if (this.ExecuteCommand != null)
			{
				// Invokes the delegates.
				this.ExecuteCommand(this, new ExecuteCommandEventArgs(cmd));
			}

			// The input is cleared after execution even when no handler is attached.
			this.Clear();
			this.ClearUndo();
		}
	}
}
