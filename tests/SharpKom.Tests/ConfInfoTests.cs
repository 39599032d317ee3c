/*
 * Tests that drive the conference info window through the user interface as a logged-in member
 * would, then check the result both in the window and on the server. The constructor creates a new
 * person and a new conference for each test, while a separate admin login reads and changes server
 * state directly. Each test opens the main form as that person and reaches the window in one of
 * three ways: the conference context menu, ShowConfInfo, or the create-conference command. Helpers
 * then find controls by name and wait with TestEnvironment.WaitFor until asynchronous server
 * replies reach the window.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SharpKom.GUI;
using SharpKom.Requests;
using SharpKom.Server;
using Xunit;

namespace SharpKom.Tests
{
    /// <summary>The conference info window, opened as the user opens it, against the private lyskomd.</summary>
    [Collection("LysKOM server")]
    public class ConfInfoTests
    {
        readonly LysKomServerFixture kom;
        readonly string userName = KomTest.UniqueName("Member");
        readonly Server.Server admin;
        readonly uint user;
        readonly uint conf;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own person and
        /// conference, and their unique names keep them apart on the shared server.
        /// </summary>
        public ConfInfoTests(LysKomServerFixture kom)
        {
            this.kom = kom;
            TestEnvironment.UseFreshPreferences();
            user = kom.CreatePerson(userName, "pw");
            admin = kom.Login(LysKomServerFixture.AdminName);
            conf = KomTest.CreateConference(admin, admin);
        }

        MainForm Open()
        {
            return KomTest.OpenMainForm(kom.InfoFor(userName, "pw"));
        }

        /// <summary>Runs a command from the conference context menu, as a right-click on the conference does.</summary>
        static void RunFromContextMenu(MainForm form, uint confNo, string command)
        {
            // The menu item is matched by its exact text, and Single throws unless exactly one
            // item has it. The menu is closed after the click so it does not stay open for later
            // steps.
            form.ShowConfContextMenu(form.ActiveServerView, System.Drawing.Point.Empty, confNo, false);
            form.confContextMenu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == command).PerformClick();
            form.confContextMenu.Close();
        }

        static T Find<T>(Control root, string name) where T : Control
        {
            // Controls.Find with true searches the whole subtree, and Single fails the test unless
            // exactly one control has the name.
            return (T)root.Controls.Find(name, true).Single();
        }

        /// <summary>Clicks a button of the window on its tab, as the user does.</summary>
        static void Click(Control window, string button)
        {
            var target = Find<Button>(window, button);
            // PerformClick does nothing when the button cannot be selected, and a button on a tab
            // page that is not shown cannot be selected, so its tab is brought forward first. The
            // cast assumes the button sits directly on a TabPage.
            Find<TabControl>(window, "tabControl1").SelectedTab = (TabPage)target.Parent;
            target.PerformClick();
        }

        static ConfInfoForm InfoWindow(uint confNo)
        {
            ConfInfoForm window = null;
            // The window may open after the command returns, so the lookup is retried. The
            // conference number box tells apart several open info windows.
            Assert.True(TestEnvironment.WaitFor(() => (window = Application.OpenForms.OfType<ConfInfoForm>()
                .FirstOrDefault(f => Find<TextBox>(f, "txtConfNo").Text == confNo.ToString())) != null));
            return window;
        }

        /// <summary>Answers the StringInput the window or command opened, as the user types and presses OK.</summary>
        static void AnswerStringInput(string text)
        {
            StringInput input = null;
            // This takes the first open StringInput, and expects it to have exactly one TextBox
            // and one button with the text "&Ok".
            Assert.True(TestEnvironment.WaitFor(() => (input = Application.OpenForms.OfType<StringInput>().FirstOrDefault()) != null));
            input.Controls.OfType<TextBox>().Single().Text = text;
            input.Controls.OfType<Button>().Single(b => b.Text == "&Ok").PerformClick();
        }

        string ServerName(uint confNo)
        {
            var stat = new get_conf_stat_10 { conf_no = confNo };
            // FlushCache is set before every call because tests compare this name right after a
            // rename made through the window.
            stat.Info.FlushCache = true;
            return KomTest.Call(admin, stat).response.name;
        }

        bool IsMember(uint confNo, uint person)
        {
            // Only the first 100 members are read, which covers the few members these test
            // conferences have.
            var members = new get_members_10 { conf = confNo, first = 0, no_of_members = 100 };
            return KomTest.Call(admin, members).response.Any(m => (uint)m.member == person);
        }

        [Fact]
        public void ConferenceInfoShowsNameMembersAndPresentation()
        {
            // The first line of the text becomes the subject and the rest the article, which is
            // what the window's two presentation fields are checked against below.
            uint presentation = KomTest.Write(admin, 1, "About the club\nWe grow things.");
            KomTest.Call(admin, new set_presentation_1 { conf_no = conf, text_no = presentation });
            // The admin is expected among the members already, so after this call the list holds
            // two names, matching the "Members (2)" tab title.
            KomTest.Call(admin, new add_member_10 { conf_no = conf, pers_no = user, priority = 100, where = 0 });
            using (var form = Open())
            {
                RunFromContextMenu(form, conf, "Conference info");
                var window = InfoWindow(conf);
                Assert.True(TestEnvironment.WaitFor(() => Find<TextBox>(window, "txtConfName").Text == ServerName(conf)));
                Assert.True(TestEnvironment.WaitFor(() => Find<RichTextBox>(window, "txtPresentationArticle").Text.StartsWith("We grow things.")));
                Assert.Equal("About the club", Find<TextBox>(window, "txtPresentationSubject").Text);

                var tabs = Find<TabControl>(window, "tabControl1");
                tabs.SelectedTab = tabs.TabPages["tabPageMembers"];
                var members = Find<ListView>(window, "lstMembers");
                // Both sides are sorted, so the list's display order does not matter.
                Assert.True(TestEnvironment.WaitFor(() => members.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(n => n)
                    .SequenceEqual(new[] { LysKomServerFixture.AdminName, userName }.OrderBy(n => n))));
                Assert.Equal("Members (2)", tabs.TabPages["tabPageMembers"].Text);
                window.Close();
            }
        }

        [Fact]
        public void JoiningRenamingAndLeavingInTheWindowChangeTheServer()
        {
            // Making the person supervisor gives the permission the rename below needs.
            // ARefusedChangeShowsTheServersError leaves this out and expects a refusal.
            KomTest.Call(admin, new set_supervisor_1 { conf_no = conf, admin = user });
            using (var form = Open())
            {
                var view = form.ActiveServerView;
                var window = view.ShowConfInfo(conf);
                var isMember = Find<Label>(window, "lblIsMember");
                Assert.True(TestEnvironment.WaitFor(() => isMember.Text == "You are NOT member of this conference"));

                Click(window, "btnMembershipAddConf");
                Assert.True(TestEnvironment.WaitFor(() => isMember.Text == "You are member of this conference"));
                Assert.True(IsMember(conf, user));
                // The client's own membership list is checked as well as the server's, since the
                // window's join has to update both.
                Assert.True(view.Server.MemberConferences[conf].IsMember);

                string newName = KomTest.UniqueName("Renamed");
                Click(window, "btnChangeConfName");
                AnswerStringInput(newName);
                Assert.True(TestEnvironment.WaitFor(() => Find<TextBox>(window, "txtConfName").Text == newName));
                // The rename is confirmed on the server through a new uncached read, not only in
                // the window's text box.
                Assert.Equal(newName, ServerName(conf));

                Click(window, "btnLeaveConference");
                Assert.True(TestEnvironment.WaitFor(() => isMember.Text == "You are NOT member of this conference"));
                Assert.False(IsMember(conf, user));
                window.Close();
            }
        }

        [Fact]
        public void ARefusedChangeShowsTheServersError()
        {
            string name = ServerName(conf);
            using (var form = Open())
            {
                var window = form.ActiveServerView.ShowConfInfo(conf);
                Assert.True(TestEnvironment.WaitFor(() => Find<TextBox>(window, "txtConfName").Text == name));
                Click(window, "btnChangeConfName");
                AnswerStringInput(KomTest.UniqueName("Stolen"));

                // The window shows the error in a message box on the connection's thread: read it and close it.
                Form box = null;
                // The box is matched by its type name, and its text is then read from a private
                // field by reflection.
                Assert.True(TestEnvironment.WaitFor(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")) != null));
                string message = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                // BeginInvoke closes the box on the thread that owns it, not on the test thread.
                box.BeginInvoke(new MethodInvoker(box.Close));
                // The expected text is the client's own message for a PERMISSION_DENIED error, so
                // the test passes only if the window shows that exact message.
                Assert.Equal(Errors.ErrorMessage(new Request.Error((int)Request.Error.Lyskom_Error_Codes.PERMISSION_DENIED, 0)), message);
                // The refused rename must leave the name on the server as it was before.
                Assert.Equal(name, ServerName(conf));
                window.Close();
            }
        }

        [Fact]
        public void CreateConferenceMakesTheNamedConferenceAndOpensItsInfo()
        {
            string name = KomTest.UniqueName("New");
            using (var form = Open())
            {
                // The command is chosen by its menu text and run with a null argument, as the menu
                // itself runs it.
                form.ExecuteCommand(form.AllCommands.Single(c => c.MenuText == "Create conference"), null);
                AnswerStringInput(name);
                ConfInfoForm window = null;
                // The new conference's number is not known yet, so its window is found by the
                // entered name instead.
                Assert.True(TestEnvironment.WaitFor(() => (window = Application.OpenForms.OfType<ConfInfoForm>()
                    .FirstOrDefault(f => Find<TextBox>(f, "txtConfName").Text == name)) != null));
                // The number the window shows is parsed to read the conference back from the
                // server.
                uint created = uint.Parse(Find<TextBox>(window, "txtConfNo").Text);
                Assert.Equal(name, ServerName(created));
                // The window's title must contain the new name.
                Assert.Contains(name, window.Text);
                window.Close();
            }
        }
    }
}
