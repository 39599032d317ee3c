/*
 * Provides the editor for composing a new text, letter, comment or footnote and sending it to a
 * LysKOM-style server. A ConferencePickers panel at the top holds the recipients, and the lower
 * split panel holds the subject, the body (or an image preview) and the buttons. The Create…
 * methods first reset the fields through ClearFields and set textMode, then fire asynchronous
 * text-stat requests whose callbacks fill in recipients, subject, author name and member checkers.
 * Sending runs as a chain: SendText checks input and builds recipient misc-info, then
 * SendTextStep2, SendTextStep3 (comments only) and SendTextStep4, which assembles aux-items and
 * issues the create request. The request's completion either closes the tab or re-enables the form
 * with an error.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using SharpKom.Cache;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Types;
using WhelkMud.WindowOutput;
using Environment = System.Environment;

#endregion

namespace SharpKom.GUI
{
    /// <summary>
    /// The control is hosted in a TabPage of a TabControl whose first page holds a NewTextOptions
    /// panel; newTextOptions1 and CloseControl both depend on that layout.
    /// </summary>
    public class NewTextControl : UserControl, ILanguageControl
    {
        #region TextMode enum

        /// <summary>
        /// Chooses what SendTextStep2 and SendTextStep3 add to the misc-info list: nothing extra, a
        /// comment_to item, or a footnote_to item pointing at commentOrFootnoteTo.
        /// </summary>
        private enum TextMode
        {
            Normal,
            CommentTo,
            FootnoteTo
        }

        #endregion

        /// <summary>
        /// Minimum pixel height kept for the editor panel (Panel2) when the recipient pickers grow;
        /// used by AdjustPanelHeight.
        /// </summary>
        private const int MinPanel2Height = 180;
        private IContainer components;
        private Label lblSubject;
        private ExtendedRichTextBox txtArticle;
        private TextBox txtSubject;
        private Button btnCancel;
        private Label lblText;
        private Button btnSend;
        private Label lblFootnoteOrTextDescription;
        private Label lblFootnoteOrTextName;
        private Button btnQuoteReply;
        private Button btnPasteAsQuoted;
        private Button btnNavigateToComment;
        private Button btnCheckSpelling;
        private PictureBox pictPreview;
        private ContextMenuStrip sendformContextMenu;
        private ToolStripMenuItem sendAnImageToolStripMenuItem;
        private SplitContainer splitContainer1;
        /// <summary>
        /// Raw bytes of the image picked in CreateImage; when non-null, SendText sends these bytes
        /// instead of the typed body, and SendTextStep4 labels the content type as an image.
        /// </summary>
        private byte[] sendImage;
        private ConferencePickers conferencePickers;
        /// <summary>
        /// Set by CreateNewText, CreateNewLetter, CreateComment, CreatePrivateReply and
        /// CreateFootnote before any async callback that reads it, such as
        /// textStatReqRcpt_Complete_Body.
        /// </summary>
        private TextMode textMode;
        /// <summary>
        /// Number of the text being commented or footnoted; set by ShowCommentedTextNo and read
        /// when sending, when quoting, by the navigate button and by SetCommentAuthorMemberChecker.
        /// </summary>
        private uint commentOrFootnoteTo;
        /// <summary>
        /// Comment count of the commented text when editing began, compared against a fresh count
        /// in SendTextStep4 to warn about new comments.
        /// </summary>
        private int commentsBefore;
        /// <summary>
        /// Text object returned by the initial text-stat; it stays null until
        /// OnInitCommentCountComplete runs, and CountComments treats null as zero comments.
        /// </summary>
        private Text commentedText;
        private Server.Server server;
        private ServerView serverView;
        /// <summary>
        /// Checks membership for the user's own person number; it is recreated in ClearFields so
        /// every new draft starts with a fresh checker.
        /// </summary>
        private MemberChecker authorMemberChecker;
        /// <summary>
        /// Written from a request-completion callback and read later on the UI thread in
        /// SendTextStep2, hence volatile; it stays null until the commented text's author is known.
        /// </summary>
        private volatile MemberChecker commentAuthorMemberChecker;
        private ToolStripMenuItem rot13SelectedTextToolStripMenuItem;
        private ToolStripMenuItem pasteAsQuotedToolStripMenuItem;

        /// <summary>
        /// Options.BreakAt70Change is a static event, so the handler is removed here to keep
        /// Options from referencing a disposed control; removing it again after CloseControl has no
        /// effect.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Options.BreakAt70Change -= Options_BreakAt70Change;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: Panel1 of the horizontal split has a fixed size and an immovable
        /// splitter, and InitializeManualControls later fills it with the recipient pickers;
        /// AdjustPanelHeight then sets its height.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            lblFootnoteOrTextDescription = new Label();
            btnCancel = new Button();
            lblText = new Label();
            btnSend = new Button();
            lblSubject = new Label();
            lblFootnoteOrTextName = new Label();
            txtSubject = new TextBox();
            btnQuoteReply = new Button();
            btnPasteAsQuoted = new Button();
            btnNavigateToComment = new Button();
            pictPreview = new PictureBox();
            sendformContextMenu = new ContextMenuStrip(components);
            sendAnImageToolStripMenuItem = new ToolStripMenuItem();
            btnCheckSpelling = new Button();
            splitContainer1 = new SplitContainer();
            txtArticle = new ExtendedRichTextBox();
            ((ISupportInitialize) (pictPreview)).BeginInit();
            sendformContextMenu.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            SuspendLayout();

            // 
            // lblFootnoteOrTextDescription
            // 
            lblFootnoteOrTextDescription.Location = new Point(3, 6);
            lblFootnoteOrTextDescription.Name = "lblFootnoteOrTextDescription";
            lblFootnoteOrTextDescription.Size = new Size(97, 20);
            lblFootnoteOrTextDescription.TabIndex = 6;
            lblFootnoteOrTextDescription.Text = "Comment to";
            lblFootnoteOrTextDescription.TextAlign = ContentAlignment.MiddleRight;

            // 
            // btnCancel
            // 
            btnCancel.Anchor = ((AnchorStyles) ((AnchorStyles.Left | AnchorStyles.Bottom)));
            btnCancel.Location = new Point(3, 182);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(97, 23);
            btnCancel.TabIndex = 13;
            btnCancel.Text = "Cance&l";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(btnCancel_Click);

            // 
            // lblText
            // 
            lblText.Location = new Point(0, 42);
            lblText.Name = "lblText";
            lblText.Size = new Size(100, 20);
            lblText.TabIndex = 9;
            lblText.Text = "Te&xt";
            lblText.TextAlign = ContentAlignment.MiddleRight;

            // 
            // btnSend
            // 
            btnSend.Anchor = ((AnchorStyles) ((AnchorStyles.Left | AnchorStyles.Bottom)));
            btnSend.Location = new Point(3, 211);
            btnSend.Name = "btnSend";
            btnSend.Size = new Size(97, 23);
            btnSend.TabIndex = 14;
            btnSend.Text = "&Send";
            btnSend.UseVisualStyleBackColor = true;
            btnSend.Click += new EventHandler(btnSend_Click);

            // 
            // lblSubject
            // 
            lblSubject.Location = new Point(0, 24);
            lblSubject.Name = "lblSubject";
            lblSubject.Size = new Size(100, 20);
            lblSubject.TabIndex = 7;
            lblSubject.Text = "S&ubject";
            lblSubject.TextAlign = ContentAlignment.MiddleRight;

            // 
            // lblFootnoteOrTextName
            // 
            lblFootnoteOrTextName.AutoSize = true;
            lblFootnoteOrTextName.Location = new Point(103, 6);
            lblFootnoteOrTextName.Name = "lblFootnoteOrTextName";
            lblFootnoteOrTextName.Size = new Size(35, 13);
            lblFootnoteOrTextName.TabIndex = 3;
            lblFootnoteOrTextName.Text = "label1";

            // 
            // txtSubject
            // 
            txtSubject.Anchor = ((AnchorStyles)
                                 ((((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right))));
            txtSubject.Location = new Point(106, 24);
            txtSubject.Name = "txtSubject";
            txtSubject.Size = new Size(348, 20);
            txtSubject.TabIndex = 8;

            // 
            // btnQuoteReply
            // 
            btnQuoteReply.Anchor = ((AnchorStyles) ((AnchorStyles.Left | AnchorStyles.Bottom)));
            btnQuoteReply.Location = new Point(3, 153);
            btnQuoteReply.Name = "btnQuoteReply";
            btnQuoteReply.Size = new Size(97, 23);
            btnQuoteReply.TabIndex = 12;
            btnQuoteReply.Text = "&Quote reply";
            btnQuoteReply.UseVisualStyleBackColor = true;
            btnQuoteReply.Click += new EventHandler(btnQuoteReply_Click);

            // 
            // btnPasteAsQuoted
            // 
            btnPasteAsQuoted.Anchor = ((AnchorStyles) ((AnchorStyles.Left | AnchorStyles.Bottom)));
            btnPasteAsQuoted.Location = new Point(3, 124);
            btnPasteAsQuoted.Name = "btnPasteAsQuoted";
            btnPasteAsQuoted.Size = new Size(97, 23);
            btnPasteAsQuoted.TabIndex = 11;
            btnPasteAsQuoted.Text = "&Paste as quoted";
            btnPasteAsQuoted.UseVisualStyleBackColor = true;
            btnPasteAsQuoted.Click += new EventHandler(btnPasteAsQuoted_Click);

            // 
            // btnNavigateToComment
            // 
            btnNavigateToComment.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Right)));
            btnNavigateToComment.Location = new Point(265, 1);
            btnNavigateToComment.Name = "btnNavigateToComment";
            btnNavigateToComment.Size = new Size(75, 23);
            btnNavigateToComment.TabIndex = 15;
            btnNavigateToComment.Text = "Navigate &to";
            btnNavigateToComment.UseVisualStyleBackColor = true;
            btnNavigateToComment.Visible = false;
            btnNavigateToComment.Click += new EventHandler(btnNavigateToComment_Click);

            // 
            // pictPreview
            // 
            pictPreview.Anchor = ((AnchorStyles)
                                  ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            pictPreview.Location = new Point(6, 79);
            pictPreview.Name = "pictPreview";
            pictPreview.Size = new Size(42, 29);
            pictPreview.TabIndex = 17;
            pictPreview.TabStop = false;
            pictPreview.Visible = false;

            // 
            // sendformContextMenu
            // 
            sendformContextMenu.Items.AddRange(new ToolStripItem[] {sendAnImageToolStripMenuItem});
            sendformContextMenu.Name = "contextMenuStrip1";
            sendformContextMenu.Size = new Size(153, 26);

            // 
            // sendAnImageToolStripMenuItem
            // 
            sendAnImageToolStripMenuItem.Name = "sendAnImageToolStripMenuItem";
            sendAnImageToolStripMenuItem.Size = new Size(152, 22);
            sendAnImageToolStripMenuItem.Text = "Send an image";
            sendAnImageToolStripMenuItem.Click += new EventHandler(sendAnImageToolStripMenuItem_Click);

            // 
            // btnCheckSpelling
            // 
            btnCheckSpelling.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Right)));
            btnCheckSpelling.Location = new Point(346, 1);
            btnCheckSpelling.Name = "btnCheckSpelling";
            btnCheckSpelling.Size = new Size(108, 23);
            btnCheckSpelling.TabIndex = 18;
            btnCheckSpelling.Text = "Check Spellin&g";
            btnCheckSpelling.UseVisualStyleBackColor = true;
            btnCheckSpelling.Click += new EventHandler(btnCheckSpelling_Click);

            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.FixedPanel = FixedPanel.Panel1;
            splitContainer1.IsSplitterFixed = true;
            splitContainer1.Location = new Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;

            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.AutoScroll = true;

            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(btnNavigateToComment);
            splitContainer1.Panel2.Controls.Add(btnCheckSpelling);
            splitContainer1.Panel2.Controls.Add(txtArticle);
            splitContainer1.Panel2.Controls.Add(pictPreview);
            splitContainer1.Panel2.Controls.Add(lblFootnoteOrTextName);
            splitContainer1.Panel2.Controls.Add(lblSubject);
            splitContainer1.Panel2.Controls.Add(lblFootnoteOrTextDescription);
            splitContainer1.Panel2.Controls.Add(btnSend);
            splitContainer1.Panel2.Controls.Add(lblText);
            splitContainer1.Panel2.Controls.Add(btnPasteAsQuoted);
            splitContainer1.Panel2.Controls.Add(btnCancel);
            splitContainer1.Panel2.Controls.Add(btnQuoteReply);
            splitContainer1.Panel2.Controls.Add(txtSubject);
            splitContainer1.Size = new Size(459, 352);
            splitContainer1.SplitterDistance = 111;
            splitContainer1.TabIndex = 19;

            // 
            // txtArticle
            // 
            txtArticle.Anchor = ((AnchorStyles)
                                 ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            txtArticle.DetectUrls = true;
            txtArticle.Font = new Font("Courier New", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte) (0)));
            txtArticle.LastDetectedDiffMode = ExtendedRichTextBox.VisualDiffMode.None;
            txtArticle.LimitLineLength = true;
            txtArticle.Location = new Point(106, 42);
            txtArticle.Name = "txtArticle";
            txtArticle.Size = new Size(348, 192);
            txtArticle.TabIndex = 10;
            txtArticle.Text = "";

            // 
            // NewTextControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Options.Colors.CommonBackColor;
            ContextMenuStrip = sendformContextMenu;
            Controls.Add(splitContainer1);
            Name = "NewTextControl";
            Size = new Size(459, 352);
            Resize += new EventHandler(NewTextControl_Resize);
            ((ISupportInitialize) (pictPreview)).EndInit();
            sendformContextMenu.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.Panel2.PerformLayout();
            splitContainer1.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Needs server and splitContainer1 to exist, which is why the constructor calls it after
        /// setting the fields and after InitializeComponent.
        /// </summary>
        private void InitializeManualControls()
        {
            conferencePickers = new ConferencePickers(server);
            conferencePickers.Dock = DockStyle.Fill;
            splitContainer1.Panel1.Controls.Add(conferencePickers);
            conferencePickers.ConferencesValidated += conferencePickers_ConferencesValidated;
            conferencePickers.ConferencesNotValidated += conferencePickers_ConferencesNotValidated;
            conferencePickers.InnerHeightChanged += conferencePickers_InnerHeightChanged;
        }

        private void conferencePickers_InnerHeightChanged(object sender, EventArgs e)
        {
            AdjustPanelHeight();
        }

        /// <summary>
        /// Sizes the picker panel to the pickers' inner height while keeping at least
        /// MinPanel2Height pixels for the editor. Example: Height 352 and InnerHeight 111 give 241,
        /// which is above 180, so the splitter goes to 111. InnerHeight 250 gives 102, so the
        /// splitter goes to 352-180=172 and Panel1 scrolls. Height 150 makes 150-180 negative, so
        /// the splitter is left unchanged.
        /// </summary>
        private void AdjustPanelHeight()
        {
            if (conferencePickers == null) return;
            if (Height - conferencePickers.InnerHeight <= MinPanel2Height)
            {
                // Guards against a non-positive SplitterDistance when the whole control is shorter
                // than the minimum editor height.
                if (Height - MinPanel2Height > 0)
                {
                    splitContainer1.SplitterDistance = Height - MinPanel2Height;
                }
            }
            else
            {
                splitContainer1.SplitterDistance = conferencePickers.InnerHeight;
            }
        }

        private void conferencePickers_ConferencesNotValidated(object sender, EventArgs e)
        {
            btnSend.Enabled = false;
        }

        /// <summary>
        /// Send is enabled only when validation succeeded and at least one recipient exists; an
        /// empty list keeps it disabled.
        /// </summary>
        private void conferencePickers_ConferencesValidated(object sender, EventArgs e)
        {
            if (conferencePickers.Conferences.Length >= 1)
            {
                btnSend.Enabled = true;
                if (newTitle != null)
                {
                    foreach (RcptPicker.Recipient recipient in conferencePickers.Conferences)
                    {
                        // The tab title is taken from the first recipient that is not the user's
                        // own mailbox, so a letter to person 5 from person 7 is titled with person
                        // 5's name. If every recipient is the user, no title event is raised.
                        if (recipient.confNo != server.MyNumber)
                        {
                            newTitle(this, new EventArgs<string>(server.MemberConferences[recipient.confNo].Name));
                            return;
                        }
                    }
                }
            }
            else
            {
                btnSend.Enabled = false;
            }
        }

        /// <summary>
        /// Backing delegate for NewTitle; raised with the chosen conference name from
        /// conferencePickers_ConferencesValidated.
        /// </summary>
        private System.EventHandler<EventArgs<string>> newTitle;

        public event EventHandler<EventArgs<string>> NewTitle
        {
            // Synchronized accessors lock on this instance, so subscriptions from different
            // threads cannot lose each other's handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                newTitle += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                newTitle -= value;
            }
        }

        /// <summary>
        /// Server and view must be set before InitializeManualControls, because the pickers are
        /// built from server.
        /// </summary>
        public NewTextControl(ServerView serverView)
        {
            this.serverView = serverView;
            server = serverView.Server;
            InitializeComponent();
            InitializeManualControls();
            InitializeStrings();
            InitializeContextMenu();
            Options.BreakAt70Change += Options_BreakAt70Change;
            // Spell checking stays disabled when running under Mono.
            if (MonoHelpers.RuntimeChecker.IsRunningOnMono)
            {
                btnCheckSpelling.Enabled = false;
            }
        }

        private void InitializeContextMenu()
        {
            // Appends two entries to the context menu that ExtendedRichTextBox already exposes;
            // txtArticle.ContextMenuStrip must therefore be non-null after InitializeComponent.
            pasteAsQuotedToolStripMenuItem = new ToolStripMenuItem();
            rot13SelectedTextToolStripMenuItem = new ToolStripMenuItem();
            //
            // pasteAsQuotedToolStripMenuItem
            //
            pasteAsQuotedToolStripMenuItem.Name = "pasteAsQuotedToolStripMenuItem";
            pasteAsQuotedToolStripMenuItem.Size = new Size(169, 22);
            pasteAsQuotedToolStripMenuItem.Text = "Paste as quoted";
            pasteAsQuotedToolStripMenuItem.Click += PasteAsQuotedToolStripMenuItemClick;
            //
            // rot13SelectedTextToolStripMenuItem
            //
            rot13SelectedTextToolStripMenuItem.Name = "rot13SelectedTextToolStripMenuItem";
            rot13SelectedTextToolStripMenuItem.Size = new Size(169, 22);
            rot13SelectedTextToolStripMenuItem.Text = "Rot13 selected text";
            rot13SelectedTextToolStripMenuItem.Click += Rot13SelectedTextToolStripMenuItemClick;
            //
            // sendformContextMenu
            //
            txtArticle.ContextMenuStrip.Items.AddRange(new ToolStripItem[]
                                                           {
                                                               pasteAsQuotedToolStripMenuItem,
                                                               rot13SelectedTextToolStripMenuItem
                                                           });
        }

        /// <summary>
        /// Public through ILanguageControl so it can be called again when the UI language changes;
        /// it overwrites the designer's default captions.
        /// </summary>
        public void InitializeStrings()
        {
            lblFootnoteOrTextDescription.Text = LanguageManager.GetString("NewText_CommentTo");
            btnCancel.Text = LanguageManager.GetString("NewText_Cancel");
            lblText.Text = LanguageManager.GetString("NewText_Text");
            btnSend.Text = LanguageManager.GetString("NewText_Send");
            lblSubject.Text = LanguageManager.GetString("NewText_Subject");
            btnQuoteReply.Text = LanguageManager.GetString("NewText_QuoteReply");
            btnPasteAsQuoted.Text = LanguageManager.GetString("NewText_PasteAsQuoted");
            btnNavigateToComment.Text = LanguageManager.GetString("NewText_NavigateTo");
            sendAnImageToolStripMenuItem.Text = LanguageManager.GetString("NewText_SendAnImage");
            btnCheckSpelling.Text = LanguageManager.GetString("NewText_CheckSpelling");
        }

        /// <summary>
        /// Walks Parent (TabPage) then its Parent (TabControl) and returns the first control on
        /// page 0. It yields null if that control is not a NewTextOptions and throws if the control
        /// is not hosted in a TabControl.
        /// </summary>
        private NewTextOptions newTextOptions1
        {
            get { return (Parent.Parent as TabControl).TabPages[0].Controls[0] as NewTextOptions; }
        }

        /// <summary>
        /// The Options event may be raised off the UI thread, so the call is re-invoked on the
        /// control's thread before touching txtArticle.
        /// </summary>
        private void Options_BreakAt70Change(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler(Options_BreakAt70Change), new[] {sender, e});
            }
            else
            {
                txtArticle.LimitLineLength = Options.BreakAt70;
            }
        }

        private void DisableForm()
        {
            EnableControls(false);
        }

        private void EnableForm()
        {
            EnableControls(true);
            Focus();
        }

        /// <summary>
        /// Text boxes are made read-only and given the Control background instead of being
        /// disabled, so their content stays selectable while a send is in progress; every other
        /// control in Panel2 and the whole picker panel are enabled or disabled.
        /// </summary>
        private void EnableControls(bool enabled)
        {
            splitContainer1.Panel1.Enabled = enabled;
            foreach (Control control in splitContainer1.Panel2.Controls)
            {
                var ctrl = control as TextBoxBase;
                if (ctrl != null)
                {
                    ctrl.ReadOnly = !enabled;
                    if (enabled)
                    {
                        ctrl.BackColor = SystemColors.Window;
                    }
                    else
                    {
                        ctrl.BackColor = SystemColors.Control;
                    }
                }
                else
                {
                    control.Enabled = enabled;
                }
            }
        }

        /// <summary>
        /// Entry point for Send. It validates input, asks about empty text and encoding, maps
        /// recipients to misc-info, checks messages of the day and self-only sending, then
        /// continues asynchronously through VerifyAuthorsAreMembers. Each early return calls
        /// EnableForm to undo DisableForm.
        /// </summary>
        internal void SendText()
        {
            // Invalid recipients stop the send silently, before the form is disabled.
            if (!conferencePickers.IsAllValidated) return;
            DisableForm();
            string subject = txtSubject.Text;
            // The rich text box uses Environment.NewLine, while the stored text uses bare LF.
            // Example: "a\r\nb" becomes "a\nb".
            string article = txtArticle.Text.Replace(Environment.NewLine, "\n");
            // With an image chosen, the typed body is replaced entirely by the image bytes
            // converted to a string.
            if (sendImage != null)
            {
                article = SharpKom.Cache.Text.ConvertRawContent(sendImage);
            }
            // Whitespace-only subject or body counts as empty; the default button is Cancel, so
            // pressing Enter aborts.
            if (subject.Trim().Length == 0 || article.Trim().Length == 0)
            {
                DialogResult dialogResult =
                    MessageBox.Show("Subject or text is empty, do you want to send the message anyway?",
                                    "Empty message", MessageBoxButtons.OKCancel, MessageBoxIcon.Question,
                                    MessageBoxDefaultButton.Button2);
                if (dialogResult == DialogResult.Cancel)
                {
                    EnableForm();
                    return;
                }
            }
            // The wire format joins subject and body with a single LF; SendTextStep4 only
            // re-encodes this string.
            string textData = subject + "\n" + article;
            bool useUTF8 = false;
            // Images never use UTF-8, so useUTF8 stays false and SendTextStep4 omits the charset
            // for them.
            if (sendImage == null)
            {
                // With the default encoding set to UTF-8, the CanEncode check and its prompt are
                // skipped.
                if (Options.DefaultSendEncoding == "UTF-8")
                {
                    useUTF8 = true;
                }
                else if (!SharpKom.Cache.Text.CanEncode(textData))
                {
                    DialogResult dialogResult =
                        MessageBox.Show(
                            "Message contains characters not contained in the current encoding, do you want to send as UTF-8 to avoid loosing those characters?",
                            "Send as UTF-8?", MessageBoxButtons.YesNoCancel);
                    if (dialogResult == DialogResult.Cancel)
                    {
                        EnableForm();
                        return;
                    }
                    if (dialogResult == DialogResult.Yes)
                    {
                        useUTF8 = true;
                    }
                }
            }
            // To, Cc and Bcc recipients each map to their own misc-info class; any other RcptType
            // falls through the switch and is not sent.
            var misc_info_alternatives = new List<Misc_Info_1.IRecipientish>();
            foreach (RcptPicker.Recipient recipient in conferencePickers.Conferences)
            {
                switch (recipient.type)
                {
                    case RcptPicker.RcptType.To:
                        var recipient1 = new Misc_Info_1.recipient();
                        recipient1.Item = recipient.confNo;
                        misc_info_alternatives.Add(recipient1);
                        break;
                    case RcptPicker.RcptType.Cc:
                        var recipient2 = new Misc_Info_1.cc_recipient();
                        recipient2.Item = recipient.confNo;
                        misc_info_alternatives.Add(recipient2);
                        break;
                    case RcptPicker.RcptType.Bcc:
                        var recipient3 = new Misc_Info_1.bcc_recipient();
                        recipient3.Item = recipient.confNo;
                        misc_info_alternatives.Add(recipient3);
                        break;
                }
            }
            // Each recipient alternative is wrapped in a Misc_Info_1; comment_to or footnote_to
            // entries are appended later in the chain.
            var miscInfoList = new List<Misc_Info_1>();
            foreach (Misc_Info_1.IRecipientish alternative in misc_info_alternatives)
            {
                var misc_info_1 = new Misc_Info_1();
                misc_info_1.Item = alternative;
                miscInfoList.Add(misc_info_1);
            }
            // Runs after the misc-info list is built but before anything is sent; any conference
            // with an unregistered message of the day cancels this attempt.
            if (CheckMOTD())
            {
                EnableForm();
                return;
            }
            // A Cancel in the self-only prompt returns true and stops the send.
            if (CheckOnlyMeAsRecipient())
            {
                EnableForm();
                return;
            }
            bool abort = false;
            // abort starts false and is threaded through the later steps by value, so each step
            // decides independently whether to stop.
            VerifyAuthorsAreMembers(authorMemberChecker, miscInfoList, newAuthorConf => SendTextStep2(article, textData, useUTF8, miscInfoList, abort, newAuthorConf));
        }

        /// <summary>
        /// Resumes on the UI thread after the user's membership check; newAuthorConf is non-zero
        /// when the checker proposes a conference the user should add to stay a member of the text.
        /// </summary>
        private void SendTextStep2(string article, string textData, bool useUTF8, List<Misc_Info_1> miscInfoList, bool abort, uint newAuthorConf)
        {
            // The continuation may arrive on a non-UI thread, so it re-enters itself through
            // Invoke before showing any dialog.
            if (InvokeRequired)
            {
                Invoke(new Action(() => SendTextStep2(article, textData, useUTF8, miscInfoList, abort, newAuthorConf)));
                return;
            }
            // Zero means no conference needs to be added, or no checker existed.
            if (newAuthorConf != 0)
            {
                const string queryText = "You are not a member of any of the to, cc or bcc conferences, do you want to add yourself?";
                var userResponse = MessageBox.Show(queryText, "Not member of recipients", MessageBoxButtons.YesNoCancel);
                if (userResponse == DialogResult.Yes)
                {
                    // Adds the proposed conference as a To recipient in the pickers and sets
                    // abort. This send stops, and the next press of Send rebuilds misc-info from
                    // the updated list. No keeps the list and continues; Cancel only aborts.
                    var recipients = new List<RcptPicker.Recipient>(conferencePickers.Conferences);
                    recipients.Add(new RcptPicker.Recipient(){confNo = newAuthorConf, type = RcptPicker.RcptType.To});
                    conferencePickers.Conferences = recipients.ToArray();
                    abort = true;
                }
                else if (userResponse == DialogResult.Cancel)
                {
                    abort = true;
                }
            }
            // Only comments run the second membership check, against the commented text's author;
            // footnotes add footnote_to here and go straight to step 4.
            if (textMode == TextMode.CommentTo)
            {
                VerifyAuthorsAreMembers(commentAuthorMemberChecker, miscInfoList, newCommentAuthorConf => SendTextStep3(article, textData, useUTF8, miscInfoList, abort, newCommentAuthorConf));
            }
            else
            {
                if (textMode == TextMode.FootnoteTo)
                {
                    var misc_info_1 = new Misc_Info_1();
                    var footnote_to = new Misc_Info_1.footnote_to();
                    footnote_to.Item = commentOrFootnoteTo;
                    misc_info_1.Item = footnote_to;
                    miscInfoList.Add(misc_info_1);
                }
                SendTextStep4(article, textData, useUTF8, miscInfoList, abort);
            }
        }

        /// <summary>
        /// Same prompt pattern as SendTextStep2, applied to the commented text's author; the
        /// conference name is read from server.MemberConferences for the message.
        /// </summary>
        private void SendTextStep3(string article, string textData, bool useUTF8, List<Misc_Info_1> miscInfoList, bool abort, uint newCommentAuthorConf)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action(() => SendTextStep3(article, textData, useUTF8, miscInfoList, abort, newCommentAuthorConf)));
                return;
            }
            // A non-zero value is a conference the author of the commented text could be added
            // through.
            if (newCommentAuthorConf != 0)
            {
                var queryText = String.Format("The author {0} of the commented text is not a member of any of the to, cc or bcc conferences, do you want to add this conference?", server.MemberConferences[newCommentAuthorConf].Name);
                var userResponse = MessageBox.Show(queryText, "Not member of recipients", MessageBoxButtons.YesNoCancel);
                if (userResponse == DialogResult.Yes)
                {
                    var recipients = new List<RcptPicker.Recipient>(conferencePickers.Conferences);
                    recipients.Add(new RcptPicker.Recipient() { confNo = newCommentAuthorConf, type = RcptPicker.RcptType.To });
                    conferencePickers.Conferences = recipients.ToArray();
                    abort = true;
                }
                else if (userResponse == DialogResult.Cancel)
                {
                    abort = true;
                }
            }
            // The comment_to link is appended after all recipient entries, whatever the user
            // answered, unless abort later stops the send.
            var misc_info_1 = new Misc_Info_1();
            var comment_to = new Misc_Info_1.comment_to();
            comment_to.Item = commentOrFootnoteTo;
            misc_info_1.Item = comment_to;
            miscInfoList.Add(misc_info_1);
            SendTextStep4(article, textData, useUTF8, miscInfoList, abort);
        }

        /// <summary>
        /// Builds the aux-items, does the last new-comments check, then sends either an anonymous
        /// or a normal create request; it runs on the UI thread because it reads checkboxes and
        /// shows dialogs.
        /// </summary>
        private void SendTextStep4(string article, string textData, bool useUTF8, List<Misc_Info_1> miscInfoList, bool abort)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action(() => SendTextStep4(article, textData, useUTF8, miscInfoList, abort)));
                return;
            }
            // The content-type item is always the first aux-item.
            var auxItems = new List<Aux_Item_Input_10>();
            var auxItem = new Aux_Item_Input_10();
            auxItem.TagAsEnum = Aux_Item_Tags.ContentType;
            // Example result for a typed text with BreakAt70 on and UTF-8 chosen:
            // "text/x-kom-basic;charset=utf-8".
            string contentType = "text/plain";
            if (Options.BreakAt70)
            {
                contentType = "text/x-kom-basic";
            }
            // For images the type comes from the leading bytes; PNG and GIF are tested on the
            // converted string, JPEG and BMP on the raw bytes, and an unmatched file stays
            // "image/unknown".
            if (sendImage != null)
            {
                contentType = "image/unknown";
                if (article.StartsWith("\u0089PNG"))
                {
                    contentType = "image/png";
                }
                else if (article.StartsWith("GIF"))
                {
                    contentType = "image/gif";
                }
                else if (sendImage.Length >= 2 && sendImage[0] == 0xFF && sendImage[1] == 0xD8)
                {
                    contentType = "image/jpeg";
                }
                else if (sendImage.Length >= 2 && sendImage[0] == 'B' && sendImage[1] == 'M')
                {
                    contentType = "image/bmp";
                }
                // Image content types carry no charset parameter.
                auxItem.data = contentType;
            }
            else
            {
                // Typed text is labelled iso-8859-1 unless UTF-8 was chosen in SendText.
                string charset = "charset=iso-8859-1";
                if (useUTF8)
                {
                    charset = "charset=utf-8";
                }
                auxItem.data = contentType + ";" + charset;
            }
            // Every aux-item here uses default flags and an inherit limit of 0.
            auxItem.flags = new Aux_Item_Flags_10(false);
            auxItem.inherit_limit = 0;
            auxItems.Add(auxItem);
            // Anonymous texts omit the creating-software item that names the client and its
            // version.
            if (!newTextOptions1.chkCreateAnonymous.Checked)
            {
                auxItem = new Aux_Item_Input_10();
                auxItem.TagAsEnum = Aux_Item_Tags.Creating_Software;
                auxItem.data = Server.Server.client_name + " " + Server.Server.client_version;
                auxItem.flags = new Aux_Item_Flags_10(false);
                auxItem.inherit_limit = 0;
                auxItems.Add(auxItem);
            }
            if (newTextOptions1.chkNoComments.Checked)
            {
                auxItem = new Aux_Item_Input_10();
                auxItem.TagAsEnum = Aux_Item_Tags.NoCommentsOnMe;
                auxItem.data = "";
                auxItem.flags = new Aux_Item_Flags_10(false);
                auxItem.inherit_limit = 0;
                auxItems.Add(auxItem);
            }
            if (newTextOptions1.chkPersonalComments.Checked)
            {
                auxItem = new Aux_Item_Input_10();
                auxItem.TagAsEnum = Aux_Item_Tags.PersonalCommentsOnMe;
                auxItem.data = "";
                auxItem.flags = new Aux_Item_Flags_10(false);
                auxItem.inherit_limit = 0;
                auxItems.Add(auxItem);
            }
            if (newTextOptions1.chkRequestConfirmation.Checked)
            {
                auxItem = new Aux_Item_Input_10();
                auxItem.TagAsEnum = Aux_Item_Tags.PresentationNoticeOnMe;
                auxItem.data = "";
                auxItem.flags = new Aux_Item_Flags_10(false);
                auxItem.inherit_limit = 0;
                auxItems.Add(auxItem);
            }
            // Compares the current comment count with commentsBefore. Example: 2 comments at start
            // and 3 now triggers the prompt. If the initial stat never arrived, both counts read
            // the null commentedText as 0 and no prompt appears.
            if (textMode == TextMode.CommentTo || textMode == TextMode.FootnoteTo)
            {
                // commentedText is the object captured when editing began; whether its Misc_Info
                // reflects later comments depends on the cache that supplied it.
                int commentsNow = CountComments(commentedText);
                if (commentsNow > commentsBefore)
                {
                    DialogResult dialogResult =
                        MessageBox.Show(
                            "The text you are commenting has recievied more comments since you started writing this text, do you want to send anyway?",
                            "New comments", MessageBoxButtons.YesNo, MessageBoxIcon.None,
                            MessageBoxDefaultButton.Button2);
                    if (dialogResult == DialogResult.No)
                    {
                        abort = true;
                    }
                }
            }
            // Any earlier step's abort, or a No here, re-enables the form without sending
            // anything.
            if (abort)
            {
                EnableForm();
                return;
            }
            // UTF-8 text is passed through ConvertEncoding from UTF-8 into
            // ReceiveBuffer.defaultEncoding before it goes into the request.
            if (useUTF8)
            {
                textData = SharpKom.Cache.Text.ConvertEncoding(textData, Encoding.UTF8, ReceiveBuffer.defaultEncoding);
            }
            // Both request types get the same text, misc-info and aux-items; completion goes to
            // req_Complete in either case.
            if (newTextOptions1.chkCreateAnonymous.Checked)
            {
                var request = new Requests.create_anonymous_text_10();
                request.text = textData;
                request.misc_info = miscInfoList;
                request.aux_items = auxItems;
                request.Complete += req_Complete;
                server.Send(request);
            }
            else
            {
                var request = new Requests.create_text_10();
                request.text = textData;
                request.misc_info = miscInfoList;
                request.aux_items = auxItems;
                request.Complete += req_Complete;
                server.Send(request);
            }
        }

        /// <summary>
        /// Sends one get_conf_stat request per recipient and calls EndRequest on the aggregator
        /// before reading the reply. Each conference with a non-zero msg_of_day for which
        /// RegisterMOTDhasRead returns false gets its info window opened on the message. Any such
        /// conference returns true so the caller stops.
        /// </summary>
        private bool CheckMOTD()
        {
            int count = 0;
            foreach (RcptPicker.Recipient recipient in conferencePickers.Conferences)
            {
                uint conf_no = recipient.confNo;
                var request = new Requests.get_conf_stat_10();
                request.conf_no = conf_no;
                var sync = new SynchronousRequestAggregator(new Request[] {request});
                server.Send(request);
                sync.EndRequest();
                // Failed stat requests are skipped instead of blocking the send.
                if (!request.error.isError && (uint) request.response.msg_of_day > 0 &&
                    !serverView.RegisterMOTDhasRead((uint) request.response.msg_of_day))
                {
                    count++;
                    var confInfo = new ConfInfoForm(serverView, conf_no);
                    confInfo.Show(this);
                    confInfo.ShowMOTD();
                }
            }
            if (count > 0)
            {
                MessageBox.Show("There are " + count +
                                " recipients with MOTD. Read and dismiss the MOTD-windows and click Send again to send the message");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false at the first recipient that is not the user. An empty recipient list also
        /// reaches the prompt.
        /// </summary>
        private bool CheckOnlyMeAsRecipient()
        {
            foreach (RcptPicker.Recipient recipient in conferencePickers.Conferences)
            {
                if (recipient.confNo != server.MyNumber)
                {
                    return false;
                }
            }
            // The default button is Cancel; OK returns false and the send continues.
            DialogResult dialogResult = MessageBox.Show("You are the only recipient, do you want to send the message anyway?", 
                "Send message to your self?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (dialogResult == DialogResult.Cancel)
            {
                return true;
            }
            return false;
        }

        private void VerifyAuthorsAreMembers(MemberChecker memberChecker, List<Misc_Info_1> miscInfoList, Action<uint> continuation)
        {
            // no checker when the commented text's author is not known (its text-stat failed or has not come yet)
            if (memberChecker == null)
            {
                continuation(0);
                return;
            }
            // Collects the conference number of every To, Cc and Bcc entry; comment and footnote
            // links are not IRecipientish and are skipped.
            var recipients = new List<uint>();
            foreach (Misc_Info_1 misc_info_1 in miscInfoList)
            {
                if (misc_info_1.Item is Misc_Info_1.IRecipientish)
                {
                    recipients.Add((uint) (misc_info_1.Item as Misc_Info_1.IRecipientish).Item);
                }
            }
            // The checker decides asynchronously and calls continuation with a conference number
            // to propose, or 0.
            memberChecker.GetAdditionalConferences(recipients, continuation);
        }

        /// <summary>
        /// Handles the create request's completion; the handler is removed after processing, so a
        /// reused request object does not call back twice.
        /// </summary>
        private void req_Complete(Request request)
        {
            Process_req_Complete(request);
            request.Complete -= req_Complete;
        }

        /// <summary>
        /// Runs on the UI thread. Success closes the tab; failure re-enables the form with the
        /// draft intact so the user can retry.
        /// </summary>
        private void Process_req_Complete(Request request)
        {
            if (InvokeRequired)
            {
                Invoke(new Request.OnComplete(Process_req_Complete), new object[] {request});
            }
            else
            {
                EnableForm();
                if (request.error.isError)
                {
                    MessageBox.Show(Errors.ErrorMessage(request.error), Server.Server.client_name);
                }
                else
                {
                    CloseControl();
                }
            }
        }

        /// <summary>
        /// Toggles the "comment to" header row and the quote and navigate buttons together; only
        /// comment and footnote modes show them.
        /// </summary>
        private void ShowComment(bool doShow)
        {
            lblFootnoteOrTextDescription.Visible = doShow;
            lblFootnoteOrTextName.Visible = doShow;
            btnQuoteReply.Visible = doShow;
            btnNavigateToComment.Visible = doShow;
        }

        /// <summary>
        /// Resets recipients, subject, body and the user's member checker. Line breaking is set
        /// from Options here because the designer default is always on.
        /// </summary>
        private void ClearFields()
        {
            conferencePickers.Conferences = new RcptPicker.Recipient[0];
            txtSubject.Clear();
            txtArticle.Clear();
            authorMemberChecker = new MemberChecker(server, server.MyNumber);
            txtArticle.LimitLineLength = Options.BreakAt70;
        }

        /// <summary>
        /// Uses the current conference as the single To recipient, or an empty list when
        /// server.CurrentConferenceNo is 0.
        /// </summary>
        internal void CreateNewText()
        {
            CreateNewText(server.CurrentConferenceNo);
        }

        /// <summary>
        /// confNo 0 leaves the pickers empty and focuses them for entry; otherwise the conference
        /// is prefilled and focus goes to the subject.
        /// </summary>
        internal void CreateNewText(uint confNo)
        {
            ClearFields();
            textMode = TextMode.Normal;
            ShowComment(false);
            if (confNo != 0)
            {
                conferencePickers.Conferences = new[]
                                                    {
                                                        new RcptPicker.Recipient()
                                                            {
                                                                confNo = confNo,
                                                                type = RcptPicker.RcptType.To
                                                            }
                                                    };
            }
            else
            {
                conferencePickers.Conferences = new RcptPicker.Recipient[0];
            }
            if (confNo == 0)
            {
                conferencePickers.FocusLastPicker();
            }
            else
            {
                txtSubject.Focus();
            }
        }

        internal void CreateNewLetter()
        {
            CreateNewLetter(0);
        }

        /// <summary>
        /// Letters always include the user's own mailbox. Example: personNo 5 with MyNumber 7 gives
        /// recipients [5 To, 7 To]; personNo 0 gives only [7 To].
        /// </summary>
        internal void CreateNewLetter(uint personNo)
        {
            ClearFields();
            textMode = TextMode.Normal;
            ShowComment(false);
            if (personNo != 0)
            {
                conferencePickers.Conferences = new[]
                                                    {
                                                        new RcptPicker.Recipient()
                                                            {
                                                                confNo = personNo,
                                                                type = RcptPicker.RcptType.To
                                                            }
                                                        ,
                                                        new RcptPicker.Recipient()
                                                            {
                                                                confNo = server.MyNumber,
                                                                type = RcptPicker.RcptType.To
                                                            }
                                                    };
            }
            else
            {
                conferencePickers.Conferences = new[]
                                                    {
                                                        new RcptPicker.Recipient()
                                                            {
                                                                confNo = server.MyNumber,
                                                                type = RcptPicker.RcptType.To
                                                            }
                                                    };
            }
            conferencePickers.FocusLastPicker();
        }

        /// <summary>
        /// Order matters: ShowCommentedTextNo stores commentOrFootnoteTo, which
        /// SetCommentAuthorMemberChecker reads. The subject copy and the personal-comment and
        /// no-comments checks all complete asynchronously after this returns.
        /// </summary>
        internal void CreateComment(uint commentTextNo)
        {
            ClearFields();
            textMode = TextMode.CommentTo;
            lblFootnoteOrTextDescription.Text = LanguageManager.GetString("NewText_CommentTo");
            ShowCommentedTextNo(commentTextNo);
            // The finder object is not stored; it is handed the pickers and the commented text
            // number.
            new ReplyToConferenceFinder(server, conferencePickers, commentTextNo);
            SetCommentAuthorMemberChecker();
            CopySubject(commentTextNo);
            txtArticle.Focus();
            // The two checks may each show a dialog, in whichever order their text-stat replies
            // are handled.
            CheckPersonalComment(commentTextNo);
            CheckNoComments(commentTextNo);
        }

        private void CheckPersonalComment(uint commentTextNo)
        {
            server.GetTextStatAsync(commentTextNo, OnCheckPersonalCommentComplete);
        }

        /// <summary>
        /// Runs on the UI thread. Each PersonalCommentsOnMe aux-item triggers the question, and Yes
        /// rebuilds this editor as a private reply to the same text. CreatePrivateReply does not
        /// repeat this check, so the rebuild does not loop.
        /// </summary>
        private void OnCheckPersonalCommentComplete(Text text)
        {
            if (InvokeRequired)
            {
                Invoke(new TextCollection.OnTextUpdated(OnCheckPersonalCommentComplete), new object[] {text});
                return;
            }
            foreach (Aux_Item_10 aux_item in text.Aux_Items)
            {
                if ((aux_item.TagAsEnum == Aux_Item_Tags.PersonalCommentsOnMe) &&
                    (MessageBox.Show("The author has requested only personal comments, do you want to send a personal comment instead?","Personal comments",MessageBoxButtons.YesNo) == DialogResult.Yes))
                {
                    CreatePrivateReply(commentOrFootnoteTo);
                }
            }
        }

        private void CheckNoComments(uint commentTextNo)
        {
            server.GetTextStatAsync(commentTextNo, OnCheckNoCommentsComplete);
        }

        /// <summary>
        /// Runs on the UI thread. No, the default button, calls Cancel, which closes silently when
        /// nothing has been typed and otherwise asks before discarding.
        /// </summary>
        private void OnCheckNoCommentsComplete(Text text)
        {
            if (InvokeRequired)
            {
                Invoke(new TextCollection.OnTextUpdated(OnCheckNoCommentsComplete), new object[] {text});
                return;
            }
            foreach (Aux_Item_10 aux_item in text.Aux_Items)
            {
                if ((@aux_item.TagAsEnum == Aux_Item_Tags.NoCommentsOnMe) &&
                    (MessageBox.Show("The author has requested that no comments are made to this text. You to want to continue anyway?","No comments",MessageBoxButtons.YesNo,
                                    MessageBoxIcon.None,MessageBoxDefaultButton.Button2) == DialogResult.No))
                {
                    Cancel();
                }
            }
        }

        /// <summary>
        /// Footnotes copy the footnoted text's recipients, keeping Cc and Bcc types, and copy its
        /// subject; no member check is made for the text's author.
        /// </summary>
        internal void CreateFootnote(uint footnoteTextNo)
        {
            ClearFields();
            textMode = TextMode.FootnoteTo;
            lblFootnoteOrTextDescription.Text = LanguageManager.GetString("NewText_FootnoteTo");
            ShowCommentedTextNo(footnoteTextNo);
            // textMode is already FootnoteTo, so textStatReqRcpt_Complete_Body also copies Cc and
            // Bcc recipients.
            FillConfBoxWithRcpt(footnoteTextNo);
            CopySubject(footnoteTextNo);
            txtArticle.Focus();
        }

        /// <summary>
        /// Stores the target text, shows the header row, labels it "Text [n]", starts the author
        /// lookup and the comment count, and renames the hosting tab, e.g. "Comment to 4711".
        /// </summary>
        private void ShowCommentedTextNo(uint textNo)
        {
            // Text number 0 means no text was selected, so the editor is cancelled.
            if (textNo == 0)
            {
                MessageBox.Show("No selected text to comment, aborting");
                Cancel();
                return;
            }
            commentOrFootnoteTo = textNo;
            ShowComment(true);
            // The author lookup later appends " by <name>", " by Anonymous." or an error suffix to
            // this label.
            lblFootnoteOrTextName.Text = "Text [" + textNo + "]";
            FillCommentboxWithAuthor(textNo);
            InitCommentCount(textNo);
            if (Parent as TabPage != null)
            {
                if (textMode == TextMode.CommentTo)
                {
                    ((TabPage) Parent).Text = LanguageManager.GetString("NewText_CommentTo") + " " +
                                              textNo;
                }
                if (textMode == TextMode.FootnoteTo)
                {
                    ((TabPage) Parent).Text = LanguageManager.GetString("NewText_FootnoteTo") + " " +
                                              textNo;
                }
            }
        }

        /// <summary>
        /// Resets the baseline first, so a stale count from a previous draft is never compared if
        /// the new stat does not arrive.
        /// </summary>
        private void InitCommentCount(uint textNo)
        {
            commentsBefore = 0;
            commentedText = null;
            server.GetTextStatAsync(textNo, OnInitCommentCountComplete);
        }

        /// <summary>
        /// Only assigns fields, so it does not switch to the UI thread.
        /// </summary>
        private void OnInitCommentCountComplete(Text text)
        {
            commentedText = text;
            commentsBefore = CountComments(text);
        }

        /// <summary>
        /// Counts misc-info items that mark another text as referring to this one; a null text or
        /// null Misc_Info counts as 0.
        /// </summary>
        private int CountComments(Text text)
        {
            int commentCount = 0;
            if (text != null && text.Misc_Info != null)
            {
                foreach (Misc_Info_1 misc_info_1 in text.Misc_Info)
                {
                    if (misc_info_1.Item is Misc_Info_1.IReferencingText_in)
                    {
                        commentCount++;
                    }
                }
            }
            return commentCount;
        }

        /// <summary>
        /// Same as CreateComment, except that recipients are the user's mailbox plus the commented
        /// text's author (added by FillConfBoxWithAuthor), and the personal-comment check is
        /// skipped.
        /// </summary>
        internal void CreatePrivateReply(uint commentTextNo)
        {
            ClearFields();
            textMode = TextMode.CommentTo;
            lblFootnoteOrTextDescription.Text = LanguageManager.GetString("NewText_CommentTo");
            ShowCommentedTextNo(commentTextNo);
            conferencePickers.Conferences = new[]
                                                {
                                                    new RcptPicker.Recipient()
                                                        {
                                                            confNo = server.MyNumber,
                                                            type = RcptPicker.RcptType.To
                                                        }
                                                };
            SetCommentAuthorMemberChecker();
            // Appends the author as a To recipient once the text-stat arrives, after the user's
            // own mailbox set just above.
            FillConfBoxWithAuthor(commentTextNo);
            CopySubject(commentTextNo);
            txtArticle.Focus();
            CheckNoComments(commentTextNo);
        }

        private void CopySubject(uint currentTextNo)
        {
            server.GetTextDataAsync(currentTextNo, OnCopySubjectTextRecieve);
        }

        private void OnCopySubjectTextRecieve(Text text)
        {
            if (InvokeRequired)
            {
                Invoke(new TextCollection.OnTextUpdated(OnCopySubjectTextRecieve), new object[] {text});
                return;
            }
            // Overwrites anything the user typed in the subject before the reply arrived.
            txtSubject.Text = text.Subject;
        }

        /// <summary>
        /// Each of these helpers sends its own get_text_stat request with a dedicated completion
        /// handler, so their replies are processed independently.
        /// </summary>
        private void FillConfBoxWithRcpt(uint currentTextNo)
        {
            var request = new Requests.get_text_stat_10();
            request.text_no = currentTextNo;
            request.Complete += textStatReqRcpt_Complete;
            server.Send(request);
        }

        private void FillConfBoxWithAuthor(uint currentTextNo)
        {
            var request = new Requests.get_text_stat_10();
            request.text_no = currentTextNo;
            request.Complete += textStatReqAuthor_Complete;
            server.Send(request);
        }

        private void FillCommentboxWithAuthor(uint currentTextNo)
        {
            var request = new Requests.get_text_stat_10();
            request.text_no = currentTextNo;
            request.Complete += textStatReqCommentboxAuthor_Complete;
            server.Send(request);
        }

        /// <summary>
        /// Clears the old checker first, so until the reply arrives VerifyAuthorsAreMembers sees
        /// null and skips the author check.
        /// </summary>
        private void SetCommentAuthorMemberChecker()
        {
            commentAuthorMemberChecker = null;
            var request = new Requests.get_text_stat_10();
            request.text_no = commentOrFootnoteTo;
            request.Complete += textStatReqCommentAuthorMemberChecker_Complete;
            server.Send(request);
        }

        /// <summary>
        /// Removes its own handler first and drops errors before marshalling, so a failed stat
        /// leaves the pickers unchanged.
        /// </summary>
        private void textStatReqRcpt_Complete(Request request)
        {
            request.Complete -= textStatReqRcpt_Complete;
            if (request.error.isError) return;
            if (InvokeRequired)
            {
                Invoke(new Request.OnComplete(textStatReqRcpt_Complete_Body), new object[] {request});
            }
            else
            {
                textStatReqRcpt_Complete_Body(request);
            }
        }

        private void textStatReqAuthor_Complete(Request request)
        {
            request.Complete -= textStatReqAuthor_Complete;
            if (InvokeRequired)
            {
                Invoke(new Request.OnComplete(textStatReqAuthor_Complete_Body), new object[] {request});
            }
            else
            {
                textStatReqAuthor_Complete_Body(request);
            }
        }

        /// <summary>
        /// Appends to whatever recipients already exist. Plain recipients always become To; Cc and
        /// Bcc are copied with their own types only for footnotes.
        /// </summary>
        private void textStatReqRcpt_Complete_Body(Request request)
        {
            var textstat_request = request as Requests.get_text_stat_10;
            var rcptList = new List<RcptPicker.Recipient>(conferencePickers.Conferences);
            foreach (Misc_Info_1 misc_info_1 in textstat_request.response.misc_info)
            {
                Misc_Info_1.recipient recipient = misc_info_1.Item as Misc_Info_1.recipient;
                if (recipient != null)
                {
                    var rcpt = new RcptPicker.Recipient();
                    rcpt.type = RcptPicker.RcptType.To;
                    rcpt.confNo = (uint) recipient.Item;
                    rcptList.Add(rcpt);
                }
                if (textMode == TextMode.FootnoteTo)
                {
                    var cc_recipient = misc_info_1.Item as Misc_Info_1.cc_recipient;
                    if (cc_recipient != null)
                    {
                        var rcpt = new RcptPicker.Recipient();
                        rcpt.type = RcptPicker.RcptType.Cc;
                        rcpt.confNo = (uint) cc_recipient.Item;
                        rcptList.Add(rcpt);
                    }
                    var bcc_recipient = misc_info_1.Item as Misc_Info_1.bcc_recipient;
                    if (bcc_recipient != null)
                    {
                        var rcpt = new RcptPicker.Recipient();
                        rcpt.type = RcptPicker.RcptType.Bcc;
                        rcpt.confNo = (uint) bcc_recipient.Item;
                        rcptList.Add(rcpt);
                    }
                }
            }
            // Replacing the array is what updates the pickers, so every change builds a new list
            // and assigns it back.
            conferencePickers.Conferences = rcptList.ToArray();
        }

        /// <summary>
        /// Error checking happens here rather than in the completion handler; on success the text's
        /// author is added as a To recipient.
        /// </summary>
        private void textStatReqAuthor_Complete_Body(Request request)
        {
            var textstat_request = request as Requests.get_text_stat_10;
            if (textstat_request.error.isError) return;
            var rcptList = new List<RcptPicker.Recipient>(conferencePickers.Conferences);
            var rcpt = new RcptPicker.Recipient();
            rcpt.confNo = (uint) textstat_request.response.author;
            rcpt.type = RcptPicker.RcptType.To;
            rcptList.Add(rcpt);
            conferencePickers.Conferences = rcptList.ToArray();
        }

        /// <summary>
        /// Two-step lookup: text-stat gives the author number, then get_uconf_stat gives the name.
        /// Errors at the first step leave the label as "Text [n]".
        /// </summary>
        private void textStatReqCommentboxAuthor_Complete(Request request)
        {
            request.Complete -= textStatReqCommentboxAuthor_Complete;
            if (request.error.isError)
            {
                return;
            }
            var textstat_request = request as Requests.get_text_stat_10;
            // Author number 0 is shown as anonymous and no name lookup is sent.
            if ((uint)textstat_request.response.author == 0)
            {
                SetAnonymousAuthor();
                return;
            }
            var uconf_stat = new Requests.get_uconf_stat_8();
            uconf_stat.conference = textstat_request.response.author;
            uconf_stat.Complete += OnCommentboxAuthor_Complete;
            server.Send(uconf_stat);
        }

        /// <summary>
        /// Re-invokes itself on the UI thread before changing the label.
        /// </summary>
        private void SetAnonymousAuthor()
        {
            if (InvokeRequired) 
            {
                Invoke(new System.Action(SetAnonymousAuthor));
            }
            else
            {
                lblFootnoteOrTextName.Text += " by Anonymous.";
            }
        }

        /// <summary>
        /// Runs on the request's thread without Invoke; it only assigns the volatile field. On
        /// error the checker stays null.
        /// </summary>
        private void textStatReqCommentAuthorMemberChecker_Complete(Request request)
        {
            request.Complete -= textStatReqCommentAuthorMemberChecker_Complete;
            if (request.error.isError)
            {
                return;
            }
            var textstatRequest = request as Requests.get_text_stat_10;
            commentAuthorMemberChecker = new MemberChecker(server, (uint)textstatRequest.response.author);
        }

        /// <summary>
        /// Marshals to the UI thread before removing the handler and updating the label; on error
        /// the error code is appended in place of a name.
        /// </summary>
        private void OnCommentboxAuthor_Complete(Request request)
        {
            if (InvokeRequired) 
            {
                Invoke(new Request.OnComplete(OnCommentboxAuthor_Complete), new object[] { request });
                return;
            }
            request.Complete -= OnCommentboxAuthor_Complete;
            if (request.error.isError)
            {
                lblFootnoteOrTextName.Text += " by -= Error: " + request.error.ErrorCodeAsEnum + " =-";
                return;
            }
            var uconf_request = request as Requests.get_uconf_stat_8;
            lblFootnoteOrTextName.Text += " by " + uconf_request.response.name;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// Detaches from Options, clears the pickers and removes this editor's tab. Page 0 holds
        /// the options page read by newTextOptions1, so a count of one or less means no editor tab
        /// remains and the whole container is hidden.
        /// </summary>
        private void CloseControl()
        {
            // Detached here as well as in Dispose; removing the handler a second time has no
            // effect.
            Options.BreakAt70Change -= Options_BreakAt70Change;
            conferencePickers.Conferences = new RcptPicker.Recipient[0];
            if (Parent as TabPage != null)
            {
                var tabControl = ((Parent as TabPage).Parent as TabControl);
                tabControl.TabPages.Remove(Parent as TabPage);
                if (tabControl.TabCount <= 1)
                {
                    var control = tabControl.Parent as NewTextControls;
                    if (control != null)
                    {
                        control.Hide();
                    }
                    else
                    {
                        tabControl.Parent.Visible = false;
                    }
                }
            }
            else
            {
                // Without a hosting TabPage, the direct parent is hidden instead.
                Parent.Visible = false;
            }
        }

        /// <summary>
        /// Fetches the full commented text asynchronously; OnQuoteReplyComplete inserts it at the
        /// caret.
        /// </summary>
        private void btnQuoteReply_Click(object sender, EventArgs e)
        {
            server.GetCompleteTextAsync(commentOrFootnoteTo, OnQuoteReplyComplete);
        }

        private void OnQuoteReplyComplete(Text text)
        {
            if (InvokeRequired)
            {
                Invoke(new TextCollection.OnTextUpdated(OnQuoteReplyComplete), new object[] {text});
                return;
            }
            InsertQuotedText(text.TextContent);
        }

        private void btnPasteAsQuoted_Click(object sender, EventArgs e)
        {
            string clipboard = Clipboard.GetText();
            InsertQuotedText(clipboard);
        }

        /// <summary>
        /// Prefixes each line with "&gt; " and replaces the current selection. Example: "a\r\nb"
        /// becomes "&gt; a\r\n&gt; b\r\n". A trailing newline in the input produces a final "&gt; "
        /// line, and empty input inserts nothing.
        /// </summary>
        private void InsertQuotedText(string textToQuote)
        {
            if (textToQuote.Length == 0) return;
            string[] parts = textToQuote.Replace(Environment.NewLine, "\n").Split(new[] {'\n'});
            var quote = new StringBuilder();
            foreach (string part in parts)
            {
                quote.AppendLine("> " + part);
            }
            txtArticle.SelectedText = quote.ToString();
            txtArticle.Focus();
        }

        /// <summary>
        /// Closes at once only when both subject and body are empty; otherwise it asks first, with
        /// No as the default.
        /// </summary>
        internal void Cancel()
        {
            if (txtArticle.Text.Length == 0 && txtSubject.Text.Length == 0)
            {
                CloseControl();
            }
            else
            {
                DialogResult dialogResult =
                    MessageBox.Show("Do you want to abort your sending and lose your text?", "Cancel text",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.None,
                                    MessageBoxDefaultButton.Button2);
                if (dialogResult == DialogResult.Yes)
                {
                    CloseControl();
                }
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            SendText();
        }

        private void btnNavigateToComment_Click(object sender, EventArgs e)
        {
            serverView.SetNewText(commentOrFootnoteTo);
        }

        /// <summary>
        /// Passes the "sv" language code to the box's spell checker.
        /// </summary>
        private void btnCheckSpelling_Click(object sender, EventArgs e)
        {
            txtArticle.CheckSpelling("sv");
        }

        /// <summary>
        /// Shows a preview in place of the text box and keeps the file's bytes in sendImage; the
        /// preview is a clone, so the image loaded from the file can be disposed at the end of the
        /// using block.
        /// </summary>
        private void CreateImage()
        {
            FileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*.PNG|All files (*.*)|*.*";
            ofd.Title = "Select image to send";
            var result = ofd.ShowDialog();
            if (result == DialogResult.OK)
            {
                using (var image = Image.FromFile(ofd.FileName))
                {
                    pictPreview.Location = txtArticle.Location;
                    pictPreview.Size = txtArticle.Size;
                    pictPreview.Visible = true;
                    txtArticle.Visible = false;
                    using (pictPreview.Image) // the preview shown before goes once replaced
                        pictPreview.Image = (Image)image.Clone();
                    // The bytes sent are read straight from the file, not re-encoded from the
                    // preview image.
                    sendImage = File.ReadAllBytes(ofd.FileName);
                }
            }
            ofd.Dispose();
        }

        private void sendAnImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateImage();
        }

        private void NewTextControl_Resize(object sender, EventArgs e)
        {
            AdjustPanelHeight();
        }

        private void PasteAsQuotedToolStripMenuItemClick(object sender, EventArgs e)
        {
            string clipboard = Clipboard.GetText();
            InsertQuotedText(clipboard);
        }

        /// <summary>
        /// Does nothing when no text is selected.
        /// </summary>
        private void Rot13SelectedTextToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtArticle.SelectedText))
            {
                txtArticle.Rot13SelectedText();
            }
            
        }
    }
}
