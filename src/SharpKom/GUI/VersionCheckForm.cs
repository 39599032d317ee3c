/*
 * Fixed dialog form whose only content is a docked version-check control.
 */
using System.Windows.Forms;

namespace SharpKom.GUI
{
    public partial class VersionCheckForm : BaseClosingForm
    {
        public VersionCheckForm()
        {
            InitializeComponent();
        }
    }
}
