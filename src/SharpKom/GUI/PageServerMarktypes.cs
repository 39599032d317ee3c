/*
 * Settings page that lists every mark type from 0 to 255 in a checked list. Checked types are the
 * ones to auto-review, and each item can carry a user name. An item's text is either its bare
 * number, such as "7", or a name with the number in brackets, such as "Foo (7)".
 * UpdateFromUserArea fills the list from the user area's SharpKomBlock, and the buttons and check
 * events edit it and set contentChanged. ApplyChanges writes the checked indices and the custom
 * names back into the block. The item index doubles as the mark type number throughout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Threading;

using SharpKom.Server;
using SharpKom.Server.UserArea;


namespace SharpKom.GUI
{
	/// <summary>
	/// Personal setting page for server.
	/// </summary>
	public class PageServerMarktypes : PageServerCommonSubpage
	{
		/// <summary>
		/// Required by designer.
		/// </summary>
		private IContainer components = null;

		private GroupBox groupBox1;
		private Button btnClearCurrentTypeName;
		private Button btnSelectAllAutoReviewMarks;
		private Button btnEditTypeNames;
		private Button btnClearAllTypeNames;
		private Button btnClearAllAutoReviewMarks;
		private CheckedListBox listAutoReviewMarkTypes;


		/// <summary>
		/// Required by designer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
			    if (components != null)
			    {
			        components.Dispose();
			    }
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required by designer - Instanced by parent dialog
		/// </summary>
		protected override void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnClearCurrentTypeName = new System.Windows.Forms.Button();
			this.btnSelectAllAutoReviewMarks = new System.Windows.Forms.Button();
			this.btnEditTypeNames = new System.Windows.Forms.Button();
			this.btnClearAllTypeNames = new System.Windows.Forms.Button();
			this.btnClearAllAutoReviewMarks = new System.Windows.Forms.Button();
			this.listAutoReviewMarkTypes = new System.Windows.Forms.CheckedListBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnClearCurrentTypeName);
			this.groupBox1.Controls.Add(this.btnSelectAllAutoReviewMarks);
			this.groupBox1.Controls.Add(this.btnEditTypeNames);
			this.groupBox1.Controls.Add(this.btnClearAllTypeNames);
			this.groupBox1.Controls.Add(this.btnClearAllAutoReviewMarks);
			this.groupBox1.Controls.Add(this.listAutoReviewMarkTypes);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(717, 414);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Mark types checked in this list will be &Autoreviewed when there are no more unre" +
				"ad texts";
			// 
			// btnClearCurrentTypeName
			// 
			this.btnClearCurrentTypeName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClearCurrentTypeName.Location = new System.Drawing.Point(613, 354);
			this.btnClearCurrentTypeName.Name = "btnClearCurrentTypeName";
			this.btnClearCurrentTypeName.Size = new System.Drawing.Size(98, 23);
			this.btnClearCurrentTypeName.TabIndex = 4;
			this.btnClearCurrentTypeName.Text = "Clea&r name";
			this.btnClearCurrentTypeName.UseVisualStyleBackColor = true;
			this.btnClearCurrentTypeName.Click += new System.EventHandler(this.btnClearCurrentTypeName_Click);
			// 
			// btnSelectAllAutoReviewMarks
			// 
			this.btnSelectAllAutoReviewMarks.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSelectAllAutoReviewMarks.Location = new System.Drawing.Point(613, 48);
			this.btnSelectAllAutoReviewMarks.Name = "btnSelectAllAutoReviewMarks";
			this.btnSelectAllAutoReviewMarks.Size = new System.Drawing.Size(98, 23);
			this.btnSelectAllAutoReviewMarks.TabIndex = 2;
			this.btnSelectAllAutoReviewMarks.Text = "&Check all";
			this.btnSelectAllAutoReviewMarks.UseVisualStyleBackColor = true;
			this.btnSelectAllAutoReviewMarks.Click += new System.EventHandler(this.btnSelectAllAutoReviewMarks_Click);
			// 
			// btnEditTypeNames
			// 
			this.btnEditTypeNames.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEditTypeNames.Location = new System.Drawing.Point(613, 325);
			this.btnEditTypeNames.Name = "btnEditTypeNames";
			this.btnEditTypeNames.Size = new System.Drawing.Size(98, 23);
			this.btnEditTypeNames.TabIndex = 3;
			this.btnEditTypeNames.Text = "Edit &name";
			this.btnEditTypeNames.UseVisualStyleBackColor = true;
			this.btnEditTypeNames.Click += new System.EventHandler(this.btnEditTypeNames_Click);
			// 
			// btnClearAllTypeNames
			// 
			this.btnClearAllTypeNames.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClearAllTypeNames.Location = new System.Drawing.Point(613, 383);
			this.btnClearAllTypeNames.Name = "btnClearAllTypeNames";
			this.btnClearAllTypeNames.Size = new System.Drawing.Size(98, 23);
			this.btnClearAllTypeNames.TabIndex = 5;
			this.btnClearAllTypeNames.Text = "Clear a&ll names";
			this.btnClearAllTypeNames.UseVisualStyleBackColor = true;
			this.btnClearAllTypeNames.Click += new System.EventHandler(this.btnClearAllTypeNames_Click);
			// 
			// btnClearAllAutoReviewMarks
			// 
			this.btnClearAllAutoReviewMarks.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClearAllAutoReviewMarks.Location = new System.Drawing.Point(613, 19);
			this.btnClearAllAutoReviewMarks.Name = "btnClearAllAutoReviewMarks";
			this.btnClearAllAutoReviewMarks.Size = new System.Drawing.Size(98, 23);
			this.btnClearAllAutoReviewMarks.TabIndex = 1;
			this.btnClearAllAutoReviewMarks.Text = "&Uncheck all";
			this.btnClearAllAutoReviewMarks.UseVisualStyleBackColor = true;
			this.btnClearAllAutoReviewMarks.Click += new System.EventHandler(this.btnClearAllAutoReviewMarks_Click);
			// 
			// listAutoReviewMarkTypes
			// 
			this.listAutoReviewMarkTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.listAutoReviewMarkTypes.FormattingEnabled = true;
			this.listAutoReviewMarkTypes.Location = new System.Drawing.Point(6, 19);
			this.listAutoReviewMarkTypes.Name = "listAutoReviewMarkTypes";
			this.listAutoReviewMarkTypes.Size = new System.Drawing.Size(601, 379);
			this.listAutoReviewMarkTypes.TabIndex = 0;
			this.listAutoReviewMarkTypes.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listAutoReviewMarkTypes_ItemCheck);
			// 
			// PageServerMarktypes
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Name = "PageServerMarktypes";
			this.Size = new System.Drawing.Size(717, 414);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
       
		# region Local methods
		/// <summary>
		/// Instanced by parent dialog.
		/// </summary>
		public PageServerMarktypes(SharpKom.Server.Server server)
			: base(server)
		{
			return;
		}

		protected override void UpdateFromUserArea(UserArea userArea)
		{
			// While the counter is above zero, ItemCheck events raised during the rebuild are
			// ignored, so loading settings does not mark the page as changed.
			Interlocked.Increment(ref selfInflictedCount);
			FillAutoReviewMarkTypes(userArea);
			Interlocked.Decrement(ref selfInflictedCount);
			return;
		}

		private void FillAutoReviewMarkTypes(UserArea userArea)
		{
			listAutoReviewMarkTypes.BeginUpdate();
			listAutoReviewMarkTypes.Items.Clear();

			// An empty list is passed as the default, so when nothing is stored no item starts
			// checked.
			List<int> selectedMarkTypes = userArea.SharpKomBlock.auto_review_mark_types__OrDefault(new List<int>());

			// Adds exactly one item per mark type in order, so item index equals mark type; every
			// other method relies on this.
			for (int i = 0; i <= 255; i++)
			{
				this.listAutoReviewMarkTypes.Items.Add(userArea.SharpKomBlock.GetMarkTypeDisplayString(i), selectedMarkTypes.Contains(i));
			}
			this.listAutoReviewMarkTypes.EndUpdate();

			return;
		}

		private List<int> GetSelectedMarkTypes()
		{
			List<int> output = new List<int>();
			// CheckedIndices are list positions, which equal mark type numbers because of how the
			// list is filled.
			foreach (int index in this.listAutoReviewMarkTypes.CheckedIndices)
				output.Add(index);
			return output;
		}

		private Dictionary<int,string> GetCustomMarkTypeNames()
		{
			// Defaults come from the server's current user area, not from the user area passed to
			// ApplyChanges.
			SharpKomBlock sharpkomblock = server.CurrentUserArea.SharpKomBlock;
			Dictionary<int,string> output = new Dictionary<int,string>();
			for (int i = 0; i <= 255; i++)
			{
				string typename = GetTypeNameFromList(i);
				// A name is stored only when it differs from the block's default display string.
				// For example, item "Foo (5)" is kept as "Foo" unless the default for 5 is exactly
				// "Foo (5)".
				if (typename != null && sharpkomblock.GetDefaultStringOrNull(i) != typename + " (" + i.ToString() + ")")
					output[i] = typename;
			}
			return output;
		}
		
		/// <summary>
		/// Autoreview mark types; CheckStateChanged is too late, so we catch here.
		/// </summary>
		private void listAutoReviewMarkTypes_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Only user changes count; refills through UpdateFromUserArea raise the counter above
			// zero first.
			if (selfInflictedCount == 0)
			{
				contentChanged = true;
			}
		}

		private void CheckAllAutoReviewMarks(bool check)
		{
			for (int i = 0; i <= 255; i++)
				this.listAutoReviewMarkTypes.SetItemChecked(i, check);
		}

		private void btnClearAllAutoReviewMarks_Click(object sender, EventArgs e)
		{
			CheckAllAutoReviewMarks(false);
			contentChanged = true;
		}

		private void btnSelectAllAutoReviewMarks_Click(object sender, EventArgs e)
		{
			CheckAllAutoReviewMarks(true);
			contentChanged = true;
		}

		private void btnEditTypeNames_Click(object sender, EventArgs e)
		{
			// SelectedIndex is -1 when no item is selected.
			int typeVal = this.listAutoReviewMarkTypes.SelectedIndex;
			if (typeVal < 0)
				return;
			string typename = GetTypeNameFromList(typeVal);
			
			if (typename == null)
				typename = "";
			StringInput stringinput = new StringInput(
				"Edit mark type name",
				"Edit mark type name for " + typeVal.ToString(),
				typename,
				delegate(string response)
				{
					// The check state is saved before the item text is replaced and set again
					// afterwards.
					bool isChecked = this.listAutoReviewMarkTypes.GetItemChecked(typeVal);
					if (response.Length > 0)
					{
						// Stored as "name (n)", e.g. "Foo (7)", which GetTypeNameFromList strips
						// back to "Foo".
						this.listAutoReviewMarkTypes.Items[typeVal] = response + " (" + typeVal.ToString() + ")";
					}
					else
					{

						// An empty answer leaves just the number, which GetTypeNameFromList reads
						// as having no name.
						this.listAutoReviewMarkTypes.Items[typeVal] = typeVal.ToString();
					}
					this.listAutoReviewMarkTypes.SetItemChecked(typeVal, isChecked);
					contentChanged = true;
				}
			);
			stringinput.Show(this);
		}

		private void btnClearCurrentTypeName_Click(object sender, EventArgs e)
		{
			if (this.listAutoReviewMarkTypes.SelectedIndex >= 0)
				ClearTypeName(this.listAutoReviewMarkTypes.SelectedIndex);
		}

		private void btnClearAllTypeNames_Click(object sender, EventArgs e)
		{
			// ClearTypeName sets contentChanged on every call, even for items that had no name.
			for (int i = 0; i <= 255; i++)
				ClearTypeName(i);
		}

		/// <summary>Shows the number alone; Mono drops the check of a replaced item, so it is set again.</summary>
		private void ClearTypeName(int typeVal)
		{
			bool isChecked = this.listAutoReviewMarkTypes.GetItemChecked(typeVal);
			this.listAutoReviewMarkTypes.Items[typeVal] = typeVal.ToString();
			this.listAutoReviewMarkTypes.SetItemChecked(typeVal, isChecked);
			contentChanged = true;
		}

		private string GetTypeNameFromList(int typeVal)
		{
			string typename = null;
			// An item that is only its number yields null. Otherwise the " (n)" suffix is removed,
			// so "Foo (7)" gives "Foo".
			if ((string)this.listAutoReviewMarkTypes.Items[typeVal] != typeVal.ToString())
			{
				typename = ((string)this.listAutoReviewMarkTypes.Items[typeVal]).Replace(" (" + typeVal.ToString() + ")", "");
			}
			return typename;
		}

		/// <summary>
		/// Replaces both settings in the given block with the state currently shown on the page.
		/// </summary>
		public override void ApplyChanges(UserArea userArea)
		{
			userArea.SharpKomBlock.auto_review_mark_types = GetSelectedMarkTypes();
			userArea.SharpKomBlock.mark_type_names = GetCustomMarkTypeNames();
		}

		#endregion
		
	}
}
