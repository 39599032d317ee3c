/*
 * ProgressBar that adds the Win32 vertical style bit to its creation parameters, so the native
 * control is built vertical.
 */
using System.Windows.Forms;

namespace SharpKom.GUI {
    public class VerticalProgressBar : System.Windows.Forms.ProgressBar {
        private const int PBS_VERTICAL = 0x04;

        protected override System.Windows.Forms.CreateParams CreateParams {
            get {
                CreateParams parameter = base.CreateParams;
                parameter.Style |= PBS_VERTICAL;
                return parameter;
            }
        }
    }
}
