namespace SharpKom.GUI {
    partial class SearchTextsControl {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panelFromUserConfPicker = new System.Windows.Forms.Panel();
            this.radioSpecificUser = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.numericLastNumberOfTexts = new System.Windows.Forms.NumericUpDown();
            this.radioAllTexts = new System.Windows.Forms.RadioButton();
            this.radioMyTexts = new System.Windows.Forms.RadioButton();
            this.panelSpecificConfPicker = new System.Windows.Forms.Panel();
            this.radioSpecificConference = new System.Windows.Forms.RadioButton();
            this.radioAllCachedTexts = new System.Windows.Forms.RadioButton();
            this.lstSearchResponse = new System.Windows.Forms.ListView();
            this.colAuthor = new System.Windows.Forms.ColumnHeader();
            this.colSentDate = new System.Windows.Forms.ColumnHeader();
            this.colSubject = new System.Windows.Forms.ColumnHeader();
            this.colRcpts = new System.Windows.Forms.ColumnHeader();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtFindText = new System.Windows.Forms.TextBox();
            this.chkText = new System.Windows.Forms.CheckBox();
            this.chkSubject = new System.Windows.Forms.CheckBox();
            this.chkAuthor = new System.Windows.Forms.CheckBox();
            this.panelAuthor = new System.Windows.Forms.Panel();
            this.btnFind = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.txtAuxData = new System.Windows.Forms.TextBox();
            this.cboAuxTags = new System.Windows.Forms.ComboBox();
            this.radioAuxHasItemButNotText = new System.Windows.Forms.RadioButton();
            this.radioAuxHasItemWithText = new System.Windows.Forms.RadioButton();
            this.radioAuxHasNoSuchItem = new System.Windows.Forms.RadioButton();
            this.radioAuxDontCare = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericLastNumberOfTexts)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.panelFromUserConfPicker);
            this.groupBox1.Controls.Add(this.radioSpecificUser);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.numericLastNumberOfTexts);
            this.groupBox1.Controls.Add(this.radioAllTexts);
            this.groupBox1.Controls.Add(this.radioMyTexts);
            this.groupBox1.Controls.Add(this.panelSpecificConfPicker);
            this.groupBox1.Controls.Add(this.radioSpecificConference);
            this.groupBox1.Controls.Add(this.radioAllCachedTexts);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(520, 134);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Where to find";
            // 
            // panelFromUserConfPicker
            // 
            this.panelFromUserConfPicker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelFromUserConfPicker.Location = new System.Drawing.Point(135, 68);
            this.panelFromUserConfPicker.Name = "panelFromUserConfPicker";
            this.panelFromUserConfPicker.Size = new System.Drawing.Size(379, 20);
            this.panelFromUserConfPicker.TabIndex = 4;
            // 
            // radioSpecificUser
            // 
            this.radioSpecificUser.AutoSize = true;
            this.radioSpecificUser.Location = new System.Drawing.Point(6, 65);
            this.radioSpecificUser.Name = "radioSpecificUser";
            this.radioSpecificUser.Size = new System.Drawing.Size(71, 17);
            this.radioSpecificUser.TabIndex = 3;
            this.radioSpecificUser.TabStop = true;
            this.radioSpecificUser.Text = "From user";
            this.radioSpecificUser.UseVisualStyleBackColor = true;
            this.radioSpecificUser.CheckedChanged += new System.EventHandler(this.anyPickerControl_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(132, 102);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(102, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "&Last number of texts";
            // 
            // numericLastNumberOfTexts
            // 
            this.numericLastNumberOfTexts.Location = new System.Drawing.Point(267, 100);
            this.numericLastNumberOfTexts.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericLastNumberOfTexts.Name = "numericLastNumberOfTexts";
            this.numericLastNumberOfTexts.Size = new System.Drawing.Size(120, 20);
            this.numericLastNumberOfTexts.TabIndex = 8;
            // 
            // radioAllTexts
            // 
            this.radioAllTexts.AutoSize = true;
            this.radioAllTexts.Location = new System.Drawing.Point(6, 111);
            this.radioAllTexts.Name = "radioAllTexts";
            this.radioAllTexts.Size = new System.Drawing.Size(61, 17);
            this.radioAllTexts.TabIndex = 6;
            this.radioAllTexts.TabStop = true;
            this.radioAllTexts.Text = "All texts";
            this.radioAllTexts.UseVisualStyleBackColor = true;
            this.radioAllTexts.CheckedChanged += new System.EventHandler(this.anyPickerControl_CheckedChanged);
            // 
            // radioMyTexts
            // 
            this.radioMyTexts.AutoSize = true;
            this.radioMyTexts.Location = new System.Drawing.Point(6, 88);
            this.radioMyTexts.Name = "radioMyTexts";
            this.radioMyTexts.Size = new System.Drawing.Size(64, 17);
            this.radioMyTexts.TabIndex = 5;
            this.radioMyTexts.TabStop = true;
            this.radioMyTexts.Text = "My texts";
            this.radioMyTexts.UseVisualStyleBackColor = true;
            this.radioMyTexts.CheckedChanged += new System.EventHandler(this.anyPickerControl_CheckedChanged);
            // 
            // panelSpecificConfPicker
            // 
            this.panelSpecificConfPicker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelSpecificConfPicker.Location = new System.Drawing.Point(135, 42);
            this.panelSpecificConfPicker.Name = "panelSpecificConfPicker";
            this.panelSpecificConfPicker.Size = new System.Drawing.Size(379, 20);
            this.panelSpecificConfPicker.TabIndex = 2;
            // 
            // radioSpecificConference
            // 
            this.radioSpecificConference.AutoSize = true;
            this.radioSpecificConference.Location = new System.Drawing.Point(6, 42);
            this.radioSpecificConference.Name = "radioSpecificConference";
            this.radioSpecificConference.Size = new System.Drawing.Size(123, 17);
            this.radioSpecificConference.TabIndex = 1;
            this.radioSpecificConference.Text = "Specific conference:";
            this.radioSpecificConference.UseVisualStyleBackColor = true;
            this.radioSpecificConference.CheckedChanged += new System.EventHandler(this.anyPickerControl_CheckedChanged);
            // 
            // radioAllCachedTexts
            // 
            this.radioAllCachedTexts.AutoSize = true;
            this.radioAllCachedTexts.Checked = true;
            this.radioAllCachedTexts.Location = new System.Drawing.Point(6, 19);
            this.radioAllCachedTexts.Name = "radioAllCachedTexts";
            this.radioAllCachedTexts.Size = new System.Drawing.Size(360, 17);
            this.radioAllCachedTexts.TabIndex = 0;
            this.radioAllCachedTexts.TabStop = true;
            this.radioAllCachedTexts.Text = "All cached texts (all texts read this session, and some unread texts also)";
            this.radioAllCachedTexts.UseVisualStyleBackColor = true;
            this.radioAllCachedTexts.CheckedChanged += new System.EventHandler(this.anyPickerControl_CheckedChanged);
            // 
            // lstSearchResponse
            // 
            this.lstSearchResponse.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lstSearchResponse.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colAuthor,
            this.colSentDate,
            this.colSubject,
            this.colRcpts});
            this.lstSearchResponse.FullRowSelect = true;
            this.lstSearchResponse.Location = new System.Drawing.Point(0, 252);
            this.lstSearchResponse.Name = "lstSearchResponse";
            this.lstSearchResponse.Size = new System.Drawing.Size(708, 229);
            this.lstSearchResponse.TabIndex = 3;
            this.lstSearchResponse.UseCompatibleStateImageBehavior = false;
            this.lstSearchResponse.View = System.Windows.Forms.View.Details;
            this.lstSearchResponse.ItemActivate += new System.EventHandler(this.lstSearchResponse_ItemActivate);
            this.lstSearchResponse.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lstSearchResponse_MouseClick);
            this.lstSearchResponse.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstSearchResponse_ColumnClick);
            // 
            // colAuthor
            // 
            this.colAuthor.Text = "Author";
            this.colAuthor.Width = 159;
            // 
            // colSentDate
            // 
            this.colSentDate.Text = "Sent date";
            this.colSentDate.Width = 143;
            // 
            // colSubject
            // 
            this.colSubject.Text = "Subject";
            this.colSubject.Width = 398;
            // 
            // colRcpts
            // 
            this.colRcpts.Text = "Recipients";
            this.colRcpts.Width = 398;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.txtFindText);
            this.groupBox2.Controls.Add(this.chkText);
            this.groupBox2.Controls.Add(this.chkSubject);
            this.groupBox2.Controls.Add(this.chkAuthor);
            this.groupBox2.Controls.Add(this.panelAuthor);
            this.groupBox2.Location = new System.Drawing.Point(3, 143);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(520, 74);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "What to find";
            // 
            // txtFindText
            // 
            this.txtFindText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFindText.Location = new System.Drawing.Point(135, 45);
            this.txtFindText.Name = "txtFindText";
            this.txtFindText.Size = new System.Drawing.Size(379, 20);
            this.txtFindText.TabIndex = 4;
            this.txtFindText.TextChanged += new System.EventHandler(this.txtFindText_TextChanged);
            // 
            // chkText
            // 
            this.chkText.AutoSize = true;
            this.chkText.Location = new System.Drawing.Point(74, 45);
            this.chkText.Name = "chkText";
            this.chkText.Size = new System.Drawing.Size(55, 17);
            this.chkText.TabIndex = 3;
            this.chkText.Text = "In text";
            this.chkText.UseVisualStyleBackColor = true;
            // 
            // chkSubject
            // 
            this.chkSubject.AutoSize = true;
            this.chkSubject.Location = new System.Drawing.Point(6, 45);
            this.chkSubject.Name = "chkSubject";
            this.chkSubject.Size = new System.Drawing.Size(72, 17);
            this.chkSubject.TabIndex = 2;
            this.chkSubject.Text = "In subject";
            this.chkSubject.UseVisualStyleBackColor = true;
            // 
            // chkAuthor
            // 
            this.chkAuthor.AutoSize = true;
            this.chkAuthor.Location = new System.Drawing.Point(6, 19);
            this.chkAuthor.Name = "chkAuthor";
            this.chkAuthor.Size = new System.Drawing.Size(57, 17);
            this.chkAuthor.TabIndex = 0;
            this.chkAuthor.Text = "Author";
            this.chkAuthor.UseVisualStyleBackColor = true;
            this.chkAuthor.CheckedChanged += new System.EventHandler(this.anyPickerControl_CheckedChanged);
            // 
            // panelAuthor
            // 
            this.panelAuthor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAuthor.Location = new System.Drawing.Point(135, 19);
            this.panelAuthor.Name = "panelAuthor";
            this.panelAuthor.Size = new System.Drawing.Size(379, 20);
            this.panelAuthor.TabIndex = 1;
            // 
            // btnFind
            // 
            this.btnFind.Location = new System.Drawing.Point(3, 223);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(75, 23);
            this.btnFind.TabIndex = 2;
            this.btnFind.Text = "&Find";
            this.btnFind.UseVisualStyleBackColor = true;
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.txtAuxData);
            this.groupBox3.Controls.Add(this.cboAuxTags);
            this.groupBox3.Controls.Add(this.radioAuxHasItemButNotText);
            this.groupBox3.Controls.Add(this.radioAuxHasItemWithText);
            this.groupBox3.Controls.Add(this.radioAuxHasNoSuchItem);
            this.groupBox3.Controls.Add(this.radioAuxDontCare);
            this.groupBox3.Location = new System.Drawing.Point(529, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(179, 214);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Aux-Item";
            // 
            // txtAuxData
            // 
            this.txtAuxData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAuxData.Location = new System.Drawing.Point(6, 137);
            this.txtAuxData.Name = "txtAuxData";
            this.txtAuxData.Size = new System.Drawing.Size(167, 20);
            this.txtAuxData.TabIndex = 5;
            // 
            // cboAuxTags
            // 
            this.cboAuxTags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cboAuxTags.FormattingEnabled = true;
            this.cboAuxTags.Location = new System.Drawing.Point(6, 110);
            this.cboAuxTags.Name = "cboAuxTags";
            this.cboAuxTags.Size = new System.Drawing.Size(167, 21);
            this.cboAuxTags.TabIndex = 4;
            // 
            // radioAuxHasItemButNotText
            // 
            this.radioAuxHasItemButNotText.AutoSize = true;
            this.radioAuxHasItemButNotText.Location = new System.Drawing.Point(6, 87);
            this.radioAuxHasItemButNotText.Name = "radioAuxHasItemButNotText";
            this.radioAuxHasItemButNotText.Size = new System.Drawing.Size(143, 17);
            this.radioAuxHasItemButNotText.TabIndex = 3;
            this.radioAuxHasItemButNotText.Text = "Has the item, but not text";
            this.radioAuxHasItemButNotText.UseVisualStyleBackColor = true;
            // 
            // radioAuxHasItemWithText
            // 
            this.radioAuxHasItemWithText.AutoSize = true;
            this.radioAuxHasItemWithText.Location = new System.Drawing.Point(6, 64);
            this.radioAuxHasItemWithText.Name = "radioAuxHasItemWithText";
            this.radioAuxHasItemWithText.Size = new System.Drawing.Size(144, 17);
            this.radioAuxHasItemWithText.TabIndex = 2;
            this.radioAuxHasItemWithText.Text = "Has the item with the text";
            this.radioAuxHasItemWithText.UseVisualStyleBackColor = true;
            // 
            // radioAuxHasNoSuchItem
            // 
            this.radioAuxHasNoSuchItem.AutoSize = true;
            this.radioAuxHasNoSuchItem.Location = new System.Drawing.Point(6, 41);
            this.radioAuxHasNoSuchItem.Name = "radioAuxHasNoSuchItem";
            this.radioAuxHasNoSuchItem.Size = new System.Drawing.Size(107, 17);
            this.radioAuxHasNoSuchItem.TabIndex = 1;
            this.radioAuxHasNoSuchItem.Text = "Has no such item";
            this.radioAuxHasNoSuchItem.UseVisualStyleBackColor = true;
            // 
            // radioAuxDontCare
            // 
            this.radioAuxDontCare.AutoSize = true;
            this.radioAuxDontCare.Checked = true;
            this.radioAuxDontCare.Location = new System.Drawing.Point(6, 18);
            this.radioAuxDontCare.Name = "radioAuxDontCare";
            this.radioAuxDontCare.Size = new System.Drawing.Size(74, 17);
            this.radioAuxDontCare.TabIndex = 0;
            this.radioAuxDontCare.TabStop = true;
            this.radioAuxDontCare.Text = "Don't care";
            this.radioAuxDontCare.UseVisualStyleBackColor = true;
            // 
            // SearchTextsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btnFind);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lstSearchResponse);
            this.Name = "SearchTextsControl";
            this.Size = new System.Drawing.Size(708, 481);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericLastNumberOfTexts)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panelSpecificConfPicker;
        private System.Windows.Forms.RadioButton radioSpecificConference;
        private System.Windows.Forms.RadioButton radioAllCachedTexts;
        private System.Windows.Forms.ListView lstSearchResponse;
        private System.Windows.Forms.ColumnHeader colAuthor;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Panel panelAuthor;
        private System.Windows.Forms.Button btnFind;
        private System.Windows.Forms.ColumnHeader colSentDate;
        private System.Windows.Forms.ColumnHeader colSubject;
        private System.Windows.Forms.TextBox txtFindText;
        private System.Windows.Forms.CheckBox chkText;
        private System.Windows.Forms.CheckBox chkSubject;
        private System.Windows.Forms.CheckBox chkAuthor;
        private System.Windows.Forms.RadioButton radioAllTexts;
        private System.Windows.Forms.RadioButton radioMyTexts;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numericLastNumberOfTexts;
        private System.Windows.Forms.ColumnHeader colRcpts;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton radioAuxHasItemButNotText;
        private System.Windows.Forms.RadioButton radioAuxHasItemWithText;
        private System.Windows.Forms.RadioButton radioAuxHasNoSuchItem;
        private System.Windows.Forms.RadioButton radioAuxDontCare;
        private System.Windows.Forms.TextBox txtAuxData;
        private System.Windows.Forms.ComboBox cboAuxTags;
        private System.Windows.Forms.RadioButton radioSpecificUser;
        private System.Windows.Forms.Panel panelFromUserConfPicker;
    }
}
