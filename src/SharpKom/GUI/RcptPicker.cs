/*
 * A single recipient row: a fixed-width drop-down list of three type labels docked left, and a
 * conference picker filling the rest. The list's selected index is the recipient type, so the item
 * order must match the RcptType order.
 */
using System.Windows.Forms;

namespace SharpKom.GUI
{
    /// <summary>One recipient row of a new text: To, Cc or Bcc and a conference or person picker.</summary>
    public class RcptPicker : UserControl, ILanguageControl
    {
        /// <summary>
        /// Values 0, 1 and 2 double as the drop-down indexes; Type casts straight between the two,
        /// so a reordered or added value needs a matching item.
        /// </summary>
        public enum RcptType
        {
            To,
            Cc,
            Bcc
        }

        /// <summary>A recipient of a new text.</summary>
        public class Recipient
        {
            public uint confNo { get; set; }
            public RcptType type { get; set; }
        }

        private readonly ComboBox cmbType = new ComboBox();
        private readonly ConferencePicker picker;

        public RcptPicker(Server.Server server)
        {
            picker = new ConferencePicker(server, true, true, false);
            picker.Dock = DockStyle.Fill;
            cmbType.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbType.Dock = DockStyle.Left;
            cmbType.Width = 100;
            // Three empty placeholders make indexes 0 to 2 exist before InitializeStrings writes
            // their labels; selecting index 0 makes To the starting type.
            cmbType.Items.AddRange(new object[] { "", "", "" });
            cmbType.SelectedIndex = 0;
            Controls.Add(picker);
            Controls.Add(cmbType);
            InitializeStrings();
        }

        public ConferencePicker Picker
        {
            get { return picker; }
        }

        public RcptType Type
        {
            get { return (RcptType)cmbType.SelectedIndex; }
            set { cmbType.SelectedIndex = (int)value; }
        }

        public void InitializeStrings()
        {
            // The items are replaced in place by index, so the current selection and the
            // index-to-type mapping stay as they were.
            cmbType.Items[0] = LanguageManager.GetString("Rcpt_To");
            cmbType.Items[1] = LanguageManager.GetString("Rcpt_Cc");
            cmbType.Items[2] = LanguageManager.GetString("Rcpt_Bcc");
        }
    }
}
