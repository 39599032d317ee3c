/*
 * Shows one text in a read-only rich text box: a bold header with the prefix, the text number and
 * the author's name, then the body, on a background colored by read state. The constructor asks
 * the server for the complete text asynchronously and subscribes to text updates. Each arrival
 * that has a TextStat draws the text and sends an author status request, and the request's
 * completion draws it again. Drawing is moved onto the constructing thread with BeginInvoke and
 * waits until the window handle exists.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using SharpKom.Cache;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Types;

#endregion

namespace SharpKom.GUI {
    public class MiniTextDisplay : RichTextBox, IDisposable {
        #region Fields

        internal static Font authorFont = new Font("Courier New", 8, FontStyle.Bold);
        internal static Font normalFont = new Font("Courier New", 8);
        private uint textNo;
        private string prefix;
        private Text text;
        private ServerView serverView;
        /// <summary>
        /// The thread that constructs the control is taken as its UI thread, and DisplayText
        /// compares against it to decide whether to marshal.
        /// </summary>
        private readonly System.Threading.Thread uiThread = System.Threading.Thread.CurrentThread;
        /// <summary>
        /// This is resolved through serverView on every use, so it throws when serverView was never
        /// set, as with the parameterless constructor alone.
        /// </summary>
        private Server.Server server { get { return serverView.Server; } }

        #endregion

        #region Constructors

        public MiniTextDisplay() {
            InitializeComponent();
            Font = normalFont;
            ReadOnly = true;
        }

        public MiniTextDisplay(ServerView serverView, uint textNo, string prefix) : this() {
            this.textNo = textNo;
            this.prefix = prefix;
            this.serverView = serverView;
            server.GetCompleteTextAsync((INT32)textNo, OnTextComplete);
            // Only ClearEvents removes this subscription; Dispose does not.
            server.TextUpdated += new Cache.TextCollection.OnTextUpdated(server_TextUpdated);
        }

        #endregion

        #region Properties

        public uint TextNo {
            get {
                return textNo;
            }
        }

        public string Prefix {
            get {
                return prefix;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Updates for other text numbers are ignored.
        /// </summary>
        private void server_TextUpdated(Text text) {
            if(text.TextNo == textNo)
                OnTextComplete(text);
        }

        /// <summary>
        /// A text without a TextStat is stored but not drawn. Each text that can be drawn also
        /// sends a new author status request, so one arrival leads to two redraws.
        /// </summary>
        private void OnTextComplete(Text text) {
            this.text = text;
            if(text.TextStat != null) {
                DisplayText();
                var request = new get_uconf_stat_8();
                request.conference = text.Author;
                request.Complete += reqAuthName_Complete;
                server.Send(request);
            }
        }

        /// <summary>
        /// Checks every recipient-type Misc_Info entry against the member conferences. Example:
        /// recipients 5 (member, read) and 7 (member, unread) make the text unread, so it gets the
        /// suspended color if suspended and the normal color otherwise. If no recipient is a member
        /// conference, it gets the other-conference color whatever its read state.
        /// </summary>
        private Color GetTextColor(Text text) {
            var color = Options.Colors.NormalMessageBackColor;
            bool isOwnConf = false;
            bool textUnread = false;
            foreach(var info in text.Misc_Info) {
                if(info.Item is Misc_Info_1.IRecipientish) {
                    var conf = server.MemberConferences[(uint)(info.Item as Misc_Info_1.IRecipientish).Item];
                    if(conf.IsMember) {
                        isOwnConf = true;
                        if(!conf.IsTextRead(textNo))
                            textUnread = true;
                    }
                }
            }
            if(isOwnConf) {
                if(!textUnread)
                    color = Options.Colors.ReadMessageBackColor;
                else if(text.Suspended)
                    color = Options.Colors.SuspendedMessageBackColor;
            } else
                color = Options.Colors.OtherConfMessageBackColor;
            return color;
        }

        private void reqAuthName_Complete(Request request) {
            // Unhooks from the finished request, then redraws now that the author lookup has
            // returned.
            request.Complete -= reqAuthName_Complete;
            DisplayText();
        }

        private void DisplayText() {
            try {
                // Without a handle nothing is drawn, and OnHandleCreated draws it later.
                if(!IsHandleCreated)
                    return;
                // A call from another thread is posted again to the UI thread, and this call
                // returns at once.
                if(System.Threading.Thread.CurrentThread != uiThread)
                    BeginInvoke(new Action(DisplayText));
                else {
                    try {
                        BackColor = GetTextColor(text);

                        // Example: prefix "#" and text 1234 give "#1234 by " (9 characters), so an
                        // author name "Foo" takes positions 9 to 11.
                        var textIdText = prefix + textNo + " by ";
                        var authName = server.MemberConferences[text.Author].Name;

                        var header = textIdText + authName + Environment.NewLine;
                        Text = header;

                        SelectionStart = 0;
                        SelectionLength = header.Length;
                        SelectionFont = authorFont;

                        // The caret moves to the end with the regular font, so the appended body
                        // is not bold.
                        SelectionStart = Text.Length;
                        SelectionFont = normalFont;
                        if(this.text.TextContent != null)
                            AppendText(this.text.TextContent);

                        var cache = server.CurrentUserAreaCache;
                        // Only the first match colors the author name, checked in this order:
                        // friend, moron, filter sender, then own text.
                        if(cache.IsFriend(text.Author)) {
                            SelectionStart = textIdText.Length;
                            SelectionLength = authName.Length;
                            SelectionColor = Options.Colors.KomFriendColor;
                        } else if(cache.IsMoron(text.Author)) {
                            SelectionStart = textIdText.Length;
                            SelectionLength = authName.Length;
                            SelectionColor = Options.Colors.KomMoronColor;
                        } else if(cache.IsFilterSender(text.Author)) {
                            SelectionStart = textIdText.Length;
                            SelectionLength = authName.Length;
                            SelectionColor = Options.Colors.KomFilterColor;
                        } else if(text.Author == server.MyNumber) {
                            SelectionStart = textIdText.Length;
                            SelectionLength = authName.Length;
                            SelectionColor = Options.Colors.KomMyOwnColor;
                        }

                        if(cache.IsFilterSender(text.Author)) {
                            SelectionStart = 1;
                            // Colors the identifier without its first character and the trailing "
                            // by ": for "#1234 by " that is start 1 and length 9 - 5 = 4, which is
                            // exactly "1234".
                            SelectionLength = textIdText.Length - 5;
                            SelectionColor = Options.Colors.KomFilterColor;
                        }
                        // The same span is colored if any recipient conference is a filter
                        // recipient.
                        foreach(var info in text.Misc_Info)
                            if((info.Item is Misc_Info_1.IRecipientish) && cache.IsFilterRecipient((uint)(info.Item as Misc_Info_1.IRecipientish).Item)) {
                                SelectionStart = 1;
                                SelectionLength = textIdText.Length - 5;
                                SelectionColor = Options.Colors.KomFilterColor;
                            }

                        SelectionStart = 0;
                        SelectionLength = 0;
                    } catch(Exception ex) {
                        // Logs the exception and throws it again, so the handlers below or the
                        // caller still get it.
                        SharpKomLog.Log(ex.ToString());
                        throw;
                    }
                }
            } catch(ObjectDisposedException ex) {
                // Disposal or handle errors while drawing are only logged, with a debugger break
                // when a debugger is attached; all other exceptions propagate.
                SharpKomLog.Log("Handled:" + Environment.NewLine + ex.ToString());
                if(Debugger.IsAttached)
                    Debugger.Break();
            } catch(InvalidOperationException ex) {
                SharpKomLog.Log("Handled:" + Environment.NewLine + ex.ToString());
                if(Debugger.IsAttached)
                    Debugger.Break();
            }
        }

        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            // Draws a text that arrived before the handle existed, because DisplayText skipped it
            // at that time.
            if(text != null && text.TextStat != null)
                DisplayText();
        }

        protected override void OnDoubleClick(EventArgs e) {
            base.OnDoubleClick(e);
            // Passes the loaded text's number, or 0 when no text has arrived yet.
            if(text != null)
                serverView.SetNewText(text.TextNo);
            else
                serverView.SetNewText(0);
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            // The side buttons navigate the text history and skip base.OnMouseUp, so no MouseUp
            // event is raised for them.
            switch(e.Button) {
                case MouseButtons.XButton1:
                    serverView.NavigateBackTextHistory();
                    break;
                case MouseButtons.XButton2:
                    serverView.NavigateForwardTextHistory();
                    break;
                default:
                    base.OnMouseUp(e);
                    if(e.Button == MouseButtons.Right)
                        serverView.GetMainForm.ShowTextContextMenu(this, e.Location, textNo, server.IsTextSuspended(textNo));
                    break;
            }
        }

        public void ClearEvents() {
            // Guards against a control built with the parameterless constructor, which never
            // subscribed.
            if(serverView != null) {
                server.TextUpdated -= server_TextUpdated;
            }
        }
        #endregion

        #region IDisposable Members

        protected override void Dispose(bool disposing) {
            if(disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private IContainer components;

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
