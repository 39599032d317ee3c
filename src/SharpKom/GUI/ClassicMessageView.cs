/*
 * A user control that shows one message in a display strategy control, with a top panel for the
 * texts it comments on and a bottom panel for the texts that comment on it. SetCurrentText starts
 * an asynchronous text-stat request and a content load; the stat callback is marshalled to the UI
 * thread and rebuilds both panels from the text's misc-info groups. The server is not held: each
 * access asks the host through RequestServerView. The control also has a keyboard navigation mode,
 * active whenever no text box inside it has focus, where arrow keys and Home raise RequestWalk. A
 * hidden tab stop control and a one-shot timer report focus changes through
 * IsInNavigationModeChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SharpKom.Cache;
using SharpKom.Server;
using SharpKom.Types;

namespace SharpKom.GUI
{
    public class ClassicMessageView : UserControl, IMessageDisplayControl
    {
        /// <summary>
        /// Number of the text on display, with 0 meaning none; stat callbacks for any other number
        /// are ignored, so late replies for earlier texts are dropped.
        /// </summary>
        private uint currentTextNo;
        /// <summary>
        /// Content currently handed to the display; before it is replaced, its LoadingDone handler
        /// is detached and DropEvents is called on it.
        /// </summary>
        private SharpKomMessageContent currentContent;

        /// <summary>
        /// Zero-size, last-in-tab-order control; since it is not a TextBoxBase, giving it focus
        /// puts the view in navigation mode, and it also receives KeyUp so navigation keys work
        /// while it has focus.
        /// </summary>
        private readonly UserControl baseTabStopControl;

        public ClassicMessageView()
        {
            InitializeComponent();
            // Both reference panels start collapsed and stay at the set height because AutoSize is
            // off; AddTextsToPanel opens them when texts arrive.
            commentedPanel.AutoSize = false;
            commentedPanel.Height = 0;
            commentsPanel.AutoSize = false;
            commentsPanel.Height = 0;

            baseTabStopControl = new UserControl();
            baseTabStopControl.TabIndex = 999;
            baseTabStopControl.Size = new Size(0, 0);
            baseTabStopControl.Enter += baseTabStopControl_Enter;
            baseTabStopControl.Leave += baseTabStopControl_Leave;
            baseTabStopControl.KeyUp += ClassicMessageView_KeyUp;

            Controls.Add(baseTabStopControl);

            TabIndex = 1;

            // Mouse-up in the text area is forwarded so the extra mouse buttons still page through
            // the text history when the text area takes the click itself.
            sharpKomMessageDisplayStrategy1.TextArea.MouseUp += TextArea_MouseUp;
        }

        /// <summary>
        /// Enter and Leave only start the timer, so IsInNavigationModeChanged fires on the next
        /// tick, after focus has actually settled.
        /// </summary>
        private void baseTabStopControl_Leave(object sender, EventArgs e)
        {
            tmrTriggerEventEfterFocusChanged.Enabled = true;
        }

        private void baseTabStopControl_Enter(object sender, EventArgs e)
        {
            tmrTriggerEventEfterFocusChanged.Enabled = true;
        }

        private void TextArea_MouseUp(object sender, MouseEventArgs e)
        {
            // Shifts the location by the sender's offset into the display strategy's coordinates;
            // the sender must be a Control. The handler itself only reads the button.
            this.sharpKomMessageDisplayStrategy1_MouseClick(sender,
                new MouseEventArgs(
                    e.Button,
                    e.Clicks,
                    e.Location.X + (sender as Control).Left,
                    e.Location.Y + (sender as Control).Top,
                    e.Delta));
        }

        /// <summary>
        /// Resolved anew on each access through serverView, so it follows whichever ServerView the
        /// host supplies at that moment.
        /// </summary>
        private Server.Server server
        {
            get
            {
                return this.serverView.Server;
            }
        }
        /// <summary>
        /// The host must handle RequestServerView and set Item; the event is raised with a null
        /// item and whatever the handler leaves there is returned.
        /// </summary>
        private ServerView serverView
        {
            get
            {
                EventArgs<ServerView> eventArgs = new EventArgs<ServerView>(null);
                RequestServerView(this, eventArgs);
                return eventArgs.Item;
            }
        }

        /// <summary>
        /// Callback for GetTextStatAsync that may run off the UI thread. Comment and footnote
        /// targets (comment_to, footnote_to) go into commentTo, and comment and footnote sources
        /// (commented_in, footnoted_in) go into commentedIn, in misc-info group order.
        /// </summary>
        public void TextCollection_TextUpdated(Text text)
        {
            if (text.TextNo == this.currentTextNo && text.TextStat != null)
            {
                if (InvokeRequired)
                {
                    // Re-enters this method on the UI thread without blocking the caller; the
                    // text-number check then runs again against the current value.
                    BeginInvoke(new TextCollection.OnTextUpdated(this.TextCollection_TextUpdated), new object[] { text });
                    return;
                }
                try
                {
                    List<Misc_Info_1.IReferencingText> commentTo = new List<Misc_Info_1.IReferencingText>();
                    List<Misc_Info_1.IReferencingText> commentedIn = new List<Misc_Info_1.IReferencingText>();
                    
                    // Without misc-info both lists stay empty, which collapses both panels.
                    if (text.Misc_Info != null)
                    {
                        foreach (MiscInfoGroups.MiscInfoGroup miscinfo in text.Misc_InfoGroups)
                        {
                            if (miscinfo.GetGroupType == MiscInfoGroups.MiscInfoGroup.GroupType.comment_in)
                            {
                                Misc_Info_1.commented_in commented_in = miscinfo.Items[0].Item as Misc_Info_1.commented_in;
                                commentedIn.Add(commented_in);
                            }

                            if (miscinfo.GetGroupType == MiscInfoGroups.MiscInfoGroup.GroupType.comment_to)
                            {
                                Misc_Info_1.comment_to comment_to = miscinfo.Items[0].Item as Misc_Info_1.comment_to;
                                commentTo.Add(comment_to);
                            }
                            
                            // Footnotes share the lists with comments; AddTextsToPanel tells them
                            // apart later by an F or K marker.
                            if (miscinfo.GetGroupType == MiscInfoGroups.MiscInfoGroup.GroupType.footnote_in)
                            {
                                Misc_Info_1.footnoted_in footnoted_in = miscinfo.Items[0].Item as Misc_Info_1.footnoted_in;
                                commentedIn.Add(footnoted_in);
                            }

                            if (miscinfo.GetGroupType == MiscInfoGroups.MiscInfoGroup.GroupType.footnote_to)
                            {
                                Misc_Info_1.footnote_to footnote_to = miscinfo.Items[0].Item as Misc_Info_1.footnote_to;
                                commentTo.Add(footnote_to);
                            }
                        }
                    }

                    this.SetCommentTo(commentTo);
                    this.SetCommentedIn(commentedIn);

                }
                catch (Exception e)
                {
                    // Logged and rethrown so the failure still reaches the caller.
                    SharpKomLog.Log(e.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Texts this one comments on go into the top panel, texts commenting on it into the bottom
        /// one.
        /// </summary>
        private void SetCommentTo(ICollection<Misc_Info_1.IReferencingText> commentTo)
        {
            AddTextsToPanel(commentTo, commentedPanel);
        }

        private void SetCommentedIn(ICollection<Misc_Info_1.IReferencingText> commentedIn)
        {
            AddTextsToPanel(commentedIn, commentsPanel);
        }

        /// <summary>
        /// Rebuilds a panel only when its contents differ. Old displays are detached and disposed,
        /// one MiniTextDisplay is created per text, and the panel either collapses to zero height
        /// or takes its saved height with its children sized before they are added.
        /// </summary>
        private void AddTextsToPanel(ICollection<Misc_Info_1.IReferencingText> commentTexts, Panel currentPanel)
        {
            if (IsCommentsEqual(commentTexts, currentPanel))
            {
                return;
            }

            currentPanel.SuspendLayout();
            // The list is copied first, because disposing a child control removes it from the
            // collection being walked.
            foreach (MiniTextDisplay mtd in currentPanel.Controls.Cast<MiniTextDisplay>().ToList())
            {
                mtd.ClearEvents();
                mtd.Dispose();
            }

            currentPanel.Controls.Clear();
            List<Control> controls = new List<Control>();

            foreach (Misc_Info_1.IReferencingText text in commentTexts)
            {
                string infoMarker = "";
                if (text is Misc_Info_1.footnote_to
                    || text is Misc_Info_1.footnoted_in)
                {
                    infoMarker = "F";
                }
                else
                {
                    infoMarker = "K";
                }

                MiniTextDisplay mtdsp = new MiniTextDisplay(serverView, text.Item, infoMarker);
                controls.Add(mtdsp);
            }

            if (controls.Count == 0)
            {
                currentPanel.AutoSize = false;
                currentPanel.Height = 0;
            }
            else
            {
                // The saved height is raised to at least 40: a stored 25 gives 40, a stored 120
                // stays 120.
                int height = Options.GetIntValue(currentPanel.Name + "_Height");
                currentPanel.Height = Math.Max(40, height);

                ResizePanelControls(currentPanel, controls);
                currentPanel.Controls.AddRange(controls.ToArray());
            }

            currentPanel.ResumeLayout();
        }

        /// <summary>
        /// Equality is positional and order-sensitive: a panel holding K 100 then F 200 matches the
        /// list [comment 100, footnote 200] but not the reversed list. Two empty sides compare
        /// equal, so an already collapsed panel is left untouched. Every panel child is treated as
        /// a MiniTextDisplay.
        /// </summary>
        private static bool IsCommentsEqual(ICollection<Misc_Info_1.IReferencingText> commentTexts, Panel currentPanel)
        {
            if (currentPanel.Controls.Count == commentTexts.Count)
            {
                bool equals = true;
                int i = 0;
                foreach (Misc_Info_1.IReferencingText text in commentTexts)
                {
                    Control ct = currentPanel.Controls[i++];
                    MiniTextDisplay mtdsp = ct as MiniTextDisplay;
                    if (mtdsp.TextNo != text.Item || mtdsp.Prefix != (text is Misc_Info_1.footnote_to || text is Misc_Info_1.footnoted_in ? "F" : "K"))
                    {
                        equals = false;
                    }
                }
                return equals;
            }
            return false;
        }

        /// <summary>
        /// Falls back to the number in brackets when the server has no info, so conference 42 shows
        /// as "[42]".
        /// </summary>
        private string LookupConfName(INT16 confNo)
        {
            string confName;
            Conf_Z_Info_7 cz = server.GetConfInfo(confNo);
            if (cz == null)
            {
                confName = string.Format("[{0}]", confNo);
            }
            else
            {
                confName = cz.name;
            }
            return confName;
        }

        public event EventHandler<EventArgs<uint>> NewSelectedText;

        public event EventHandler<EventArgs<ServerView>> RequestServerView;

        public event EventHandler<EventArgs<TextWalker.SearchMode>> RequestWalk;

        /// <summary>
        /// The info label is shown only for a non-null message. The previous content is detached
        /// before anything else. Text number 0 clears the panels and the display. Any other number
        /// starts the stat request and gives the new content to the display at once, then again
        /// when loading finishes.
        /// </summary>
        public void SetCurrentText(uint textNo, string infoMessage)
        {
            if (infoMessage != null)
            {
                this.lblInfoMessage.Text = infoMessage;
            }
            this.lblInfoMessage.Visible = (infoMessage != null);

            this.currentTextNo = textNo;
            if (currentContent != null)
            {
                currentContent.LoadingDone -= currentContent_LoadingDone;
                currentContent.DropEvents();
            }
            if (currentTextNo == 0)
            {
                ClearWindow();
                sharpKomMessageDisplayStrategy1.SetContent(null);
                return;
            }

            // The reply arrives through TextCollection_TextUpdated, which matches it against
            // currentTextNo, so this field must already hold the new number.
            this.server.GetTextStatAsync(this.currentTextNo, new TextCollection.OnTextUpdated(TextCollection_TextUpdated));

            currentContent = new SharpKomMessageContent(serverView, currentTextNo);
            currentContent.LoadingDone += currentContent_LoadingDone;
            sharpKomMessageDisplayStrategy1.SetContent(currentContent);
        }

        private void ClearWindow()
        {
            if (InvokeRequired)
            {
                // Invoke is synchronous, so the panels are cleared before SetCurrentText goes on
                // to empty the display.
                Invoke(new Action(this.ClearWindow));
                return;
            }
            this.SetCommentTo(new Misc_Info_1.IReferencingText[0]);
            this.SetCommentedIn(new Misc_Info_1.IReferencingText[0]);
        }

        private void currentContent_LoadingDone(object sender, EventArgs e)
        {
            // Hands the same, now loaded, content back so the display renders the finished data.
            sharpKomMessageDisplayStrategy1.SetContent(currentContent);
        }

        public bool TryScroll()
        {
            return sharpKomMessageDisplayStrategy1.TryScroll();
        }

        public bool ScrollAtEnd
        {
            get { return sharpKomMessageDisplayStrategy1.ScrollAtEnd; }
        }

        /// <summary>
        /// Reads return false and writes are ignored while the display strategy control does not
        /// exist.
        /// </summary>
        public bool DisplayDiff
        {
            get
            {
                if (sharpKomMessageDisplayStrategy1 == null)
                {
                    return false;
                }
                return sharpKomMessageDisplayStrategy1.DisplayDiff;
            }
            set
            {
                if (sharpKomMessageDisplayStrategy1 == null)
                {
                    return;
                }
                sharpKomMessageDisplayStrategy1.DisplayDiff = value;
            }
        }

        public bool DisplayRot13
        {
            get
            {
                if (sharpKomMessageDisplayStrategy1 == null)
                {
                    return false;
                }
                return sharpKomMessageDisplayStrategy1.DisplayRot13;
            }
            set
            {
                if (sharpKomMessageDisplayStrategy1 == null)
                {
                    return;
                }
	            sharpKomMessageDisplayStrategy1.DisplayRot13 = value;
            }
        }

        /// <summary>
        /// Shared Resize handler for both panels. The height is stored only above 10, so collapsing
        /// a panel to 0 keeps the last useful height for its next opening.
        /// </summary>
        private void commentedPanel_Resize(object sender, System.EventArgs e)
        {
            Panel p = sender as Panel;
            this.SuspendLayout();
            ResizePanelControls(p);
            this.ResumeLayout();

            if (p.Height > 10)
            {
                Options.SetIntValue(p.Name + "_Height", p.Height);
            }
        }

        private static void ResizePanelControls(Panel currentPanel)
        {
            ResizePanelControls(currentPanel, currentPanel.Controls);
        }

        /// <summary>
        /// Children split the width evenly with a 6-pixel gap: 533 wide with 2 children gives 533 /
        /// 2 - 6 = 260 each. An empty collection never runs the loop, so there is no division by
        /// zero.
        /// </summary>
        private static void ResizePanelControls(Panel currentPanel, System.Collections.ICollection controls)
        {
            foreach (MiniTextDisplay miniTextDisplay in controls)
            {
                miniTextDisplay.Width = currentPanel.Width / controls.Count - 6;
                miniTextDisplay.Height = currentPanel.Height - 6;
            }
        }

        public event EventHandler IsInNavigationModeChanged;

        /// <summary>
        /// Depth-first search of the whole child tree for a focused TextBoxBase.
        /// </summary>
        private bool FindTextBoxFocus(Control baseControl)
        {
            foreach (Control c in baseControl.Controls)
            {
                if (c is TextBoxBase && c.Focused)
                {
                    return true;
                }
                bool val = FindTextBoxFocus(c);
                if (val == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Navigation mode is derived from focus rather than stored. Setting it true moves focus to
        /// the hidden tab stop; setting it false focuses the display only when the view is
        /// currently in navigation mode.
        /// </summary>
        public Boolean IsInNavigationMode
        {
            get
            {
                return !FindTextBoxFocus(this);
            }
            set
            {
                if (value)
                {
                    baseTabStopControl.Focus();
                }
                else
                {
                    if (this.IsInNavigationMode)
                    {
                        this.sharpKomMessageDisplayStrategy1.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// XButton1 steps back and XButton2 steps forward in the text history; other buttons do
        /// nothing.
        /// </summary>
        private void sharpKomMessageDisplayStrategy1_MouseClick(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.XButton1:
                    serverView.NavigateBackTextHistory();
                    break;
                case MouseButtons.XButton2:
                    serverView.NavigateForwardTextHistory();
                    break;
            }
        }

        /// <summary>
        /// One-shot: it disables itself after raising the event, so one focus change gives one
        /// notification.
        /// </summary>
        private void tmrTriggerEventEfterFocusChanged_Tick(object sender, EventArgs e)
        {
            if (IsInNavigationModeChanged != null)
            {
                IsInNavigationModeChanged(this, new EventArgs());
            }
            tmrTriggerEventEfterFocusChanged.Enabled = false;
        }

        /// <summary>
        /// Escape inside a text box switches to navigation mode and is consumed. In navigation
        /// mode, arrows and Home are consumed here so child controls never move on them, and KeyUp
        /// performs the walk. Outside it they return false and skip base processing.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape && !IsInNavigationMode)
            {
                IsInNavigationMode = true;
                return true;
            }

            switch (keyData)
            {
                case Keys.Down:
                case Keys.Right:
                case Keys.Left:
                case Keys.Up:
                case Keys.Home:
                    return IsInNavigationMode;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Attached to this control and to the hidden tab stop. Only keys without modifiers count,
        /// and F2 leaves navigation mode.
        /// </summary>
        private void ClassicMessageView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Modifiers == Keys.None)
            {
                if (IsInNavigationMode)
                {
                    switch (e.KeyCode)
                    {
                        case Keys.Left:
                            this.NavigateLeft();
                            break;
                        case Keys.Right:
                            this.NavigateRight();
                            break;
                        case Keys.Up:
                            this.NavigateUp();
                            break;
                        case Keys.Down:
                            this.NavigateDown();
                            break;
                        case Keys.Home:
                            this.NavigateRoot();
                            break;
                    }
                }

                if (e.KeyCode == Keys.Escape && !IsInNavigationMode)
                {
                    IsInNavigationMode = true;
                }

                if (e.KeyCode == Keys.F2 && IsInNavigationMode)
                {
                    IsInNavigationMode = false;
                }
            }
        }

        private void NavigateRoot()
        {
            FireRequestWalk(TextWalker.SearchMode.Root);
        }

        private void NavigateUp()
        {
            FireRequestWalk(TextWalker.SearchMode.Parent);
        }

        private void NavigateDown()
        {
            FireRequestWalk(TextWalker.SearchMode.FirstChild);
        }

        private void NavigateLeft()
        {
            FireRequestWalk(TextWalker.SearchMode.PreviousGlobalSibling);
        }

        private void NavigateRight()
        {
            FireRequestWalk(TextWalker.SearchMode.NextGlobalSibling);
        }

        /// <summary>
        /// Does nothing when the host has no RequestWalk handler.
        /// </summary>
        private void FireRequestWalk(TextWalker.SearchMode searchMode)
        {
            if (RequestWalk != null)
            {
                RequestWalk(this, new EventArgs<TextWalker.SearchMode>(searchMode));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) sharpKomMessageDisplayStrategy1.Dispose();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code

        private IContainer components = null;
		private System.Windows.Forms.FlowLayoutPanel commentedPanel;
		private System.Windows.Forms.FlowLayoutPanel commentsPanel;
		private System.Windows.Forms.Splitter commentedSplitter;
		private System.Windows.Forms.Splitter commentsSplitter;
        private SharpKomMessageDisplayStrategy sharpKomMessageDisplayStrategy1;
        private System.Windows.Forms.Label lblInfoMessage;
        /// <summary>
        /// With a 1 ms interval, the tick comes just after the pending focus messages are
        /// processed.
        /// </summary>
        private System.Windows.Forms.Timer tmrTriggerEventEfterFocusChanged;

        /// <summary>
        /// Docked controls are laid out in reverse of their add order, so the label is placed at
        /// the top first, then the top panel and its splitter, then the bottom panel and its
        /// splitter, and the display, added first, fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var colorOptions = new ColorOptions();
            this.commentedPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.commentedSplitter = new System.Windows.Forms.Splitter();
            this.commentsSplitter = new System.Windows.Forms.Splitter();
            this.commentsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.lblInfoMessage = new System.Windows.Forms.Label();
            this.tmrTriggerEventEfterFocusChanged = new System.Windows.Forms.Timer(this.components);
            this.sharpKomMessageDisplayStrategy1 = new SharpKom.GUI.SharpKomMessageDisplayStrategy();
            this.SuspendLayout();
            // 
            // commentedPanel
            // 
            this.commentedPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.commentedPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.commentedPanel.Location = new System.Drawing.Point(0, 13);
            this.commentedPanel.Margin = new System.Windows.Forms.Padding(0);
            this.commentedPanel.MinimumSize = new System.Drawing.Size(3, 3);
            this.commentedPanel.Name = "commentedPanel";
            this.commentedPanel.Size = new System.Drawing.Size(533, 40);
            this.commentedPanel.TabIndex = 2;
            this.commentedPanel.Resize += new System.EventHandler(this.commentedPanel_Resize);
            // 
            // commentedSplitter
            // 
            this.commentedSplitter.Dock = System.Windows.Forms.DockStyle.Top;
            this.commentedSplitter.Location = new System.Drawing.Point(0, 53);
            this.commentedSplitter.Name = "commentedSplitter";
            this.commentedSplitter.Size = new System.Drawing.Size(533, 3);
            this.commentedSplitter.TabIndex = 6;
            this.commentedSplitter.TabStop = false;
            // 
            // commentsSplitter
            // 
            this.commentsSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.commentsSplitter.Location = new System.Drawing.Point(0, 366);
            this.commentsSplitter.Name = "commentsSplitter";
            this.commentsSplitter.Size = new System.Drawing.Size(533, 3);
            this.commentsSplitter.TabIndex = 5;
            this.commentsSplitter.TabStop = false;
            // 
            // commentsPanel
            // 
            this.commentsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.commentsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.commentsPanel.Location = new System.Drawing.Point(0, 369);
            this.commentsPanel.Margin = new System.Windows.Forms.Padding(0);
            this.commentsPanel.MinimumSize = new System.Drawing.Size(3, 3);
            this.commentsPanel.Name = "commentsPanel";
            this.commentsPanel.Size = new System.Drawing.Size(533, 40);
            this.commentsPanel.TabIndex = 4;
            this.commentsPanel.Resize += new System.EventHandler(this.commentedPanel_Resize);
            // 
            // lblInfoMessage
            // 
            this.lblInfoMessage.AutoSize = true;
            this.lblInfoMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblInfoMessage.Location = new System.Drawing.Point(0, 0);
            this.lblInfoMessage.Name = "lblInfoMessage";
            this.lblInfoMessage.Size = new System.Drawing.Size(70, 13);
            this.lblInfoMessage.TabIndex = 0;
            this.lblInfoMessage.Text = "Info message";
            this.lblInfoMessage.Visible = false;
            // 
            // tmrTriggerEventEfterFocusChanged
            // 
            this.tmrTriggerEventEfterFocusChanged.Interval = 1;
            this.tmrTriggerEventEfterFocusChanged.Tick += new System.EventHandler(this.tmrTriggerEventEfterFocusChanged_Tick);
            // 
            // sharpKomMessageDisplayStrategy1
            // 
            this.sharpKomMessageDisplayStrategy1.DisplayDiff = Options.ShowDiffmarkersByDefault;
            this.sharpKomMessageDisplayStrategy1.DisplayRot13 = false;
            this.sharpKomMessageDisplayStrategy1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sharpKomMessageDisplayStrategy1.HasTextAreaFocus = false;
            this.sharpKomMessageDisplayStrategy1.Location = new System.Drawing.Point(0, 56);
            this.sharpKomMessageDisplayStrategy1.Name = "sharpKomMessageDisplayStrategy1";
            this.sharpKomMessageDisplayStrategy1.Size = new System.Drawing.Size(533, 310);
            this.sharpKomMessageDisplayStrategy1.TabIndex = 0;
            this.sharpKomMessageDisplayStrategy1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.sharpKomMessageDisplayStrategy1_MouseClick);
            // 
            // ClassicMessageView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            colorOptions.AccentColor = System.Drawing.Color.FromArgb(237, 186, 168);
            colorOptions.CommonBackColor = System.Drawing.Color.FromArgb(255, 255, 240);
            colorOptions.ConferenceListBackColor = System.Drawing.Color.FromArgb(255, 255, 240);
            colorOptions.KomFilterColor = System.Drawing.Color.FromArgb(255, 165, 0);
            colorOptions.KomFriendColor = System.Drawing.Color.FromArgb(0, 128, 0);
            colorOptions.KomMoronColor = System.Drawing.Color.FromArgb(255, 0, 0);
            colorOptions.KomMyOwnColor = System.Drawing.Color.FromArgb(214, 181, 0);
            colorOptions.MessageTreeBackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            colorOptions.NormalMessageBackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            colorOptions.OtherConfMessageBackColor = System.Drawing.Color.FromArgb(220, 220, 220);
            colorOptions.ReadMessageBackColor = System.Drawing.Color.FromArgb(245, 245, 220);
            colorOptions.SuspendedMessageBackColor = System.Drawing.Color.FromArgb(255, 192, 203);
            colorOptions.SwoschViewShade1 = System.Drawing.Color.FromArgb(255, 255, 240);
            colorOptions.SwoschViewShade2 = System.Drawing.Color.FromArgb(245, 245, 245);
            this.BackColor = colorOptions.CommonBackColor;
            this.Controls.Add(this.sharpKomMessageDisplayStrategy1);
            this.Controls.Add(this.commentsSplitter);
            this.Controls.Add(this.commentsPanel);
            this.Controls.Add(this.commentedSplitter);
            this.Controls.Add(this.commentedPanel);
            this.Controls.Add(this.lblInfoMessage);
            this.Name = "ClassicMessageView";
            this.Size = new System.Drawing.Size(533, 409);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ClassicMessageView_KeyUp);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
