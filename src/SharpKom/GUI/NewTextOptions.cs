/*
 * Builds four auto-sized option check boxes, stacks them top to bottom in the array's order and
 * labels them from LanguageManager. InitializeStrings sets only the labels, so it can run again to
 * relabel the boxes without touching their checked state.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SharpKom.GUI
{
    /// <summary>The options of the texts written in a NewTextControls: anonymous, no comments, personal comments, request confirmation.</summary>
    public class NewTextOptions : UserControl, ILanguageControl
    {
        internal readonly CheckBox chkCreateAnonymous = new CheckBox();
        internal readonly CheckBox chkNoComments = new CheckBox();
        internal readonly CheckBox chkPersonalComments = new CheckBox();
        internal readonly CheckBox chkRequestConfirmation = new CheckBox();

        public NewTextOptions()
        {
            var boxes = new[] { chkCreateAnonymous, chkNoComments, chkPersonalComments, chkRequestConfirmation };
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i].AutoSize = true;
                // Each box sits 24 pixels below the one before it, so the fourth box (i = 3) lands
                // at y = 8 + 72 = 80.
                boxes[i].Location = new Point(8, 8 + i * 24);
                Controls.Add(boxes[i]);
            }
            // The labels are set once here so the boxes show text as soon as the control is made.
            InitializeStrings();
        }

        public void InitializeStrings()
        {
            chkCreateAnonymous.Text = LanguageManager.GetString("NewTextOptions_Anonymous");
            chkNoComments.Text = LanguageManager.GetString("NewTextOptions_NoComments");
            chkPersonalComments.Text = LanguageManager.GetString("NewTextOptions_PersonalComments");
            chkRequestConfirmation.Text = LanguageManager.GetString("NewTextOptions_RequestConfirmation");
        }
    }
}
