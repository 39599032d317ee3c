/*
 * Network options page with four checkboxes that mirror settings in Options. OnInit copies the
 * stored values into the boxes, and OnApply writes them back. When the offline cache is turned
 * off, OnApply also deletes the OfflineCache*.xml files under the preference path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SharpKom.GUI
{
    public class PageNetwork : FirefoxDialog.PropertyPage
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox rememberConnections;
        private System.Windows.Forms.CheckBox chkUseOfflineCache;
        private System.Windows.Forms.CheckBox chkAutoReconnect;
        private System.Windows.Forms.CheckBox chkLowBandwidthMode;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
			this.rememberConnections = new System.Windows.Forms.CheckBox();
			this.chkUseOfflineCache = new System.Windows.Forms.CheckBox();
			this.chkAutoReconnect = new System.Windows.Forms.CheckBox();
			this.chkLowBandwidthMode = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// rememberConnections
			// 
			this.rememberConnections.AutoSize = true;
			this.rememberConnections.Location = new System.Drawing.Point(3, 6);
			this.rememberConnections.Name = "rememberConnections";
			this.rememberConnections.Size = new System.Drawing.Size(139, 17);
			this.rememberConnections.TabIndex = 0;
			this.rememberConnections.Text = "&Remember Connections";
			this.rememberConnections.UseVisualStyleBackColor = true;
			// 
			// chkUseOfflineCache
			// 
			this.chkUseOfflineCache.AutoSize = true;
			this.chkUseOfflineCache.Location = new System.Drawing.Point(3, 29);
			this.chkUseOfflineCache.Name = "chkUseOfflineCache";
			this.chkUseOfflineCache.Size = new System.Drawing.Size(109, 17);
			this.chkUseOfflineCache.TabIndex = 5;
			this.chkUseOfflineCache.Text = "Use offline cache";
			this.chkUseOfflineCache.UseVisualStyleBackColor = true;
			// 
			// chkAutoReconnect
			// 
			this.chkAutoReconnect.AutoSize = true;
			this.chkAutoReconnect.Location = new System.Drawing.Point(3, 52);
			this.chkAutoReconnect.Name = "chkAutoReconnect";
			this.chkAutoReconnect.Size = new System.Drawing.Size(99, 17);
			this.chkAutoReconnect.TabIndex = 7;
			this.chkAutoReconnect.Text = "Auto reconnect";
			this.chkAutoReconnect.UseVisualStyleBackColor = true;
			// 
			// chkLowBandwidthMode
			// 
			this.chkLowBandwidthMode.AutoSize = true;
			this.chkLowBandwidthMode.Location = new System.Drawing.Point(3, 75);
			this.chkLowBandwidthMode.Name = "chkLowBandwidthMode";
			this.chkLowBandwidthMode.Size = new System.Drawing.Size(210, 17);
			this.chkLowBandwidthMode.TabIndex = 9;
			this.chkLowBandwidthMode.Text = "Low &bandwidth mode (less precaching)";
			this.chkLowBandwidthMode.UseVisualStyleBackColor = true;
			// 
			// PageNetwork
			// 
			this.Name = "PageNetwork";
			this.Controls.Add(this.rememberConnections);
			this.Controls.Add(this.chkAutoReconnect);
			this.Controls.Add(this.chkUseOfflineCache);
			this.Controls.Add(this.chkLowBandwidthMode);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(711, 463);
			this.ResumeLayout(false);

          
        }
        #endregion

        public PageNetwork()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// This is called to initialize everything in the form.
        /// </summary>
        public override void OnInit()
        {
            // The boxes are loaded once, here; OnSetActive does not reload them.
            rememberConnections.Checked = Options.RememberConnections;
            chkUseOfflineCache.Checked = Options.UseOfflineCache;
            chkAutoReconnect.Checked = Options.AutoReconnect;
            chkLowBandwidthMode.Checked = Options.LowBandwidth;
        }
        
        public override void OnSetActive()
        {            
        }

        /// <summary>
        /// This function is called when the user clicked on the OK button. We have to respond to this
        /// by applying the changes required.
        /// </summary>
        public override void OnApply()
        {
            // All four settings are saved before any files are deleted, so a deletion failure
            // cannot stop them being saved.
            Options.RememberConnections = rememberConnections.Checked;
            Options.UseOfflineCache = chkUseOfflineCache.Checked;
            Options.AutoReconnect = chkAutoReconnect.Checked;
            Options.LowBandwidth = chkLowBandwidthMode.Checked;
           
            // Clear the cache...
            if (!chkUseOfflineCache.Checked) {
                // Any exception from listing or deleting is swallowed. Because the try wraps the
                // whole loop, the first file that cannot be deleted stops the rest from being
                // removed.
                try {
                    String[] files = System.IO.Directory.GetFiles(Options.PreferencePath, "OfflineCache*.xml");
                    foreach (String file in files) {
                        System.IO.File.Delete(file);
                    }
                }
                catch (Exception) {
                }
            }
        }

    }
}
