/*
 * A WinForms control that shows and edits the server-side details of one text: its recipients, its
 * comment and footnote links, its aux items, the user's mark on it, and recipient changes across
 * its whole thread. The usual order is: construct, call SetServer (creates the conference pickers
 * and subscribes to TextUpdated), optionally call SetServerView (shows navigation and adds a
 * context-menu item), then call ShowText for each text. ShowText stores currentTextNo and starts
 * two asynchronous fetches, the text stat and the user's marks; their callbacks move to the UI
 * thread through Invoke and rebuild the tabs. Edits are sent as request objects through
 * server.Send, and completion handlers flush the text-stat cache through serverView and show
 * errors. Conference names are cached in confNameLookup, and a cache miss triggers a lookup whose
 * answer reloads the whole text stat.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SharpKom.Cache;
using SharpKom.Server;
using SharpKom.Types;
using SharpKom.Requests;

namespace SharpKom.GUI
{
    /// <summary>
    /// Holds one current text number plus the server and view it talks to; every button and list
    /// handler acts on currentTextNo.
    /// </summary>
    public class TextInfoControl : UserControl, IDisposable
    {
        /// <summary>
        /// First entry of cboNamedTextMarks, stored as a plain string while the other entries are
        /// KeyValuePair&lt;int,string&gt;, so handlers test the item type before casting.
        /// </summary>
        private const string otherString = "-Other-";

        private IContainer components;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TabPage tabPage3;
        private TabPage tabPageMisc;
        private ListView lstRcpt;
        private ColumnHeader colRcptType;
        private ColumnHeader colRcptConference;
        private ColumnHeader colRcptAddedBy;
        private ColumnHeader colRcptAddedDate;
        private Panel panelRcptConfPickerPanel;
        private Button addTextBCC;
        private Button addTextCC;
        private Button addTextRecipient;
        private Label lblTextNo;
        private TextBox txtTextNo;
        private Button btnNavigateToText;
        private SplitContainer splitContainer2;
        private ListView lstComments;
        private ColumnHeader colComments;
        private ListView lstFootnotes;
        private ColumnHeader colFootnotes;
        private SplitContainer splitContainer1;
        private ListView lstCommentTo;
        private ColumnHeader colCommentTo;
        private ListView lstFootnoteTo;
        private ColumnHeader colFootnoteTo;
        private NumericUpDown numTextNo;
        private Button btnPreviewAddText;
        private ListView lstAuxItems;
        private ColumnHeader colAuxTag;
        private ColumnHeader colAuxData;
        private ColumnHeader colAuxCreator;
        private ColumnHeader colCreatedAt;
        private ColumnHeader colAuxFlags;
        private ColumnHeader colAuxInheritLimit;
        private SplitContainer splitContainer3;
        private Button btnAddCommentTo;
        private Button btnAddFootnoteTo;
        private SplitContainer splitContainer4;
        private Button btnAddComment;
        private Button btnAddFootnote;
        private GroupBox groupBox1;
        private Label label2;
        private Label label1;
        private ComboBox cboAuxTags;
        private Button cmdAddAuxItem;
        private Label label4;
        private Label label3;
        private NumericUpDown numAuxInheritLevel;
        private TextBox txtAuxData;
        private ListView lstAuxFlags;
        private ColumnHeader columnHeader1;
        private TextBox txtMiscInfo;
        private CheckBox chkTextMarked;
        private TabPage tabPage5;
        private Label label5;
        private Button btnThreadRemoveConf;
        private Button btnThreadAddBCC;
        private Button btnThreadAddCC;
        private Button btnThreadAddTo;
        private Panel threadConfPickerPanel;
        private ContextMenuStrip auxItemsContextMenu;
        private ToolStripMenuItem copyCompleteAuxItemToolStripMenuItem;
        private ToolStripMenuItem copyAuxItemdataToolStripMenuItem;
        private NumericUpDown markTypeUpDown;
        private ComboBox cboNamedTextMarks;

        /// <summary>
        /// Picker for single-text recipient changes on the Recipients tab; it stays null until
        /// SetServer is called with a non-null server.
        /// </summary>
        private ConferencePicker confPicker;
        /// <summary>
        /// Picker for the thread-wide operations on the Thread management tab; it is created
        /// together with confPicker.
        /// </summary>
        private ConferencePicker threadConfPicker;
        private Server.Server server;
        /// <summary>
        /// Set only by SetServerView. The menu handlers, cache flushing in
        /// allChangeReferencesRequest_Complete and OnTextItemActivate use it directly, so they
        /// expect SetServerView to have been called.
        /// </summary>
        private ServerView serverView;
        /// <summary>
        /// Created per control in InitMenuItem and placed on the main form's shared text context
        /// menu while a view is attached.
        /// </summary>
        private ToolStripMenuItem menuCopyTextToHere;

        /// <summary>
        /// Conference number to name, filled by getConfNameForRcptList_Complete. That handler can
        /// run off the UI thread, so every access is locked. Entries are never removed.
        /// </summary>
        private Dictionary<uint, string> confNameLookup = new Dictionary<uint, string>();

        /// <summary>
        /// Disposes only the designer container, which owns the aux-item context menu; detaching
        /// the server event and the shared menu item is done separately by RemoveEvents.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: five tabs, the header row, and the aux-item context menu. The five flag
        /// item texts in lstAuxFlags must match the dictionary keys read in cmdAddAuxItem_Click.
        /// numTextNo's maximum comes from the decimal bits {0,1,0,0} (lo 0, mid 1), which is 2^32.
        /// markTypeUpDown is capped at 255, which is why SendMarkText can narrow its value to a
        /// byte.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ListViewItem listViewItem1 = new ListViewItem("deleted");
            ListViewItem listViewItem2 = new ListViewItem("inherit");
            ListViewItem listViewItem3 = new ListViewItem("secret");
            ListViewItem listViewItem4 = new ListViewItem("hide-creator");
            ListViewItem listViewItem5 = new ListViewItem("dont-garb");
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.addTextBCC = new Button();
            this.addTextCC = new Button();
            this.addTextRecipient = new Button();
            this.panelRcptConfPickerPanel = new Panel();
            this.lstRcpt = new ListView();
            this.colRcptType = new ColumnHeader();
            this.colRcptConference = new ColumnHeader();
            this.colRcptAddedBy = new ColumnHeader();
            this.colRcptAddedDate = new ColumnHeader();
            this.tabPage2 = new TabPage();
            this.splitContainer4 = new SplitContainer();
            this.btnAddComment = new Button();
            this.btnAddFootnote = new Button();
            this.splitContainer3 = new SplitContainer();
            this.btnAddCommentTo = new Button();
            this.btnAddFootnoteTo = new Button();
            this.btnPreviewAddText = new Button();
            this.numTextNo = new NumericUpDown();
            this.splitContainer2 = new SplitContainer();
            this.lstComments = new ListView();
            this.colComments = new ColumnHeader();
            this.lstFootnotes = new ListView();
            this.colFootnotes = new ColumnHeader();
            this.splitContainer1 = new SplitContainer();
            this.lstCommentTo = new ListView();
            this.colCommentTo = new ColumnHeader();
            this.lstFootnoteTo = new ListView();
            this.colFootnoteTo = new ColumnHeader();
            this.tabPage3 = new TabPage();
            this.groupBox1 = new GroupBox();
            this.lstAuxFlags = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.cmdAddAuxItem = new Button();
            this.label4 = new Label();
            this.label3 = new Label();
            this.numAuxInheritLevel = new NumericUpDown();
            this.txtAuxData = new TextBox();
            this.label2 = new Label();
            this.label1 = new Label();
            this.cboAuxTags = new ComboBox();
            this.lstAuxItems = new ListView();
            this.colAuxTag = new ColumnHeader();
            this.colAuxData = new ColumnHeader();
            this.colAuxCreator = new ColumnHeader();
            this.colCreatedAt = new ColumnHeader();
            this.colAuxFlags = new ColumnHeader();
            this.colAuxInheritLimit = new ColumnHeader();
            this.tabPageMisc = new TabPage();
            this.cboNamedTextMarks = new ComboBox();
            this.markTypeUpDown = new NumericUpDown();
            this.chkTextMarked = new CheckBox();
            this.txtMiscInfo = new TextBox();
            this.tabPage5 = new TabPage();
            this.btnThreadRemoveConf = new Button();
            this.btnThreadAddBCC = new Button();
            this.btnThreadAddCC = new Button();
            this.btnThreadAddTo = new Button();
            this.threadConfPickerPanel = new Panel();
            this.label5 = new Label();
            this.lblTextNo = new Label();
            this.txtTextNo = new TextBox();
            this.btnNavigateToText = new Button();
            this.auxItemsContextMenu = new ContextMenuStrip(this.components);
            this.copyAuxItemdataToolStripMenuItem = new ToolStripMenuItem();
            this.copyCompleteAuxItemToolStripMenuItem = new ToolStripMenuItem();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.splitContainer4.Panel1.SuspendLayout();
            this.splitContainer4.Panel2.SuspendLayout();
            this.splitContainer4.SuspendLayout();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            ((ISupportInitialize)(this.numTextNo)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)(this.numAuxInheritLevel)).BeginInit();
            this.tabPageMisc.SuspendLayout();
            ((ISupportInitialize)(this.markTypeUpDown)).BeginInit();
            this.tabPage5.SuspendLayout();
            this.auxItemsContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPageMisc);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Location = new Point(0, 32);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(434, 477);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.addTextBCC);
            this.tabPage1.Controls.Add(this.addTextCC);
            this.tabPage1.Controls.Add(this.addTextRecipient);
            this.tabPage1.Controls.Add(this.panelRcptConfPickerPanel);
            this.tabPage1.Controls.Add(this.lstRcpt);
            this.tabPage1.Location = new Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(426, 451);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Recipients";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // addTextBCC
            // 
            this.addTextBCC.Location = new Point(168, 34);
            this.addTextBCC.Name = "addTextBCC";
            this.addTextBCC.Size = new Size(75, 23);
            this.addTextBCC.TabIndex = 4;
            this.addTextBCC.Text = "BCC";
            this.addTextBCC.UseVisualStyleBackColor = true;
            this.addTextBCC.Click += new EventHandler(this.addTextBCC_Click);
            // 
            // addTextCC
            // 
            this.addTextCC.Location = new Point(87, 34);
            this.addTextCC.Name = "addTextCC";
            this.addTextCC.Size = new Size(75, 23);
            this.addTextCC.TabIndex = 3;
            this.addTextCC.Text = "CC";
            this.addTextCC.UseVisualStyleBackColor = true;
            this.addTextCC.Click += new EventHandler(this.addTextCC_Click);
            // 
            // addTextRecipient
            // 
            this.addTextRecipient.Location = new Point(6, 34);
            this.addTextRecipient.Name = "addTextRecipient";
            this.addTextRecipient.Size = new Size(75, 23);
            this.addTextRecipient.TabIndex = 2;
            this.addTextRecipient.Text = "Recipent";
            this.addTextRecipient.UseVisualStyleBackColor = true;
            this.addTextRecipient.Click += new EventHandler(this.addTextRecipient_Click);
            // 
            // panelRcptConfPickerPanel
            // 
            this.panelRcptConfPickerPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panelRcptConfPickerPanel.Location = new Point(0, 6);
            this.panelRcptConfPickerPanel.Name = "panelRcptConfPickerPanel";
            this.panelRcptConfPickerPanel.Size = new Size(425, 22);
            this.panelRcptConfPickerPanel.TabIndex = 1;
            // 
            // lstRcpt
            // 
            this.lstRcpt.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lstRcpt.Columns.AddRange(new ColumnHeader[] {
            this.colRcptType,
            this.colRcptConference,
            this.colRcptAddedBy,
            this.colRcptAddedDate});
            this.lstRcpt.FullRowSelect = true;
            this.lstRcpt.Location = new Point(0, 81);
            this.lstRcpt.Name = "lstRcpt";
            this.lstRcpt.Size = new Size(426, 370);
            this.lstRcpt.TabIndex = 0;
            this.lstRcpt.UseCompatibleStateImageBehavior = false;
            this.lstRcpt.View = View.Details;
            this.lstRcpt.KeyUp += new KeyEventHandler(this.lstRcpt_KeyUp);
            // 
            // colRcptType
            // 
            this.colRcptType.Tag = "Type";
            this.colRcptType.Text = "Type";
            this.colRcptType.Width = 99;
            // 
            // colRcptConference
            // 
            this.colRcptConference.Tag = "Conference";
            this.colRcptConference.Text = "Conference";
            this.colRcptConference.Width = 137;
            // 
            // colRcptAddedBy
            // 
            this.colRcptAddedBy.Tag = "AddedBy";
            this.colRcptAddedBy.Text = "Added by";
            this.colRcptAddedBy.Width = 90;
            // 
            // colRcptAddedDate
            // 
            this.colRcptAddedDate.Tag = "AddedDate";
            this.colRcptAddedDate.Text = "Added time";
            this.colRcptAddedDate.Width = 85;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.splitContainer4);
            this.tabPage2.Controls.Add(this.splitContainer3);
            this.tabPage2.Controls.Add(this.btnPreviewAddText);
            this.tabPage2.Controls.Add(this.numTextNo);
            this.tabPage2.Controls.Add(this.splitContainer2);
            this.tabPage2.Controls.Add(this.splitContainer1);
            this.tabPage2.Location = new Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new Size(426, 451);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Comments and footnotes";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // splitContainer4
            // 
            this.splitContainer4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.splitContainer4.IsSplitterFixed = true;
            this.splitContainer4.Location = new Point(1, 171);
            this.splitContainer4.Name = "splitContainer4";
            this.splitContainer4.Panel1.Controls.Add(this.btnAddComment);
            this.splitContainer4.Panel2.Controls.Add(this.btnAddFootnote);
            this.splitContainer4.Size = new Size(426, 23);
            this.splitContainer4.SplitterDistance = 210;
            this.splitContainer4.TabIndex = 12;
            // 
            // btnAddComment
            // 
            this.btnAddComment.Dock = DockStyle.Right;
            this.btnAddComment.Location = new Point(108, 0);
            this.btnAddComment.Name = "btnAddComment";
            this.btnAddComment.Size = new Size(102, 23);
            this.btnAddComment.TabIndex = 8;
            this.btnAddComment.Text = "Add comment";
            this.btnAddComment.UseVisualStyleBackColor = true;
            this.btnAddComment.Click += new EventHandler(this.btnAddComment_Click);
            // 
            // btnAddFootnote
            // 
            this.btnAddFootnote.Dock = DockStyle.Left;
            this.btnAddFootnote.Location = new Point(0, 0);
            this.btnAddFootnote.Name = "btnAddFootnote";
            this.btnAddFootnote.Size = new Size(102, 23);
            this.btnAddFootnote.TabIndex = 9;
            this.btnAddFootnote.Text = "Add footnote";
            this.btnAddFootnote.UseVisualStyleBackColor = true;
            this.btnAddFootnote.Click += new EventHandler(this.btnAddFootnote_Click);
            // 
            // splitContainer3
            // 
            this.splitContainer3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.splitContainer3.IsSplitterFixed = true;
            this.splitContainer3.Location = new Point(0, 116);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Panel1.Controls.Add(this.btnAddCommentTo);
            this.splitContainer3.Panel2.Controls.Add(this.btnAddFootnoteTo);
            this.splitContainer3.Size = new Size(427, 23);
            this.splitContainer3.SplitterDistance = 211;
            this.splitContainer3.TabIndex = 10;
            // 
            // btnAddCommentTo
            // 
            this.btnAddCommentTo.Dock = DockStyle.Right;
            this.btnAddCommentTo.Location = new Point(109, 0);
            this.btnAddCommentTo.Name = "btnAddCommentTo";
            this.btnAddCommentTo.Size = new Size(102, 23);
            this.btnAddCommentTo.TabIndex = 6;
            this.btnAddCommentTo.Text = "Add comment to";
            this.btnAddCommentTo.UseVisualStyleBackColor = true;
            this.btnAddCommentTo.Click += new EventHandler(this.btnAddCommentTo_Click);
            // 
            // btnAddFootnoteTo
            // 
            this.btnAddFootnoteTo.Dock = DockStyle.Left;
            this.btnAddFootnoteTo.Location = new Point(0, 0);
            this.btnAddFootnoteTo.Name = "btnAddFootnoteTo";
            this.btnAddFootnoteTo.Size = new Size(102, 23);
            this.btnAddFootnoteTo.TabIndex = 7;
            this.btnAddFootnoteTo.Text = "Add footnote to";
            this.btnAddFootnoteTo.UseVisualStyleBackColor = true;
            this.btnAddFootnoteTo.Click += new EventHandler(this.btnAddFootnoteTo_Click);
            // 
            // btnPreviewAddText
            // 
            this.btnPreviewAddText.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnPreviewAddText.Location = new Point(323, 145);
            this.btnPreviewAddText.Name = "btnPreviewAddText";
            this.btnPreviewAddText.Size = new Size(97, 23);
            this.btnPreviewAddText.TabIndex = 9;
            this.btnPreviewAddText.Text = "Preview text";
            this.btnPreviewAddText.UseVisualStyleBackColor = true;
            this.btnPreviewAddText.Click += new EventHandler(this.btnPreviewAddText_Click);
            // 
            // numTextNo
            // 
            this.numTextNo.Anchor = AnchorStyles.Top;
            this.numTextNo.Location = new Point(110, 145);
            this.numTextNo.Maximum = new decimal(new int[] {
            0,
            1,
            0,
            0});
            this.numTextNo.Name = "numTextNo";
            this.numTextNo.Size = new Size(207, 20);
            this.numTextNo.TabIndex = 4;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new Point(0, 200);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Panel1.Controls.Add(this.lstComments);
            this.splitContainer2.Panel2.Controls.Add(this.lstFootnotes);
            this.splitContainer2.Size = new Size(426, 252);
            this.splitContainer2.SplitterDistance = 212;
            this.splitContainer2.TabIndex = 3;
            // 
            // lstComments
            // 
            this.lstComments.Columns.AddRange(new ColumnHeader[] {
            this.colComments});
            this.lstComments.Dock = DockStyle.Fill;
            this.lstComments.FullRowSelect = true;
            this.lstComments.Location = new Point(0, 0);
            this.lstComments.Name = "lstComments";
            this.lstComments.Size = new Size(212, 252);
            this.lstComments.TabIndex = 2;
            this.lstComments.UseCompatibleStateImageBehavior = false;
            this.lstComments.View = View.Details;
            this.lstComments.ItemActivate += new EventHandler(this.OnTextItemActivate);
            this.lstComments.KeyUp += new KeyEventHandler(this.lstComments_KeyUp);
            // 
            // colComments
            // 
            this.colComments.Tag = "";
            this.colComments.Text = "Comments";
            this.colComments.Width = 99;
            // 
            // lstFootnotes
            // 
            this.lstFootnotes.Columns.AddRange(new ColumnHeader[] {
            this.colFootnotes});
            this.lstFootnotes.Dock = DockStyle.Fill;
            this.lstFootnotes.FullRowSelect = true;
            this.lstFootnotes.Location = new Point(0, 0);
            this.lstFootnotes.Name = "lstFootnotes";
            this.lstFootnotes.Size = new Size(210, 252);
            this.lstFootnotes.TabIndex = 2;
            this.lstFootnotes.UseCompatibleStateImageBehavior = false;
            this.lstFootnotes.View = View.Details;
            this.lstFootnotes.ItemActivate += new EventHandler(this.OnTextItemActivate);
            this.lstFootnotes.KeyUp += new KeyEventHandler(this.lstFootnotes_KeyUp);
            // 
            // colFootnotes
            // 
            this.colFootnotes.Tag = "";
            this.colFootnotes.Text = "Footnotes";
            this.colFootnotes.Width = 99;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.lstCommentTo);
            this.splitContainer1.Panel2.Controls.Add(this.lstFootnoteTo);
            this.splitContainer1.Size = new Size(425, 110);
            this.splitContainer1.SplitterDistance = 211;
            this.splitContainer1.TabIndex = 2;
            // 
            // lstCommentTo
            // 
            this.lstCommentTo.Columns.AddRange(new ColumnHeader[] {
            this.colCommentTo});
            this.lstCommentTo.Dock = DockStyle.Fill;
            this.lstCommentTo.FullRowSelect = true;
            this.lstCommentTo.Location = new Point(0, 0);
            this.lstCommentTo.Name = "lstCommentTo";
            this.lstCommentTo.Size = new Size(211, 110);
            this.lstCommentTo.TabIndex = 2;
            this.lstCommentTo.UseCompatibleStateImageBehavior = false;
            this.lstCommentTo.View = View.Details;
            this.lstCommentTo.ItemActivate += new EventHandler(this.OnTextItemActivate);
            this.lstCommentTo.KeyUp += new KeyEventHandler(this.lstCommentTo_KeyUp);
            // 
            // colCommentTo
            // 
            this.colCommentTo.Tag = "";
            this.colCommentTo.Text = "Comment to";
            this.colCommentTo.Width = 99;
            // 
            // lstFootnoteTo
            // 
            this.lstFootnoteTo.Columns.AddRange(new ColumnHeader[] {
            this.colFootnoteTo});
            this.lstFootnoteTo.Dock = DockStyle.Fill;
            this.lstFootnoteTo.FullRowSelect = true;
            this.lstFootnoteTo.Location = new Point(0, 0);
            this.lstFootnoteTo.Name = "lstFootnoteTo";
            this.lstFootnoteTo.Size = new Size(210, 110);
            this.lstFootnoteTo.TabIndex = 2;
            this.lstFootnoteTo.UseCompatibleStateImageBehavior = false;
            this.lstFootnoteTo.View = View.Details;
            this.lstFootnoteTo.ItemActivate += new EventHandler(this.OnTextItemActivate);
            this.lstFootnoteTo.KeyUp += new KeyEventHandler(this.lstFootnoteTo_KeyUp);
            // 
            // colFootnoteTo
            // 
            this.colFootnoteTo.Tag = "";
            this.colFootnoteTo.Text = "Footnote to";
            this.colFootnoteTo.Width = 99;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.groupBox1);
            this.tabPage3.Controls.Add(this.lstAuxItems);
            this.tabPage3.Location = new Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new Padding(3);
            this.tabPage3.Size = new Size(426, 451);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Aux items";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.lstAuxFlags);
            this.groupBox1.Controls.Add(this.cmdAddAuxItem);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.numAuxInheritLevel);
            this.groupBox1.Controls.Add(this.txtAuxData);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.cboAuxTags);
            this.groupBox1.Location = new Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(426, 246);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Add Aux-Item";
            // 
            // lstAuxFlags
            // 
            this.lstAuxFlags.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lstAuxFlags.CheckBoxes = true;
            this.lstAuxFlags.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1});
            listViewItem1.StateImageIndex = 0;
            listViewItem2.StateImageIndex = 0;
            listViewItem3.StateImageIndex = 0;
            listViewItem4.StateImageIndex = 0;
            listViewItem5.StateImageIndex = 0;
            this.lstAuxFlags.Items.AddRange(new ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3,
            listViewItem4,
            listViewItem5});
            this.lstAuxFlags.Location = new Point(88, 69);
            this.lstAuxFlags.Name = "lstAuxFlags";
            this.lstAuxFlags.Size = new Size(332, 115);
            this.lstAuxFlags.TabIndex = 9;
            this.lstAuxFlags.UseCompatibleStateImageBehavior = false;
            this.lstAuxFlags.View = View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Flags";
            this.columnHeader1.Width = 115;
            // 
            // cmdAddAuxItem
            // 
            this.cmdAddAuxItem.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmdAddAuxItem.Location = new Point(310, 216);
            this.cmdAddAuxItem.Name = "cmdAddAuxItem";
            this.cmdAddAuxItem.Size = new Size(110, 23);
            this.cmdAddAuxItem.TabIndex = 8;
            this.cmdAddAuxItem.Text = "Add Aux Item";
            this.cmdAddAuxItem.UseVisualStyleBackColor = true;
            this.cmdAddAuxItem.Click += new EventHandler(this.cmdAddAuxItem_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(6, 192);
            this.label4.Name = "label4";
            this.label4.Size = new Size(61, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Inherit level";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(6, 69);
            this.label3.Name = "label3";
            this.label3.Size = new Size(32, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Flags";
            // 
            // numAuxInheritLevel
            // 
            this.numAuxInheritLevel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.numAuxInheritLevel.Location = new Point(88, 190);
            this.numAuxInheritLevel.Name = "numAuxInheritLevel";
            this.numAuxInheritLevel.Size = new Size(332, 20);
            this.numAuxInheritLevel.TabIndex = 4;
            // 
            // txtAuxData
            // 
            this.txtAuxData.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtAuxData.Location = new Point(88, 43);
            this.txtAuxData.Name = "txtAuxData";
            this.txtAuxData.Size = new Size(332, 20);
            this.txtAuxData.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(6, 46);
            this.label2.Name = "label2";
            this.label2.Size = new Size(30, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Data";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(6, 19);
            this.label1.Name = "label1";
            this.label1.Size = new Size(26, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Tag";
            // 
            // cboAuxTags
            // 
            this.cboAuxTags.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cboAuxTags.FormattingEnabled = true;
            this.cboAuxTags.Location = new Point(88, 16);
            this.cboAuxTags.Name = "cboAuxTags";
            this.cboAuxTags.Size = new Size(332, 21);
            this.cboAuxTags.TabIndex = 0;
            // 
            // lstAuxItems
            // 
            this.lstAuxItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lstAuxItems.Columns.AddRange(new ColumnHeader[] {
            this.colAuxTag,
            this.colAuxData,
            this.colAuxCreator,
            this.colCreatedAt,
            this.colAuxFlags,
            this.colAuxInheritLimit});
            this.lstAuxItems.FullRowSelect = true;
            this.lstAuxItems.Location = new Point(0, 252);
            this.lstAuxItems.Name = "lstAuxItems";
            this.lstAuxItems.Size = new Size(426, 199);
            this.lstAuxItems.TabIndex = 1;
            this.lstAuxItems.UseCompatibleStateImageBehavior = false;
            this.lstAuxItems.View = View.Details;
            this.lstAuxItems.MouseClick += new MouseEventHandler(this.lstAuxItems_MouseClick);
            this.lstAuxItems.KeyUp += new KeyEventHandler(this.lstAuxItems_KeyUp);
            // 
            // colAuxTag
            // 
            this.colAuxTag.Tag = "tag";
            this.colAuxTag.Text = "Tag";
            this.colAuxTag.Width = 65;
            // 
            // colAuxData
            // 
            this.colAuxData.Tag = "data";
            this.colAuxData.Text = "Data";
            this.colAuxData.Width = 72;
            // 
            // colAuxCreator
            // 
            this.colAuxCreator.Tag = "creator";
            this.colAuxCreator.Text = "Creator";
            this.colAuxCreator.Width = 93;
            // 
            // colCreatedAt
            // 
            this.colCreatedAt.Tag = "created-at";
            this.colCreatedAt.Text = "Created at";
            this.colCreatedAt.Width = 66;
            // 
            // colAuxFlags
            // 
            this.colAuxFlags.Tag = "flags";
            this.colAuxFlags.Text = "Flags";
            this.colAuxFlags.Width = 52;
            // 
            // colAuxInheritLimit
            // 
            this.colAuxInheritLimit.Tag = "inherit-limit";
            this.colAuxInheritLimit.Text = "Inherit limit";
            this.colAuxInheritLimit.Width = 63;
            // 
            // tabPageMisc
            // 
            this.tabPageMisc.Controls.Add(this.cboNamedTextMarks);
            this.tabPageMisc.Controls.Add(this.markTypeUpDown);
            this.tabPageMisc.Controls.Add(this.chkTextMarked);
            this.tabPageMisc.Controls.Add(this.txtMiscInfo);
            this.tabPageMisc.Location = new Point(4, 22);
            this.tabPageMisc.Name = "tabPageMisc";
            this.tabPageMisc.Padding = new Padding(3);
            this.tabPageMisc.Size = new Size(426, 451);
            this.tabPageMisc.TabIndex = 3;
            this.tabPageMisc.Text = "Misc";
            this.tabPageMisc.UseVisualStyleBackColor = true;
            // 
            // cboNamedTextMarks
            // 
            this.cboNamedTextMarks.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cboNamedTextMarks.FormattingEnabled = true;
            this.cboNamedTextMarks.Location = new Point(82, 2);
            this.cboNamedTextMarks.Name = "cboNamedTextMarks";
            this.cboNamedTextMarks.Size = new Size(255, 21);
            this.cboNamedTextMarks.TabIndex = 1;
            this.cboNamedTextMarks.SelectedIndexChanged += new EventHandler(this.cboNamedTextMarks_SelectedIndexChanged);
            // 
            // markTypeUpDown
            // 
            this.markTypeUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.markTypeUpDown.Location = new Point(343, 3);
            this.markTypeUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.markTypeUpDown.Name = "markTypeUpDown";
            this.markTypeUpDown.Size = new Size(77, 20);
            this.markTypeUpDown.TabIndex = 2;
            this.markTypeUpDown.ValueChanged += new EventHandler(this.markTypeUpDown_ValueChanged);
            // 
            // chkTextMarked
            // 
            this.chkTextMarked.AutoSize = true;
            this.chkTextMarked.Location = new Point(3, 6);
            this.chkTextMarked.Name = "chkTextMarked";
            this.chkTextMarked.Size = new Size(73, 17);
            this.chkTextMarked.TabIndex = 0;
            this.chkTextMarked.Text = "Text mark";
            this.chkTextMarked.UseVisualStyleBackColor = true;
            this.chkTextMarked.Click += new EventHandler(this.chkTextMarked_Click);
            this.chkTextMarked.CheckedChanged += new EventHandler(this.chkTextMarked_CheckedChanged);
            // 
            // txtMiscInfo
            // 
            this.txtMiscInfo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtMiscInfo.Location = new Point(0, 29);
            this.txtMiscInfo.Multiline = true;
            this.txtMiscInfo.Name = "txtMiscInfo";
            this.txtMiscInfo.ReadOnly = true;
            this.txtMiscInfo.Size = new Size(425, 422);
            this.txtMiscInfo.TabIndex = 3;
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.btnThreadRemoveConf);
            this.tabPage5.Controls.Add(this.btnThreadAddBCC);
            this.tabPage5.Controls.Add(this.btnThreadAddCC);
            this.tabPage5.Controls.Add(this.btnThreadAddTo);
            this.tabPage5.Controls.Add(this.threadConfPickerPanel);
            this.tabPage5.Controls.Add(this.label5);
            this.tabPage5.Location = new Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new Padding(3);
            this.tabPage5.Size = new Size(426, 451);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "Thread management";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // btnThreadRemoveConf
            // 
            this.btnThreadRemoveConf.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnThreadRemoveConf.Location = new Point(299, 58);
            this.btnThreadRemoveConf.Name = "btnThreadRemoveConf";
            this.btnThreadRemoveConf.Size = new Size(121, 23);
            this.btnThreadRemoveConf.TabIndex = 5;
            this.btnThreadRemoveConf.Text = "Remove from conf";
            this.btnThreadRemoveConf.UseVisualStyleBackColor = true;
            this.btnThreadRemoveConf.Click += new EventHandler(this.btnThreadRemoveConf_Click);
            // 
            // btnThreadAddBCC
            // 
            this.btnThreadAddBCC.Location = new Point(168, 58);
            this.btnThreadAddBCC.Name = "btnThreadAddBCC";
            this.btnThreadAddBCC.Size = new Size(75, 23);
            this.btnThreadAddBCC.TabIndex = 4;
            this.btnThreadAddBCC.Text = "Add BCC";
            this.btnThreadAddBCC.UseVisualStyleBackColor = true;
            this.btnThreadAddBCC.Click += new EventHandler(this.btnThreadAddBCC_Click);
            // 
            // btnThreadAddCC
            // 
            this.btnThreadAddCC.Location = new Point(87, 58);
            this.btnThreadAddCC.Name = "btnThreadAddCC";
            this.btnThreadAddCC.Size = new Size(75, 23);
            this.btnThreadAddCC.TabIndex = 3;
            this.btnThreadAddCC.Text = "Add CC";
            this.btnThreadAddCC.UseVisualStyleBackColor = true;
            this.btnThreadAddCC.Click += new EventHandler(this.btnThreadAddCC_Click);
            // 
            // btnThreadAddTo
            // 
            this.btnThreadAddTo.Location = new Point(6, 58);
            this.btnThreadAddTo.Name = "btnThreadAddTo";
            this.btnThreadAddTo.Size = new Size(75, 23);
            this.btnThreadAddTo.TabIndex = 2;
            this.btnThreadAddTo.Text = "Add To";
            this.btnThreadAddTo.UseVisualStyleBackColor = true;
            this.btnThreadAddTo.Click += new EventHandler(this.btnThreadAddTo_Click);
            // 
            // threadConfPickerPanel
            // 
            this.threadConfPickerPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.threadConfPickerPanel.Location = new Point(9, 32);
            this.threadConfPickerPanel.Name = "threadConfPickerPanel";
            this.threadConfPickerPanel.Size = new Size(411, 20);
            this.threadConfPickerPanel.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(6, 3);
            this.label5.Name = "label5";
            this.label5.Size = new Size(316, 26);
            this.label5.TabIndex = 0;
            this.label5.Text = "The following operations affect all texts in the current thread\r\n(that is messages that are comments or footnotes to this message)";
            // 
            // lblTextNo
            // 
            this.lblTextNo.AutoSize = true;
            this.lblTextNo.Location = new Point(3, 3);
            this.lblTextNo.Name = "lblTextNo";
            this.lblTextNo.Size = new Size(66, 13);
            this.lblTextNo.TabIndex = 1;
            this.lblTextNo.Text = "Text number";
            // 
            // txtTextNo
            // 
            this.txtTextNo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtTextNo.BorderStyle = BorderStyle.None;
            this.txtTextNo.Location = new Point(71, 3);
            this.txtTextNo.Name = "txtTextNo";
            this.txtTextNo.ReadOnly = true;
            this.txtTextNo.Size = new Size(250, 13);
            this.txtTextNo.TabIndex = 2;
            this.txtTextNo.Text = "txtTextNo";
            // 
            // btnNavigateToText
            // 
            this.btnNavigateToText.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnNavigateToText.Location = new Point(327, 3);
            this.btnNavigateToText.Name = "btnNavigateToText";
            this.btnNavigateToText.Size = new Size(102, 23);
            this.btnNavigateToText.TabIndex = 3;
            this.btnNavigateToText.Text = "Navigate to text";
            this.btnNavigateToText.UseVisualStyleBackColor = true;
            this.btnNavigateToText.Visible = false;
            this.btnNavigateToText.Click += new EventHandler(this.btnNavigateToText_Click);
            // 
            // auxItemsContextMenu
            // 
            this.auxItemsContextMenu.Items.AddRange(new ToolStripItem[] {
            this.copyAuxItemdataToolStripMenuItem,
            this.copyCompleteAuxItemToolStripMenuItem});
            this.auxItemsContextMenu.Name = "auxItemsContextMenu";
            this.auxItemsContextMenu.Size = new Size(208, 48);
            // 
            // copyAuxItemdataToolStripMenuItem
            // 
            this.copyAuxItemdataToolStripMenuItem.Name = "copyAuxItemdataToolStripMenuItem";
            this.copyAuxItemdataToolStripMenuItem.Size = new Size(207, 22);
            this.copyAuxItemdataToolStripMenuItem.Text = "Copy Aux-Item &data";
            this.copyAuxItemdataToolStripMenuItem.Click += new EventHandler(this.copyAuxItemToolStripMenuItem_Click);
            // 
            // copyCompleteAuxItemToolStripMenuItem
            // 
            this.copyCompleteAuxItemToolStripMenuItem.Name = "copyCompleteAuxItemToolStripMenuItem";
            this.copyCompleteAuxItemToolStripMenuItem.Size = new Size(207, 22);
            this.copyCompleteAuxItemToolStripMenuItem.Text = "Copy &complete Aux-Item";
            this.copyCompleteAuxItemToolStripMenuItem.Click += new EventHandler(this.copyAuxItemToolStripMenuItem_Click);
            // 
            // TextInfoControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnNavigateToText);
            this.Controls.Add(this.txtTextNo);
            this.Controls.Add(this.lblTextNo);
            this.Controls.Add(this.tabControl1);
            this.Name = "TextInfoControl";
            this.Size = new Size(434, 509);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.splitContainer4.Panel1.ResumeLayout(false);
            this.splitContainer4.Panel2.ResumeLayout(false);
            this.splitContainer4.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.ResumeLayout(false);
            ((ISupportInitialize)(this.numTextNo)).EndInit();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((ISupportInitialize)(this.numAuxInheritLevel)).EndInit();
            this.tabPageMisc.ResumeLayout(false);
            this.tabPageMisc.PerformLayout();
            ((ISupportInitialize)(this.markTypeUpDown)).EndInit();
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.auxItemsContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public TextInfoControl()
        {
            // Must run first, because the three calls below use controls that InitializeComponent
            // creates.
            InitializeComponent();
            FillAuxItemsList();
            // Builds the menu item before any text is shown, so its first caption carries text
            // number 0 and an empty author.
            InitMenuItem();
            SetColors();
        }

        /// <summary>
        /// Only the borderless read-only text-number box is recoloured, so it matches the common
        /// background instead of looking like an input field.
        /// </summary>
        private void SetColors()
        {
            txtTextNo.BackColor = Options.Colors.CommonBackColor;
        }

        public TextInfoControl(Server.Server server) : this()
        {
            // Reading Handle forces the window handle to exist, so Invoke and InvokeRequired work
            // when server callbacks arrive before the control is shown; the value itself is not
            // used.
            var dummyToForceHandleCreation = Handle;
            SetServer(server);
        }

        void InitMenuItem()
        {
            menuCopyTextToHere = new ToolStripMenuItem();
            SetMenuItemText("");

            menuCopyTextToHere.Click += menuCopyTextToHere_Click;
        }

        /// <summary>
        /// Can be reached from a non-UI thread, so it re-enters itself through Invoke. Example:
        /// with currentTextNo 4711 and an author name N, the caption becomes "Use this text in
        /// comments tab for text [4711] by N".
        /// </summary>
        void SetMenuItemText(string authorName)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<string>(SetMenuItemText), authorName);
            }
            else
            {
                menuCopyTextToHere.Text = "Use this text in comments tab for text [" + currentTextNo + "] by " + authorName;
            }
        }


        /// <summary>
        /// Removes the item first, so repeated calls leave it on the shared menu only once.
        /// </summary>
        private void AddMenuItem()
        {
            RemoveMenuItem();
            serverView.GetMainForm.textContextMenu.Items.Add(menuCopyTextToHere);
        }

        /// <summary>
        /// Unboxes the menu's Tag as uint, so the main form must have stored the right-clicked text
        /// number there as a uint. The number goes into numTextNo and the comments tab is shown,
        /// ready for one of the add-comment or add-footnote buttons.
        /// </summary>
        void menuCopyTextToHere_Click(object sender, EventArgs e)
        {
            var originatingTextNo = (uint)serverView.GetMainForm.textContextMenu.Tag;
            numTextNo.Value = originatingTextNo;
            tabControl1.SelectedTab = tabPage2;
        }


        /// <summary>
        /// Takes the item off the main form's shared menu when both the item and the form exist.
        /// </summary>
        private void RemoveMenuItem()
        {
            if (menuCopyTextToHere != null && serverView.GetMainForm != null)
            {
                serverView.GetMainForm.textContextMenu.Items.Remove(menuCopyTextToHere);
            }
        }

        internal void SetServerView(ServerView serverView)
        {
            // The navigate button only makes sense once there is a view to navigate in, so it
            // stays hidden until now.
            btnNavigateToText.Visible = true;
            this.serverView = serverView;
            
            AddMenuItem();
        }

        internal void SetServer(Server.Server server)
        {
            // Forces both handles, so that LoadTextStat's InvokeRequired check and Invoke on
            // lstRcpt's content work for callbacks that arrive early.
            var dummyToForceHandleCreation = Handle;
            var dummyToForceHandleCreation2 = lstRcpt.Handle;

            this.server = server;
            // A null server is stored but creates no pickers and no subscription, so the recipient
            // and thread buttons need a later call with a real server.
            if (server == null) { return; }
            // Each call with a non-null server adds another TextUpdated handler and a fresh pair
            // of pickers to the panels.
            server.TextUpdated += new Cache.TextCollection.OnTextUpdated(server_TextUpdated);

            confPicker = CreateConfpicker("PickAddText");
            panelRcptConfPickerPanel.Controls.Add(confPicker);

            threadConfPicker = CreateConfpicker("PickAddThreadText");
            threadConfPickerPanel.Controls.Add(threadConfPicker);
        }

        public void RemoveEvents()
        {
            RemoveMenuItem();
            if (server != null)
            {
                // Delegate removal matches on target and method, so this new delegate instance
                // detaches the one added in SetServer.
                server.TextUpdated -= new Cache.TextCollection.OnTextUpdated(server_TextUpdated);
            }
        }

        void FillAuxItemsList()
        {
            cboAuxTags.Items.Clear();
            // Enum.GetValues can yield the same value under several names while Enum.GetName
            // returns just one name for it. The Contains check therefore lists such a value once.
            // Only tags that AuxItemTypeMap allows on texts are offered.
            foreach (Aux_Item_Tags auxTag in Enum.GetValues(typeof(Aux_Item_Tags)))
            {
                if (AuxItemTypeMap.IsAuxTypeAllowed((uint)auxTag, AuxItemTypeMap.AuxItemApplyTo.text) && !cboAuxTags.Items.Contains(Enum.GetName(typeof(Aux_Item_Tags), auxTag)))
                {
                    var defName = Enum.GetName(typeof(Aux_Item_Tags), auxTag);
                    cboAuxTags.Items.Add(defName);
                }
            }
        }


        /// <summary>
        /// Updates for any other text are ignored; LoadTextStat itself moves the work to the UI
        /// thread.
        /// </summary>
        void server_TextUpdated(Text text)
        {
            if (text.TextNo == currentTextNo)
            {
                LoadTextStat(text.TextStat);
            }
        }
        ConferencePicker CreateConfpicker(string name)
        {
            ConferencePicker confPicker = new ConferencePicker(server, true, true, false);
            // Conference 0 means nothing is picked yet, and CheckConfPickerComplete rejects it
            // until the user chooses one.
            confPicker.Conference = 0;
            confPicker.Dock = DockStyle.Fill;
            confPicker.BorderStyle = BorderStyle.Fixed3D;
            confPicker.ExternalContextMenuItems = null;
            confPicker.Name = name;
            confPicker.TabIndex = 2;
            return confPicker;
        }
        /// <summary>
        /// 0 until ShowText is first called. Completion handlers read it when they run, not when
        /// their request was sent.
        /// </summary>
        uint currentTextNo;

        /// <summary>
        /// Needs a non-null server. The two fetches complete independently: the text stat fills the
        /// first three tabs and the Misc details, and the marks fill the mark controls.
        /// </summary>
        internal void ShowText(uint textNo)
        {
            txtTextNo.Text = textNo.ToString();
            currentTextNo = textNo;
            this.server.GetTextStatAsync(textNo, LoadTextStatWrapper);
            GetTextMarks();
        }

        /// <summary>
        /// Asks for all of the user's marks; reqGetMarks_Complete picks out the one for
        /// currentTextNo.
        /// </summary>
        private void GetTextMarks()
        {
            get_marks_1 markReq = new get_marks_1();
            markReq.Complete += reqGetMarks_Complete;
            server.Send(markReq);
        }

        /// <summary>
        /// Rebuilds the mark controls in a fixed order: unmarked with type 100; then the combo with
        /// "-Other-", then the default mark type if it has no name, then every named type,
        /// selecting the default; then the numeric set to the stored default mark if there is one;
        /// then the text's own mark, if present, overriding both.
        /// </summary>
        void reqGetMarks_Complete(Request request)
        {
            if (InvokeRequired)
            {
                Invoke(new Request.OnComplete(reqGetMarks_Complete), request);
                return;
            }

            // Detaches itself so the request object holds no reference back to this control.
            request.Complete -= reqGetMarks_Complete;
            var markReq = request as get_marks_1;
            // Cleared first, so the Value changes below do not make markTypeUpDown_ValueChanged
            // send a mark request.
            chkTextMarked.Checked = false;
            markTypeUpDown.Value = 100;
            var userArea = server.CurrentUserArea;
            cboNamedTextMarks.Items.Clear();
            cboNamedTextMarks.Items.Add(otherString);
            cboNamedTextMarks.SelectedIndex = 0;
            // KeyValuePair entries display their Value, the readable mark-type name, instead of
            // the pair's ToString form.
            cboNamedTextMarks.DisplayMember = "Value";
            // 100 is used when the user area stores no default mark type.
            var defaultMarkType = userArea.CommonBlock.default_mark__OrDefault(100);
            // A default type without a name still gets its own entry so it can be preselected;
            // named types are added in the loop below.
            if (!userArea.SharpKomBlock.mark_type_names__OrDefault().ContainsKey(defaultMarkType))
            {
                cboNamedTextMarks.Items.Add(new KeyValuePair<int, string>(
                    defaultMarkType,
                    userArea.SharpKomBlock.GetMarkTypeDisplayString(defaultMarkType)));
                cboNamedTextMarks.SelectedIndex = cboNamedTextMarks.Items.Count - 1;
            }
            foreach (var mark_type in userArea.SharpKomBlock.mark_type_names__OrDefault().Keys)
            {
                cboNamedTextMarks.Items.Add(new KeyValuePair<int, string>(
                    mark_type,
                    userArea.SharpKomBlock.GetMarkTypeDisplayString(mark_type)));

                if (mark_type == defaultMarkType)
                {
                    cboNamedTextMarks.SelectedIndex = cboNamedTextMarks.Items.Count - 1;
                }
            }
            // Overrides the 100 set above only when a default mark is actually stored.
            if (userArea != null && userArea.CommonBlock.Has__default_mark)
            {
                markTypeUpDown.Value = userArea.CommonBlock.default_mark.Value;
            }
            foreach (var mark in markReq.response)
            {
                if (mark.text_no == currentTextNo)
                {
                    // The value is set before Checked becomes true, so ValueChanged fires while
                    // unchecked and no redundant mark request is sent.
                    markTypeUpDown.Value = mark.type;
                    chkTextMarked.Checked = true;
                }
            }
            SetMarkTypeNumericBackColor();
            // A mark requested through RequestSetTextMark is applied only now, once the controls
            // show the text's real mark state.
            if (requestSetTextMark)
            {
                SetTextMark();
            }
        }

        
        /// <summary>
        /// Picking a named entry copies its number into markTypeUpDown, whose ValueChanged re-sends
        /// the mark if the text is marked. Example: choosing the entry with key 200 sets the
        /// numeric to 200 and, when checked, sends mark_text with type 200. "-Other-" leaves the
        /// number as it is.
        /// </summary>
        void cboNamedTextMarks_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboNamedTextMarks.SelectedItem == null)
            {
                return;
            }
            if (cboNamedTextMarks.SelectedItem as string == otherString)
            {
                return;
            }

            markTypeUpDown.Value = ((KeyValuePair<int,string>)cboNamedTextMarks.SelectedItem).Key;
        }

        /// <summary>
        /// Adapts the Text-based callback of GetTextStatAsync to LoadTextStat.
        /// </summary>
        void LoadTextStatWrapper(Text text)
        {
            LoadTextStat(text.TextStat);
        }

        /// <summary>
        /// Runs on the UI thread, invoking itself if needed. It clears and rebuilds every list from
        /// the stat. Misc info arrives in groups, and each group's first item decides the row type.
        /// Row Tags carry the values later handlers need: a conference number for recipients, a
        /// text number for links, and the Aux_Item_10 for aux items. Rows are collected first and
        /// added with one AddRange per list.
        /// </summary>
        void LoadTextStat(Text_Stat_10 textStat)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<Text_Stat_10>(LoadTextStat), textStat);
                return;
            }

            lstRcpt.Items.Clear();
            lstComments.Items.Clear();
            lstCommentTo.Items.Clear();
            lstFootnotes.Items.Clear();
            lstFootnoteTo.Items.Clear();
            List<ListViewItem> lvRcpts = new List<ListViewItem>();
            List<ListViewItem> lvComments = new List<ListViewItem>();
            List<ListViewItem> lvCommentsTo = new List<ListViewItem>();
            List<ListViewItem> lvFootnotes = new List<ListViewItem>();
            List<ListViewItem> lvFootnotesTo = new List<ListViewItem>();
            foreach (var m in MiscInfoGroups.GetGroups(textStat.misc_info))
            {
                if (m.GetGroupType == MiscInfoGroups.MiscInfoGroup.GroupType.Recipient)
                {
                    // A recipient group starts with its recipient item, whose Item is the
                    // conference number; the sender and sent_at items that follow in the group
                    // fill the other columns.
                    var item = (Misc_Info_1.IRecipientish)m.Items[0].Item;
                    ListViewItem rec = new ListViewItem(item.DisplayTypeName);
                    // lstRcpt_KeyUp unboxes this tag as uint to remove the recipient.
                    rec.Tag = (uint)item.Item;
                    rec.SubItems.Add(GetConfNameOrSendRequest((uint)item.Item));
                    // Placeholder columns so SubItems[2] and [3] exist before the loop writes into
                    // them; without them the indexer would throw.
                    rec.SubItems.Add("");
                    rec.SubItems.Add("");
                    foreach (Misc_Info_1 miscInfo in m.Items)
                    {
                        Misc_Info_1.sender sender = miscInfo.Item as Misc_Info_1.sender;
                        if (sender != null)
                        {
                            uint senderConfNo = (uint)sender.Item;

                            rec.SubItems[2].Text = GetConfNameOrSendRequest(senderConfNo);
                        }
                        Misc_Info_1.sent_at sentAt = miscInfo.Item as Misc_Info_1.sent_at;
                        if (sentAt != null)
                        {
                            // The time format sent by the server depends on the protocol version,
                            // so the conversion is given that version.
                            rec.SubItems[3].Text = Conversions.ToDateTime(sentAt.Item, server.ServerProtocolVersion).ToString();
                        }

                    }
                    lvRcpts.Add(rec);
                }
                else if (m.GetGroupType == SharpKom.Types.MiscInfoGroups.MiscInfoGroup.GroupType.CommentedInText)
                {
                    // The group's first item is the commented_in entry; its number is shown in
                    // brackets and kept in Tag for activation and Delete.
                    var CommentedInTextNo = (uint)(((Misc_Info_1.commented_in)m.Items[0].Item).Item);
                    ListViewItem comment = new ListViewItem("[" + CommentedInTextNo + "]");
                    comment.Tag = CommentedInTextNo;
                    lvComments.Add(comment);
                }
                else if (m.GetGroupType == SharpKom.Types.MiscInfoGroups.MiscInfoGroup.GroupType.CommentToText)
                {
                    var CommentToTextNo = (uint)(((Misc_Info_1.comment_to)m.Items[0].Item).Item);
                    ListViewItem comment = new ListViewItem("[" + CommentToTextNo + "]");
                    comment.Tag = CommentToTextNo;
                    lvCommentsTo.Add(comment);
                }
                else if (m.GetGroupType == SharpKom.Types.MiscInfoGroups.MiscInfoGroup.GroupType.FootnotedInText)
                {
                    var FootnotedInTextNo = (uint)(((Misc_Info_1.footnoted_in)m.Items[0].Item).Item);
                    ListViewItem footnote = new ListViewItem("[" + FootnotedInTextNo + "]");
                    footnote.Tag = FootnotedInTextNo;
                    lvFootnotes.Add(footnote);
                }
                else if (m.GetGroupType == SharpKom.Types.MiscInfoGroups.MiscInfoGroup.GroupType.FootnoteToText)
                {
                    var FootnoteToTextNo = (uint)(((Misc_Info_1.footnote_to)m.Items[0].Item).Item);
                    ListViewItem footnote = new ListViewItem("[" + FootnoteToTextNo.ToString() + "]");
                    footnote.Tag = FootnoteToTextNo;
                    lvFootnotesTo.Add(footnote);
                }

            }
            lstRcpt.Items.AddRange(lvRcpts.ToArray());

            lstRcpt.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

            lstComments.Items.AddRange(lvComments.ToArray());
            lstCommentTo.Items.AddRange(lvCommentsTo.ToArray());
            lstFootnotes.Items.AddRange(lvFootnotes.ToArray());
            lstFootnoteTo.Items.AddRange(lvFootnotesTo.ToArray());

            lstAuxItems.Items.Clear();
            List<ListViewItem> auxItems = new List<ListViewItem>();
            foreach (var auxItem in textStat.aux_items)
            {
                var auxListItem = new ListViewItem(auxItem.TagAsEnum.ToString());
                // Keeping the whole aux item lets Delete read aux_no and the right-click menu read
                // data.
                auxListItem.Tag = auxItem;
                auxListItem.SubItems.Add(auxItem.data);
                auxListItem.SubItems.Add(GetConfNameOrSendRequest(auxItem.creator));
                auxListItem.SubItems.Add(Conversions.ToDateTime(auxItem.created_at, server.ServerProtocolVersion).ToString());
                auxListItem.SubItems.Add(GetAuxItemFlags(auxItem.flags));
                auxListItem.SubItems.Add(((uint)auxItem.inherit_limit).ToString());
                auxItems.Add(auxListItem);
            }
            lstAuxItems.Items.AddRange(auxItems.ToArray());
            lstAuxItems.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Creation time:");
            sb.AppendLine(string.Format("  {0}", Conversions.ToDateTime(textStat.creation_time, server.ServerProtocolVersion)));
            sb.AppendLine();
            sb.AppendLine("Author:");
            // The author name may be a placeholder until its lookup answers and triggers another
            // reload.
            sb.AppendLine(string.Format("  {0}", GetConfNameOrSendRequest(textStat.author)));
            sb.AppendLine();
            sb.AppendLine("no of lines:");
            sb.AppendLine(string.Format("  {0}", textStat.no_of_lines));
            sb.AppendLine();
            sb.AppendLine("no of chars:");
            sb.AppendLine(string.Format("  {0}", textStat.no_of_chars));
            sb.AppendLine();
            sb.AppendLine("no of marks:");
            sb.AppendLine(string.Format("  {0}", textStat.no_of_marks));
            txtMiscInfo.Text = sb.ToString();
            // The context-menu caption follows the text now shown, including its author.
            SetMenuItemText(GetConfNameOrSendRequest(textStat.author));

        }

        string GetAuxItemFlags(Aux_Item_Flags_10 auxItemFlags)
        {
            var Flags = new List<string>();
            if (auxItemFlags.deleted) Flags.Add("deleted");
            if (auxItemFlags.inherit) Flags.Add("inherit");
            if (auxItemFlags.secret) Flags.Add("secret");
            if (auxItemFlags.hide_creator) Flags.Add("hide-creator");
            if (auxItemFlags.dont_garb) Flags.Add("dont-garb");
            if (Flags.Count == 0)
            {
                return "<none>";
            }
            return string.Join(",", Flags.ToArray());
        }

        /// <summary>
        /// Returns a cached name when one exists. Otherwise, if the server cache lacks the
        /// conference and its number is not 0, it requests the conference stat. In every uncached
        /// case it returns what server.MemberConferences holds now, which may not be the final name
        /// until the response arrives.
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
            if (!server.MemberConferences[confNo].IsInCache)
            {
                if (confNo > 0)
                {
                    var getConfReq = new get_uconf_stat_8();
                    getConfReq.conference = (int)confNo;
                    getConfReq.Complete += getConfNameForRcptList_Complete;
                    server.Send(getConfReq);
                }
            }
            return server.MemberConferences[confNo].Name;
        }

        /// <summary>
        /// May run off the UI thread, hence the lock. The name is stored before the reload, so the
        /// next LoadTextStat finds it in confNameLookup and sends no further request for that
        /// conference. Example: a text naming three unknown conferences causes three lookups and
        /// three reloads.
        /// </summary>
        void getConfNameForRcptList_Complete(Request request)
        {
            request.Complete -= getConfNameForRcptList_Complete;
            var req = request as get_uconf_stat_8;

            lock (confNameLookup)
            {
                confNameLookup[(uint)req.conference] = server.MemberConferences[(uint)req.conference].Name;
            }

            // Reloads from the cached text stat of whatever text is current when the answer
            // arrives.
            LoadTextStat(server.CachePeek.TextStatus(currentTextNo));
        }

        /// <summary>
        /// Stops, after prompting completion in the picker, if no valid conference is chosen. No
        /// completion handler is attached, so the list changes only when the text is reloaded.
        /// </summary>
        private void AddOneRecipient(Misc_Info_1.ENUMERATION_OF_Misc_Info_1 rcptType)
        {
            if (!CheckConfPickerComplete(confPicker)) return;

            uint confNo = confPicker.Conference;
            add_recipient_1 req = new SharpKom.Requests.add_recipient_1();
            req.conf_no = (int)confNo;
            req.text_no = (int)currentTextNo;
            req.recpt_type = new Info_Type_1(rcptType);

            server.Send(req);
        }

        /// <summary>
        /// Removes the conference from the current text's recipients, with no completion handler.
        /// </summary>
        private void SubOneRecipient(uint confNo)
        {
            sub_recipient_1 req = new sub_recipient_1();
            req.conf_no = (int)confNo;
            req.text_no = (int)currentTextNo;

            server.Send(req);
        }
        

        private void addTextRecipient_Click(object sender, EventArgs e)
        {
            AddOneRecipient(Misc_Info_1.ENUMERATION_OF_Misc_Info_1.recpt);
        }

        private void addTextCC_Click(object sender, EventArgs e)
        {
            AddOneRecipient(Misc_Info_1.ENUMERATION_OF_Misc_Info_1.cc_recpt);
        }

        private void addTextBCC_Click(object sender, EventArgs e)
        {
            AddOneRecipient(Misc_Info_1.ENUMERATION_OF_Misc_Info_1.bcc_recpt);
        }

        private void lstRcpt_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (lstRcpt.SelectedItems.Count > 0)
                {
                    // The row Tag is the recipient's conference number, set in LoadTextStat; only
                    // the first selected row is removed.
                    var item = (uint)lstRcpt.SelectedItems[0].Tag;
                    SubOneRecipient(item);
                }

            }
        }

        private void btnNavigateToText_Click(object sender, EventArgs e)
        {
            if (serverView != null)
            {
                serverView.SetNewText(currentTextNo);
            }
            
        }

        private void btnPreviewAddText_Click(object sender, EventArgs e)
        {
            if (serverView != null)
            {
                // Shows whatever text number is typed in numTextNo, so the user can check it
                // before linking.
                serverView.SetNewText((uint)numTextNo.Value);
            }
        }

        /// <summary>
        /// Makes the current text a comment to the numTextNo text. btnAddComment does the reverse.
        /// Example: current 100 and field 200: this makes 100 a comment to 200, while Add comment
        /// makes 200 a comment to 100.
        /// </summary>
        private void btnAddCommentTo_Click(object sender, EventArgs e)
        {
            var addCommentReq = new add_comment_1();
            addCommentReq.comment_to = (int)numTextNo.Value;
            addCommentReq.text_no = (int)currentTextNo;
            addCommentReq.Complete += allChangeReferencesRequest_Complete;
            // Both handlers are attached, and each removes itself once the request completes.
            addCommentReq.Complete += req_Complete_ShowError;
            server.Send(addCommentReq);
        }

        /// <summary>
        /// Same as btnAddCommentTo_Click but as a footnote: the current text becomes a footnote to
        /// the numTextNo text.
        /// </summary>
        private void btnAddFootnoteTo_Click(object sender, EventArgs e)
        {
            var addFootnoteReq = new add_footnote_1();
            addFootnoteReq.footnote_to = (int)numTextNo.Value;
            addFootnoteReq.text_no = (int)currentTextNo;
            addFootnoteReq.Complete += allChangeReferencesRequest_Complete;
            addFootnoteReq.Complete += req_Complete_ShowError;
            server.Send(addFootnoteReq);
        }

        /// <summary>
        /// The numTextNo text becomes a comment to the current text.
        /// </summary>
        private void btnAddComment_Click(object sender, EventArgs e)
        {
            var addCommentReq = new add_comment_1();
            addCommentReq.comment_to = (int)currentTextNo;
            addCommentReq.text_no = (int)numTextNo.Value;
            addCommentReq.Complete += allChangeReferencesRequest_Complete;
            addCommentReq.Complete += req_Complete_ShowError;
            server.Send(addCommentReq);
        }

        /// <summary>
        /// The numTextNo text becomes a footnote to the current text.
        /// </summary>
        private void btnAddFootnote_Click(object sender, EventArgs e)
        {
            var addFootnoteReq = new add_footnote_1();
            addFootnoteReq.footnote_to = (int)currentTextNo;
            addFootnoteReq.text_no = (int)numTextNo.Value;
            addFootnoteReq.Complete += allChangeReferencesRequest_Complete;
            addFootnoteReq.Complete += req_Complete_ShowError;
            server.Send(addFootnoteReq);
        }

        /// <summary>
        /// A link change alters both texts' stats, so both ends are flushed. Example: add_comment
        /// with text_no 200 and comment_to 100 flushes 200 and 100. Aux-item and mark requests fall
        /// to the last branch and flush only the current text.
        /// </summary>
        void allChangeReferencesRequest_Complete(Request request)
        {
            request.Complete -= allChangeReferencesRequest_Complete;
            if (request is add_comment_1)
            {
                serverView.FlushTextStatCache((request as add_comment_1).text_no);
                serverView.FlushTextStatCache((request as add_comment_1).comment_to);
            }
            else if (request is add_footnote_1)
            {
                serverView.FlushTextStatCache((request as add_footnote_1).text_no);
                serverView.FlushTextStatCache((request as add_footnote_1).footnote_to);
            }
            else if (request is sub_comment_1)
            {
                serverView.FlushTextStatCache((request as sub_comment_1).text_no);
                serverView.FlushTextStatCache((request as sub_comment_1).comment_to);
            }
            else if (request is sub_footnote_1)
            {
                serverView.FlushTextStatCache((request as sub_footnote_1).text_no);
                serverView.FlushTextStatCache((request as sub_footnote_1).footnote_to);
            }
            else
            {
                serverView.FlushTextStatCache(currentTextNo);
            }
        }

        /// <summary>
        /// Removes the link in which the current text comments the selected text; the row Tag is
        /// that text's number.
        /// </summary>
        private void lstCommentTo_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (lstCommentTo.SelectedItems.Count > 0)
                {
                    var sub_commentReq = new sub_comment_1();
                    sub_commentReq.text_no = (int)currentTextNo;
                    sub_commentReq.comment_to = (int)(uint)lstCommentTo.SelectedItems[0].Tag;
                    sub_commentReq.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
                    server.Send(sub_commentReq);
                }

            }
        }

        /// <summary>
        /// Removes the link in which the current text is a footnote to the selected text.
        /// </summary>
        private void lstFootnoteTo_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (lstFootnoteTo.SelectedItems.Count > 0)
                {
                    var sub_footnoteReq = new sub_footnote_1();
                    sub_footnoteReq.text_no = (int)currentTextNo;
                    sub_footnoteReq.footnote_to = (int)(uint)lstFootnoteTo.SelectedItems[0].Tag;
                    sub_footnoteReq.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
                    server.Send(sub_footnoteReq);
                }

            }
        }

        /// <summary>
        /// Reverse direction: the selected text is the comment and the current text is the one it
        /// comments.
        /// </summary>
        private void lstComments_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (lstComments.SelectedItems.Count > 0)
                {
                    var sub_commentReq = new sub_comment_1();
                    sub_commentReq.text_no = (int)(uint)lstComments.SelectedItems[0].Tag;
                    sub_commentReq.comment_to = (int)currentTextNo;
                    sub_commentReq.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
                    server.Send(sub_commentReq);
                }

            }
        }

        /// <summary>
        /// The selected text is the footnote and the current text is the one it is attached to.
        /// </summary>
        private void lstFootnotes_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (lstFootnotes.SelectedItems.Count > 0)
                {
                    var sub_footnoteReq = new sub_footnote_1();
                    sub_footnoteReq.text_no = (int)(uint)lstFootnotes.SelectedItems[0].Tag;
                    sub_footnoteReq.footnote_to = (int)currentTextNo;
                    sub_footnoteReq.Complete += new Request.OnComplete(allChangeReferencesRequest_Complete);
                    server.Send(sub_footnoteReq);
                }

            }
        }

        /// <summary>
        /// Shared by all four link lists; the activated row's Tag is the text number to open.
        /// </summary>
        void OnTextItemActivate(object sender, EventArgs e)
        {
            serverView.SetNewText((uint)(sender as ListView).SelectedItems[0].Tag);
        }

        /// <summary>
        /// Builds one aux item and sends it as the only addition in modify_text_info. A name picked
        /// in the combo gives the tag through Enum.Parse. With no selection, the typed text is
        /// parsed as a uint, so typing "123" gives tag 123.
        /// </summary>
        private void cmdAddAuxItem_Click(object sender, EventArgs e)
        {
            Aux_Item_Input_10 auxItem = new Aux_Item_Input_10();
            if (cboAuxTags.SelectedItem != null)
            {
                auxItem.TagAsEnum = (Aux_Item_Tags)Enum.Parse(
                    typeof(Aux_Item_Tags),
                    cboAuxTags.SelectedItem.ToString());
            }
            else
            {
                // Bad input stops with a message: non-numeric text raises FormatException, and a
                // value outside uint raises OverflowException.
                try
                {
                    auxItem.tag = uint.Parse(cboAuxTags.Text);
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
            // Disallowed tags are only warned about; the default button is No, so pressing Enter
            // cancels.
            if (!AuxItemTypeMap.IsAuxTypeAllowed(auxItem.tag, AuxItemTypeMap.AuxItemApplyTo.text))
            {
                if (DialogResult.Yes != MessageBox.Show("The Aux-Item-Tag should not be used with texts, do you want to try anyway?",
                    "Aux-Item not allowed", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                {
                    return;
                }
            }
            auxItem.data = txtAuxData.Text;
            auxItem.flags = new Aux_Item_Flags_10();
            // Flags are read by item text, so the five keys below must exist in lstAuxFlags or the
            // lookup throws KeyNotFoundException.
            var checkFlagValues = new Dictionary<string, bool>();
            foreach (ListViewItem itm in lstAuxFlags.Items)
            {
                checkFlagValues[itm.Text] = itm.Checked;
            }
            auxItem.flags.deleted = checkFlagValues["deleted"]; ;
            auxItem.flags.inherit = checkFlagValues["inherit"]; ;
            auxItem.flags.secret = checkFlagValues["secret"]; ;
            auxItem.flags.hide_creator = checkFlagValues["hide-creator"]; ;
            auxItem.flags.dont_garb = checkFlagValues["dont-garb"]; 
            auxItem.flags.reserved2 = false;
            auxItem.flags.reserved3 = false;
            auxItem.flags.reserved4 = false;
            auxItem.inherit_limit = (uint)numAuxInheritLevel.Value;
            var modifyReq = new modify_text_info_10();
            modifyReq.text = currentTextNo;
            // Empty arrays rather than null, so the request carries an explicit empty delete list.
            modifyReq.delete = new INT32[0];
            var addItems = new List<Aux_Item_Input_10>();
            addItems.Add(auxItem);
            modifyReq.add = addItems.ToArray();
            modifyReq.Complete += allChangeReferencesRequest_Complete;
            modifyReq.Complete += req_Complete_ShowError;
            server.Send(modifyReq);
        }

        /// <summary>
        /// Public and static so it can be attached to any request. It detaches itself and shows the
        /// decoded server error, with the client name as the title.
        /// </summary>
        public static void req_Complete_ShowError(Request request)
        {
            request.Complete -= req_Complete_ShowError;
            if (request.error.isError)
            {
                MessageBox.Show(Errors.ErrorMessage(request.error), Server.Server.client_name);
            }
        }

        private void lstAuxItems_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (lstAuxItems.SelectedItems.Count > 0)
                {
                    var modifyReq = new modify_text_info_10();
                    modifyReq.text = currentTextNo;
                    // The row Tag is the Aux_Item_10 set in LoadTextStat; its aux_no identifies
                    // the item to delete, and only the first selected row is used.
                    modifyReq.delete = new INT32[] { (lstAuxItems.SelectedItems[0].Tag as Aux_Item_10).aux_no };
                    modifyReq.add = new Aux_Item_Input_10[0];
                    modifyReq.Complete += allChangeReferencesRequest_Complete;
                    modifyReq.Complete += req_Complete_ShowError;
                    server.Send(modifyReq);
                }

            }
        }

        /// <summary>
        /// Keeps the combo in step with the number: it selects the named entry with the same key,
        /// or "-Other-" at index 0 when none matches. Selecting an entry makes the combo handler
        /// set the same value again; since the value does not change, this handler does not fire a
        /// second time.
        /// </summary>
        private void markTypeUpDown_ValueChanged(object sender, EventArgs e)
        {
            bool found = false;
            foreach (var item in cboNamedTextMarks.Items)
            {
                if (item is KeyValuePair<int, string>)
                {
                    if (((KeyValuePair<int, string>)item).Key == markTypeUpDown.Value)
                    {
                        cboNamedTextMarks.SelectedItem = item;
                        found = true;
                        break;
                    }
                }
            }
            if (!found && cboNamedTextMarks.Items.Count > 0)
            {
                cboNamedTextMarks.SelectedIndex = 0;
            }
            // While the text is marked, each change of type re-sends the mark with the new type.
            if (chkTextMarked.Checked)
            {
                SendMarkText();
            }
        }

        /// <summary>
        /// Click runs only for user clicks, after the CheckBox has toggled Checked, so Checked is
        /// the new state. Programmatic changes in reqGetMarks_Complete and SetTextMark do not raise
        /// Click.
        /// </summary>
        private void chkTextMarked_Click(object sender, EventArgs e)
        {
            if (chkTextMarked.Checked)
            {
                SendMarkText();
            }
            else
            {
                SendUnMarkText();
            }
        }

        private void SendUnMarkText()
        {
            var unmarkReq = new unmark_text_6();
            unmarkReq.text_no = currentTextNo;
            unmarkReq.Complete += allChangeReferencesRequest_Complete;
            unmarkReq.Complete += req_Complete_ShowError;
            server.Send(unmarkReq);
        }

        private void SendMarkText()
        {
            var markTextReq = new mark_text_4();
            // The decimal goes through uint to byte; the control's maximum of 255 keeps the value
            // within byte range.
            markTextReq.mark_type = (byte)(uint)markTypeUpDown.Value;
            markTextReq.text = currentTextNo;
            markTextReq.Complete += allChangeReferencesRequest_Complete;
            markTextReq.Complete += req_Complete_ShowError;
            server.Send(markTextReq);
        }

        /// <summary>
        /// Two failures lead to the same response: text in the picker that is not resolved to a
        /// conference, and a resolved conference of 0. Both focus the picker, start completion, and
        /// return false so the caller does nothing.
        /// </summary>
        private bool CheckConfPickerComplete(ConferencePicker confPicker)
        {
            if (!confPicker.IsAllValidated)
            {
                confPicker.Focus();
                confPicker.DoCompletion(NameLookup.LookupTypes.match_conf);
                return false;
            }
            else if (confPicker.Conference == 0)
            {
                confPicker.Focus();
                confPicker.DoCompletion(NameLookup.LookupTypes.match_conf);
                return false;
            }
            return true;
        }

        /// <summary>
        /// TextThreadsManagement starts at the current text and applies the chosen mode for the one
        /// picked conference; the four thread buttons differ only in that mode.
        /// </summary>
        private void btnThreadAddTo_Click(object sender, EventArgs e)
        {
            if (!CheckConfPickerComplete(threadConfPicker)) return;
            var threadManager = new TextThreadsManagement(
                server,
                serverView,
                currentTextNo,
                new uint[] { threadConfPicker.Conference }
                );
            threadManager.ProcessRecursive(TextThreadsManagement.ProcessMode.AddRecursiveTo);
        }

        private void btnThreadAddCC_Click(object sender, EventArgs e)
        {
            if (!CheckConfPickerComplete(threadConfPicker)) return;
            var threadManager = new TextThreadsManagement(
                server,
                serverView,
                currentTextNo,
                new uint[] { threadConfPicker.Conference }
                );
            threadManager.ProcessRecursive(TextThreadsManagement.ProcessMode.AddRecursiveCC);
        }
        private void btnThreadAddBCC_Click(object sender, EventArgs e)
        {
            if (!CheckConfPickerComplete(threadConfPicker)) return;
            var threadManager = new TextThreadsManagement(
                server,
                serverView,
                currentTextNo,
                new uint[] { threadConfPicker.Conference }
                );
            threadManager.ProcessRecursive(TextThreadsManagement.ProcessMode.AddRecursiveBCC);
        }

        private void btnThreadRemoveConf_Click(object sender, EventArgs e)
        {
            if (!CheckConfPickerComplete(threadConfPicker)) return;
            var threadManager = new TextThreadsManagement(
                server,
                serverView,
                currentTextNo,
                new uint[] { threadConfPicker.Conference }
                );
            threadManager.ProcessRecursive(TextThreadsManagement.ProcessMode.RemoveConfRecursive);
        }

        /// <summary>
        /// Both copy items share this handler; each carries its own text in Tag, set just before
        /// the menu opens.
        /// </summary>
        private void copyAuxItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Clipboard.Clear();
            Clipboard.SetText((sender as ToolStripMenuItem).Tag.ToString());
        }

        /// <summary>
        /// Opens the menu only when the right-click lands inside an item's bounds. The full copy
        /// joins all columns with ", ", for example "tag, data, creator, time, flags, limit".
        /// </summary>
        private void lstAuxItems_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                foreach (ListViewItem itm in (sender as ListView).Items)
                {
                    if (itm.Bounds.Contains(e.Location))
                    {
                        Aux_Item_10 auxItem = itm.Tag as Aux_Item_10;
                        copyAuxItemdataToolStripMenuItem.Tag = auxItem.data;
                        copyCompleteAuxItemToolStripMenuItem.Tag = itm.Text;
                        for (int i = 1; i < itm.SubItems.Count; i++)
                        {
                            var subItem = itm.SubItems[i];
                            copyCompleteAuxItemToolStripMenuItem.Tag += ", " + subItem.Text;
                        }
                        auxItemsContextMenu.Show(lstAuxItems, e.Location);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// CheckedChanged also fires on programmatic changes, so the colours follow every way the
        /// checkbox changes.
        /// </summary>
        private void chkTextMarked_CheckedChanged(object sender, EventArgs e)
        {
            SetMarkTypeNumericBackColor();
        }

        /// <summary>
        /// The mark-type controls are greyed while the text is unmarked; they stay editable, and a
        /// value only takes effect once the text is marked.
        /// </summary>
        private void SetMarkTypeNumericBackColor()
        {
            if (chkTextMarked.Checked)
            {
                cboNamedTextMarks.BackColor = SystemColors.Window;
                markTypeUpDown.BackColor = SystemColors.Window;
            }
            else
            {
                cboNamedTextMarks.BackColor = SystemColors.ButtonFace;
                markTypeUpDown.BackColor = SystemColors.ButtonFace;
            }
        }

        /// <summary>
        /// Pending request to mark the text; applied and cleared at the end of the next
        /// reqGetMarks_Complete.
        /// </summary>
        bool requestSetTextMark;

        /// <summary>
        /// Only sets the flag; nothing happens until the next marks response, which follows a
        /// ShowText call.
        /// </summary>
        public void RequestSetTextMark()
        {
            requestSetTextMark = true;
        }

        /// <summary>
        /// Switches to the Misc tab. If the text is not marked, it checks the box and sends the
        /// mark itself, because setting Checked in code does not raise Click. It then focuses the
        /// combo so the user can choose the type, and clears the pending flag.
        /// </summary>
        void SetTextMark()
        {
            tabControl1.SelectedTab = tabPageMisc;
            if (!chkTextMarked.Checked)
            {
                chkTextMarked.Checked = true;
                SendMarkText();
            }
            cboNamedTextMarks.Focus();
            requestSetTextMark = false;
        }
    }
}
