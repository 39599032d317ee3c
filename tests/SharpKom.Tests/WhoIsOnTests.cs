/*
 * Drives the main form against a LysKOM server fixture while a second session for another person
 * is logged in. The first test sets what each session is doing, opens the who-is-on window and
 * checks its rows. The second test stores that person as a friend in the user's area, then checks
 * that the friends panel shows the friend as online, offline and online again. Every wait goes
 * through TestEnvironment.WaitFor because the GUI fills in from server replies as they arrive.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SharpKom.GUI;
using SharpKom.Requests;
using SharpKom.Server.UserArea;
using Xunit;

namespace SharpKom.Tests
{
    /// <summary>Who is on, what am I doing and the friends panel, with a second session on the server.</summary>
    [Collection("LysKOM server")]
    public class WhoIsOnTests
    {
        readonly LysKomServerFixture kom;
        /// <summary>
        /// The names are unique per test class instance, so each test creates its own two persons
        /// on the shared server.
        /// </summary>
        readonly string userName = KomTest.UniqueName("User");
        readonly string friendName = KomTest.UniqueName("Friend");
        readonly uint friend;

        public WhoIsOnTests(LysKomServerFixture kom)
        {
            this.kom = kom;
            // Runs before any form opens, so settings saved by earlier tests cannot change what
            // this test sees.
            TestEnvironment.UseFreshPreferences();
            kom.CreatePerson(userName, "pw");
            friend = kom.CreatePerson(friendName, "pw");
        }

        MainForm Open()
        {
            return KomTest.OpenMainForm(kom.InfoFor(userName, "pw"));
        }

        static void RunCommand(MainForm form, string text)
        {
            // "&Commands" is the top menu's text with its mnemonic marker; Single throws unless
            // exactly one item matches.
            var commands = (ToolStripMenuItem)form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "&Commands");
            commands.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text).PerformClick();
        }

        static ListView ListIn(Control control)
        {
            return control.Controls.OfType<ListView>().Single();
        }

        [Fact]
        public void WhoIsOnListsBothSessionsWithTheirNamesAndWhatTheyAreDoing()
        {
            var other = kom.Login(friendName, "pw");
            // The second session sets its text through the protocol call, not the GUI, so its row
            // shows a value the form never typed.
            KomTest.Call(other, new change_what_i_am_doing_1 { what_am_i_doing = "läser inlägg" });
            using (var form = Open())
            {
                var view = form.ActiveServerView;
                RunCommand(form, "What am I doing");
                var doing = form.dockPanel.Contents.OfType<ChangeWhatAmIDoing>().Single();
                doing.Controls.OfType<TextBox>().Single().Text = "skriver tester";
                doing.Controls.OfType<Button>().Single().PerformClick();
                // The status text changes only once the server has taken the new value.
                Assert.True(TestEnvironment.WaitFor(() => view.Status == "What you are doing: skriver tester"));

                RunCommand(form, "Who is on");
                // The UI thread waits for a reply while who is on fills itself in: the replies must not wait for the UI thread.
                var time = new get_time_1();
                var answered = new ManualResetEvent(false);
                time.Complete += delegate { answered.Set(); };
                view.Server.Send(time);
                // get_time_1 is a simple request: its completion within ten seconds shows replies
                // still get through while the window is loading.
                Assert.True(answered.WaitOne(10000));

                var whoIsOn = Application.OpenForms.OfType<WhoIsOnForm>().Single();
                var list = ListIn(whoIsOn);
                // Rows are found by the name in column 2; column 4 holds what the session is doing
                // and column 9 the client name.
                System.Func<string, ListViewItem> row = name => list.Items.Cast<ListViewItem>().FirstOrDefault(i => i.SubItems[2].Text == name);
                // Column 9 reads "-" until the client name has come in, so the wait goes on until
                // it is filled.
                Assert.True(TestEnvironment.WaitFor(() => row(userName) != null && row(friendName) != null && row(friendName).SubItems[9].Text != "-"));
                Assert.Equal("skriver tester", row(userName).SubItems[4].Text);
                Assert.Equal("läser inlägg", row(friendName).SubItems[4].Text);
                Assert.Equal("SharpKOM", row(friendName).SubItems[9].Text);
                // The window's title carries the session count, which must match the number of
                // rows shown.
                Assert.Contains("(" + list.Items.Count + " sessions)", whoIsOn.Text);
                whoIsOn.Close();
            }
            // Ends the second session, which the form's using block does not cover.
            other.DisconnectServer(true);
        }

        [Fact]
        public void TheFriendsPanelFollowsAFriendLoggingOutAndIn()
        {
            var online = kom.Login(friendName, "pw");
            using (var form = Open())
            {
                var server = form.ActiveServerView.Server;
                // Parses a copy of the current area from its text, so the change below is only
                // seen through SaveUserArea.
                var area = new UserArea(server.CurrentUserArea.ToText());
                area.SharpKomBlock.kom_friends = new List<int> { (int)friend };
                server.SaveUserArea(area, null);
                // Saving is asynchronous; the wait ends once the rebuilt cache lists the friend.
                Assert.True(TestEnvironment.WaitFor(() => server.CurrentUserAreaCache.IsFriend(friend)));

                RunCommand(form, "Friends");
                var panel = form.dockPanel.Contents.OfType<FriendsViewer>().Single();
                // The friends panel opens docked at the top of the main form.
                Assert.Equal(WeifenLuo.WinFormsUI.Docking.DockState.DockTop, panel.DockState);
                var list = ListIn(panel);
                // True only when the list holds exactly one row, for the friend, with the given
                // icon.
                System.Func<string, bool> shows = image => list.Items.Count == 1 && list.Items[0].Text == friendName && list.Items[0].ImageKey == image;
                Assert.True(TestEnvironment.WaitFor(() => shows("online_16.png")));

                online.DisconnectServer(true);
                // Logging the friend out must switch the row's icon without reopening the panel.
                Assert.True(TestEnvironment.WaitFor(() => shows("offline.png")));

                online = kom.Login(friendName, "pw");
                KomTest.Call(online, new change_what_i_am_doing_1 { what_am_i_doing = "tillbaka" });
                // Column 2 shows what the friend is doing, so this wait also checks that the new
                // session's text reached the panel.
                Assert.True(TestEnvironment.WaitFor(() => shows("online_16.png") && list.Items[0].SubItems[2].Text == "tillbaka"));
            }
            // Disconnects the session opened after the logout, which online now refers to.
            online.DisconnectServer(true);
        }
    }
}
