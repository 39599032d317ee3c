/*
 * Modal tool window that hosts a ConferencePicker, which is created at runtime and docked inside a
 * panel. The picker's validation events switch the OK button's caption between "&Ok" and "...".
 * Pressing OK forces name completion until every entry validates and a nonzero conference is
 * chosen. Only then is the result callback called with a one-element array and the dialog closed.
 * Cancel closes the dialog without calling the callback.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SharpKom.Server;

namespace SharpKom.GUI
{
    /// <summary>
    /// The ConfPickerDialog covers all cases where a user should be able to select, write or pick 
    /// one or more conferences. 
    /// </summary>
    public class ConfPickerDialog : BaseToolStyleDialog, ILanguageControl
    {
        private System.ComponentModel.IContainer components = null;
        private ConferencePicker confPicker;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Panel confPickerPanel;
        /// <summary>
        /// Callback that receives the chosen conference numbers. It is called only from
        /// btnOK_Click, after validation has passed.
        /// </summary>
        private ConfResultSetResultDelegate resultFunction;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The OK button starts with the "..." caption, which matches the not-validated state.
        /// Cancel is both the CancelButton and DialogResult.Cancel, so Escape also dismisses the
        /// dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblDescription = new System.Windows.Forms.Label();
            this.confPickerPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(12, 51);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "...";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(331, 51);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(12, 9);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(35, 13);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "label1";
            // 
            // confPickerPanel
            // 
            this.confPickerPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.confPickerPanel.Location = new System.Drawing.Point(12, 25);
            this.confPickerPanel.Name = "confPickerPanel";
            this.confPickerPanel.Size = new System.Drawing.Size(393, 20);
            this.confPickerPanel.TabIndex = 1;
            // 
            // ConfPickerDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(418, 98);
            this.ControlBox = false;
            this.Controls.Add(this.confPickerPanel);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfPickerDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ConfPickerDialog";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Create a new ConfPickerDialog
        /// </summary>
        /// <param name="title">The dialog title</param>
        /// <param name="description">A description as to what's expected to be added in the dialog</param>
        /// <param name="resultFunction">A delegate name to attach as the handler</param>
        public ConfPickerDialog(
            String title,
            String description,
            ConfResultSetResultDelegate resultFunction,
            Server.Server server,
            bool wantPers,
            bool wantConf,
            bool allowEveryone)
        {
            // Must run first: InitializeStrings and CreateConfPicker both touch controls that
            // InitializeComponent creates.
            InitializeComponent();
            InitializeStrings();
            CreateConfPicker(server, wantPers, wantConf, allowEveryone);
            this.Text = title;
            this.lblDescription.Text = description;
            this.resultFunction = resultFunction;

            ResizeDialogToFitControls();
        }

        /// <summary>
        /// This will create the ConfPicker component and position it inside the panel
        /// </summary>
        private void CreateConfPicker(Server.Server server, bool wantPers, bool wantConf, bool allowEveryone) {
            // Fill docking makes the picker take the panel's size. The panel is anchored left and
            // right, so the picker widens along with the dialog.
            confPicker = new ConferencePicker(server, wantPers, wantConf, allowEveryone);
            confPicker.Dock = DockStyle.Fill;
            confPicker.Name = "confPicker";
            confPicker.TabIndex = 0;
            // Both handlers marshal to the UI thread before changing the button, so these events
            // may be raised from another thread.
            confPicker.ConferencesValidated += new EventHandler(confPicker_ConferencesValidated);
            confPicker.ConferencesNotValidated += new EventHandler(confPicker_ConferencesNotValidated);
            this.confPickerPanel.Controls.Add(confPicker);
        }

        /// <summary>
        /// When called off the UI thread, the handler re-invokes itself on it. A validated but
        /// empty picker leaves the caption as "...".
        /// </summary>
        void confPicker_ConferencesValidated(object sender, EventArgs e) {
            if (this.InvokeRequired) {
                this.Invoke(new EventHandler(confPicker_ConferencesValidated), new object[] {sender, e});
            }
            else if (!confPicker.IsEmpty) {
                this.btnOK.Text = "&Ok";
            }

        }

        void confPicker_ConferencesNotValidated(object sender, EventArgs e) {
            if (this.InvokeRequired) {
                this.Invoke(new EventHandler(confPicker_ConferencesNotValidated), new object[] { sender, e });
            }
            else {
                this.btnOK.Text = "...";
            }
        }



        /// <summary>
        /// Initialize conferences with a specific conference
        /// </summary>
        /// <param name="confNumber">The conferenceId</param>
        internal void SetInitConferences(uint confNumber) {
            // Preloads a single conference number into the picker.
            confPicker.Conference = confNumber;
            // select the entire string, as per style guide
            confPicker.SelectAll();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // While any entry is still unresolved, OK only refocuses the picker and triggers
            // completion. The user must press OK again after resolving the entry.
            if (!confPicker.IsAllValidated)
            {
                confPicker.Focus();
                // Autocomplete won't kick in on it's own. We have to force it.
                confPicker.DoCompletion(NameLookup.LookupTypes.none);
                return;
            }
            
            // A validated picker can still hold conference 0. That value is treated like an
            // unresolved entry and is not passed on.
            if (confPicker.Conference == 0) {
                confPicker.Focus();
                // Autocomplete won't kick in on it's own. We have to force it.
                confPicker.DoCompletion(NameLookup.LookupTypes.none);
                return;
            }
            
            this.resultFunction(
                new uint[]
                    {
                        confPicker.Conference
                    });

            // Closing after the callback means that whatever the callback does happens while the
            // dialog is still open.
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Only the Cancel caption is localized; the OK caption stays under the validation
        /// handlers' control.
        /// </summary>
        public void InitializeStrings() {
            this.btnCancel.Text = LanguageManager.GetString("btnCancel");
        }
    }
}
