/*
 * Base form for dialogs that can resize their client area to enclose every child control,
 * mirroring the top-left margin on the right and bottom edges.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace SharpKom.GUI
{
    public class BaseToolStyleDialog : Form
    {
        protected BaseToolStyleDialog()
            : base()
        {
        }

        protected void ResizeDialogToFitControls()
        {
            int left = int.MaxValue;
            int top = int.MaxValue;
            int right = int.MinValue;
            int bottom = int.MinValue;

            foreach (Control ct in this.Controls)
            {
                left = Math.Min(left, ct.Left);
                top = Math.Min(top, ct.Top);
                right = Math.Max(right, ct.Left + ct.Width);
                bottom = Math.Max(bottom, ct.Top + ct.Height);
            }

            // Adding left and top repeats the leading margin on the far side: a single control at
            // x 10 with width 100 gives a client width of 110 + 10 = 120.
            this.ClientSize = new Size(right + left, bottom + top);
        }
    }
}
