/*
 * Shows one conference's details in a ConfInfoControl that fills the window. The constructor gives
 * the control the server and view and sets the title. The conference itself is requested in the
 * Load handler, so confNo must already be stored by then. ShowMOTD and ShowMyMembership only
 * switch the control's tab.
 */
using System.Windows.Forms;

namespace SharpKom.GUI
{
    public partial class ConfInfoForm : BaseClosingForm
    {
        uint confNo;

        public ConfInfoForm()
        {
            InitializeComponent();
        }

        public ConfInfoForm(ServerView serverView, uint confNo) : this()
        {
            this.confNo = confNo;
            textInfoControl1.SetServer(serverView.Server);
            textInfoControl1.SetServerView(serverView);
            this.Text = "Conference info for conference " + serverView.Server.MemberConferences[confNo].Name + " on " + serverView.Server.ServerName;
        }

        private void ConfInfoForm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void ConfInfoForm_Load(object sender, System.EventArgs e)
        {
            // Load runs after the constructor has stored confNo. With the parameterless
            // constructor, confNo stays 0.
            textInfoControl1.ShowConference(confNo);
        }

        internal void ShowMOTD()
        {
            textInfoControl1.ShowMOTDtab();
        }

        internal void ShowMyMembership()
        {
            textInfoControl1.ShowMyMembershipTab();
        }
    }
}
