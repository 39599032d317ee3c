/*
 * Settings page for two conference lists kept in the user area's SharpKom block: filtered senders
 * and filtered recipients. Each user area update refills both lists with cached names, then sends
 * one get_uconf_stat_8 request per listed conference. When a RequestAggregator reports all of them
 * done, both lists are refilled from their current contents. The add and remove buttons edit the
 * lists through conference pickers, and ApplyChanges writes both lists back.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using SharpKom.Cache;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Server.UserArea;
using SharpKom.Types;

#endregion

namespace SharpKom.GUI {
    public class PageServerConferencefilters : PageServerCommonSubpage {
        #region Fields

        private readonly ConferencePicker recipientFilterPicker;
        private readonly ConferencePicker senderFilterPicker;
        private System.ComponentModel.IContainer components;
        private SplitContainer splitContainerFilters;
        private ListBox lstFilterSenders;
        private Button btnRemoveSenderFilter;
        private Panel panel3;
        private Panel panelSenderFilterPicker;
        private Button btnAddSenderFilter;
        private Label label5;
        private ListBox lstFilterRecipients;
        private Button btnRemoveRecipientFilter;
        private Panel panel7;
        private Panel panelRecipientFilterPicker;
        private Button btnAddRecipientFilter;
        private Label label6;
        #endregion

        #region Constructors

        public PageServerConferencefilters(Server.Server server) : base(server) {
            // The pickers are created after the base constructor has run InitializeComponent, so
            // their host panels exist; the first UpdateFromUserArea has already run and touches
            // only the list boxes.
            recipientFilterPicker = CreateConfpicker("RecipientFilterPicker", true, panelRecipientFilterPicker);
            senderFilterPicker = CreateConfpicker("SenderFilterPicker", false, panelSenderFilterPicker);
        }

        #endregion

        #region Methods
        protected override void UpdateFromUserArea(UserArea userArea) {
            // The counter stays raised while the page refreshes from the user area.
            Interlocked.Increment(ref selfInflictedCount);
            FillFilterLists(userArea);
            RequestFilterNames(userArea);
            Interlocked.Decrement(ref selfInflictedCount);
        }

        private void FillFilterLists(UserArea userArea) {
            FillOneFilterList(lstFilterSenders, userArea.SharpKomBlock.kom_ignore_message_senders__OrDefault());
            FillOneFilterList(lstFilterRecipients, userArea.SharpKomBlock.kom_ignore_message_recipients__OrDefault());
        }

        private void RequestFilterNames(UserArea userArea) {
            var confs = new List<int>();
            confs.AddRange(userArea.SharpKomBlock.kom_ignore_message_senders__OrDefault());
            confs.AddRange(userArea.SharpKomBlock.kom_ignore_message_recipients__OrDefault());
            // When both lists are empty, no request is sent and OnAllNamesComplete does not run.
            if(confs.Count > 0) {
                var requests = new List<get_uconf_stat_8>();
                foreach(var conf in confs) {
                    var request = new get_uconf_stat_8();
                    // Each conference number passes through uint into the request's INT16
                    // conference field.
                    request.conference = (INT16)(uint)conf;
                    requests.Add(request);
                }
                // The aggregator gets the whole batch before the first request is sent.
                new RequestAggregator(requests.ConvertAll<Request>(r => r).ToArray(), OnAllNamesComplete);
                foreach(var request in requests) {
                    server.Send(request);
                }
            }
        }

        private void OnAllNamesComplete(Request[] requests) {
            // Completion can arrive off the UI thread, so the same call is posted to the UI thread
            // with Invoke, which waits for it.
            if(InvokeRequired) {
                Invoke(new RequestAggregator.OnComplete(OnAllNamesComplete), new object[] { requests });
                return;
            }
            // the names have come: show them for the entries listed now, edits not yet saved included
            FillOneFilterList(lstFilterSenders, SaveOneFilterList(lstFilterSenders));
            FillOneFilterList(lstFilterRecipients, SaveOneFilterList(lstFilterRecipients));
        }

        private void SaveFiltersList(UserArea userArea) {
            // Replaces the stored lists with the numbers now shown, in list order.
            userArea.SharpKomBlock.kom_ignore_message_senders = SaveOneFilterList(lstFilterSenders);
            userArea.SharpKomBlock.kom_ignore_message_recipients = SaveOneFilterList(lstFilterRecipients);
        }

        private void btnAddSenderFilter_Click(object sender, EventArgs e) {
            AddListItem(lstFilterSenders, senderFilterPicker);
        }

        private void btnAddRecipientFilter_Click(object sender, EventArgs e) {
            AddListItem(lstFilterRecipients, recipientFilterPicker);
        }

        private void btnRemoveSenderFilter_Click(object sender, EventArgs e) {
            RemoveSelectedItems(lstFilterSenders);
        }

        private void btnRemoveRecipientFilter_Click(object sender, EventArgs e) {
            RemoveSelectedItems(lstFilterRecipients);
        }

        /// <summary>
        /// Writes only the two filter lists into the given user area, and contentChanged is not
        /// reset here.
        /// </summary>
        public override void ApplyChanges(UserArea userArea) {
            SaveFiltersList(userArea);
        }

        #region WindowsFormsDesigner

        /// <summary>
        /// The base Dispose also unsubscribes from user area updates.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// This runs from the base class's private constructor, before this class's constructor
        /// body. Both list boxes display each item's Value, which is the conference name.
        /// </summary>
        protected override void InitializeComponent() {
            this.splitContainerFilters = new System.Windows.Forms.SplitContainer();
            this.lstFilterSenders = new System.Windows.Forms.ListBox();
            this.btnRemoveSenderFilter = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panelSenderFilterPicker = new System.Windows.Forms.Panel();
            this.btnAddSenderFilter = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.lstFilterRecipients = new System.Windows.Forms.ListBox();
            this.btnRemoveRecipientFilter = new System.Windows.Forms.Button();
            this.panel7 = new System.Windows.Forms.Panel();
            this.panelRecipientFilterPicker = new System.Windows.Forms.Panel();
            this.btnAddRecipientFilter = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.splitContainerFilters.Panel1.SuspendLayout();
            this.splitContainerFilters.Panel2.SuspendLayout();
            this.splitContainerFilters.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel7.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerFilters
            // 
            this.splitContainerFilters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerFilters.IsSplitterFixed = true;
            this.splitContainerFilters.Location = new System.Drawing.Point(0, 0);
            this.splitContainerFilters.Name = "splitContainerFilters";
            this.splitContainerFilters.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerFilters.Panel1
            // 
            this.splitContainerFilters.Panel1.Controls.Add(this.lstFilterSenders);
            this.splitContainerFilters.Panel1.Controls.Add(this.btnRemoveSenderFilter);
            this.splitContainerFilters.Panel1.Controls.Add(this.panel3);
            // 
            // splitContainerFilters.Panel2
            // 
            this.splitContainerFilters.Panel2.Controls.Add(this.lstFilterRecipients);
            this.splitContainerFilters.Panel2.Controls.Add(this.btnRemoveRecipientFilter);
            this.splitContainerFilters.Panel2.Controls.Add(this.panel7);
            this.splitContainerFilters.Size = new System.Drawing.Size(579, 354);
            this.splitContainerFilters.SplitterDistance = 166;
            this.splitContainerFilters.TabIndex = 4;
            // 
            // lstFilterSenders
            // 
            this.lstFilterSenders.DisplayMember = "Value";
            this.lstFilterSenders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstFilterSenders.FormattingEnabled = true;
            this.lstFilterSenders.Location = new System.Drawing.Point(0, 27);
            this.lstFilterSenders.Name = "lstFilterSenders";
            this.lstFilterSenders.Size = new System.Drawing.Size(504, 134);
            this.lstFilterSenders.TabIndex = 1;
            // 
            // btnRemoveSenderFilter
            // 
            this.btnRemoveSenderFilter.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnRemoveSenderFilter.Location = new System.Drawing.Point(504, 27);
            this.btnRemoveSenderFilter.Name = "btnRemoveSenderFilter";
            this.btnRemoveSenderFilter.Size = new System.Drawing.Size(75, 139);
            this.btnRemoveSenderFilter.TabIndex = 0;
            this.btnRemoveSenderFilter.Text = "Remove selected";
            this.btnRemoveSenderFilter.UseVisualStyleBackColor = true;
            this.btnRemoveSenderFilter.Click += new System.EventHandler(this.btnRemoveSenderFilter_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.panelSenderFilterPicker);
            this.panel3.Controls.Add(this.btnAddSenderFilter);
            this.panel3.Controls.Add(this.label5);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(579, 27);
            this.panel3.TabIndex = 2;
            // 
            // panelSenderFilterPicker
            // 
            this.panelSenderFilterPicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSenderFilterPicker.Location = new System.Drawing.Point(69, 0);
            this.panelSenderFilterPicker.Name = "panelSenderFilterPicker";
            this.panelSenderFilterPicker.Size = new System.Drawing.Size(435, 27);
            this.panelSenderFilterPicker.TabIndex = 0;
            // 
            // btnAddSenderFilter
            // 
            this.btnAddSenderFilter.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnAddSenderFilter.Location = new System.Drawing.Point(504, 0);
            this.btnAddSenderFilter.Name = "btnAddSenderFilter";
            this.btnAddSenderFilter.Size = new System.Drawing.Size(75, 27);
            this.btnAddSenderFilter.TabIndex = 2;
            this.btnAddSenderFilter.Text = "Add";
            this.btnAddSenderFilter.UseVisualStyleBackColor = true;
            this.btnAddSenderFilter.Click += new System.EventHandler(this.btnAddSenderFilter_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Dock = System.Windows.Forms.DockStyle.Left;
            this.label5.Location = new System.Drawing.Point(0, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(69, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "Filter senders";
            // 
            // lstFilterRecipients
            // 
            this.lstFilterRecipients.DisplayMember = "Value";
            this.lstFilterRecipients.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstFilterRecipients.FormattingEnabled = true;
            this.lstFilterRecipients.Location = new System.Drawing.Point(0, 27);
            this.lstFilterRecipients.Name = "lstFilterRecipients";
            this.lstFilterRecipients.Size = new System.Drawing.Size(504, 147);
            this.lstFilterRecipients.TabIndex = 3;
            // 
            // btnRemoveRecipientFilter
            // 
            this.btnRemoveRecipientFilter.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnRemoveRecipientFilter.Location = new System.Drawing.Point(504, 27);
            this.btnRemoveRecipientFilter.Name = "btnRemoveRecipientFilter";
            this.btnRemoveRecipientFilter.Size = new System.Drawing.Size(75, 157);
            this.btnRemoveRecipientFilter.TabIndex = 2;
            this.btnRemoveRecipientFilter.Text = "Remove selected";
            this.btnRemoveRecipientFilter.UseVisualStyleBackColor = true;
            this.btnRemoveRecipientFilter.Click += new System.EventHandler(this.btnRemoveRecipientFilter_Click);
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.panelRecipientFilterPicker);
            this.panel7.Controls.Add(this.btnAddRecipientFilter);
            this.panel7.Controls.Add(this.label6);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel7.Location = new System.Drawing.Point(0, 0);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(579, 27);
            this.panel7.TabIndex = 4;
            // 
            // panelRecipientFilterPicker
            // 
            this.panelRecipientFilterPicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRecipientFilterPicker.Location = new System.Drawing.Point(77, 0);
            this.panelRecipientFilterPicker.Name = "panelRecipientFilterPicker";
            this.panelRecipientFilterPicker.Size = new System.Drawing.Size(427, 27);
            this.panelRecipientFilterPicker.TabIndex = 0;
            // 
            // btnAddRecipientFilter
            // 
            this.btnAddRecipientFilter.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnAddRecipientFilter.Location = new System.Drawing.Point(504, 0);
            this.btnAddRecipientFilter.Name = "btnAddRecipientFilter";
            this.btnAddRecipientFilter.Size = new System.Drawing.Size(75, 27);
            this.btnAddRecipientFilter.TabIndex = 2;
            this.btnAddRecipientFilter.Text = "Add";
            this.btnAddRecipientFilter.UseVisualStyleBackColor = true;
            this.btnAddRecipientFilter.Click += new System.EventHandler(this.btnAddRecipientFilter_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Dock = System.Windows.Forms.DockStyle.Left;
            this.label6.Location = new System.Drawing.Point(0, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(77, 13);
            this.label6.TabIndex = 1;
            this.label6.Text = "Filter recipients";
            // 
            // PageServerConferencefilters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerFilters);
            this.Name = "PageServerConferencefilters";
            this.Size = new System.Drawing.Size(579, 354);
            this.splitContainerFilters.Panel1.ResumeLayout(false);
            this.splitContainerFilters.Panel2.ResumeLayout(false);
            this.splitContainerFilters.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
