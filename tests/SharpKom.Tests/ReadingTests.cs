/*
 * Drives reading through MainForm's Commands menu and context menus. The reader is a member of a
 * fresh conference that the admin writes into. The constructor creates the reader, logs in once so
 * that CreateConference can add the membership through the reader's own connection, then
 * disconnects, so each test's main window is the reader's only session. The tests cover reading
 * order with comments, back/forward history and review, the user-active flag, context-menu changes
 * to the unread state, and minibuffer command completion.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SharpKom.GUI;
using SharpKom.Requests;
using Xunit;

namespace SharpKom.Tests
{
    /// <summary>Reading in a server view, driven through the commands as MainForm offers them.</summary>
    [Collection("LysKOM server")]
    public class ReadingTests
    {
        readonly LysKomServerFixture kom;
        readonly string readerName = KomTest.UniqueName("Reader");
        readonly Server.Server writer;
        readonly uint conf;

        public ReadingTests(LysKomServerFixture kom)
        {
            this.kom = kom;
            TestEnvironment.UseFreshPreferences();
            kom.CreatePerson(readerName, "pw");
            var reader = kom.Login(readerName, "pw");
            writer = kom.Login(LysKomServerFixture.AdminName);
            // add_member_10 is sent through each member's own server, which is why the reader is
            // logged in here.
            conf = KomTest.CreateConference(writer, reader);
            reader.DisconnectServer(true);
        }

        MainForm Open()
        {
            return KomTest.OpenMainForm(kom.InfoFor(readerName, "pw"));
        }

        static ToolStripMenuItem MenuItem(MainForm form, string text)
        {
            // Items are found by their shown text, including the & mnemonic, so the tests click
            // the same items a user would.
            var commands = (ToolStripMenuItem)form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "&Commands");
            return commands.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
        }

        [Fact]
        public void SpaceReadsTheUnreadTextsInOrderAndMarksThemRead()
        {
            uint first = KomTest.Write(writer, conf, "First\nbody one");
            uint second = KomTest.Write(writer, conf, "Second\nbody two");
            uint comment = KomTest.Write(writer, conf, "Re: First\na comment", first);
            using (var form = Open())
            {
                var view = form.ActiveServerView;
                // Waits until the conference shows "3" unread, meaning all three texts are known
                // to the view.
                Assert.True(TestEnvironment.WaitFor(() => view.ShownConferences.Any(c => c.Key == conf && c.Value == "3")));
                var readNext = MenuItem(form, "Read next");
                // The first Read next only enters the conference. Texts follow on the later
                // clicks.
                readNext.PerformClick();
                Assert.True(TestEnvironment.WaitFor(() => view.Server.CurrentConferenceNo == conf));
                // The comment to first is read right after it and before second, although second
                // was written earlier.
                foreach (uint expected in new[] { first, comment, second })
                {
                    readNext.PerformClick();
                    Assert.Equal(expected, view.CurrentTextNo);
                    // Marking a text read happens in the background, so events are pumped until it
                    // is read before the next click.
                    while (!view.Server.MemberConferences[conf].IsTextRead(expected))
                        Application.DoEvents();
                }
                // Back and Forward walk the reading history: from second back to comment, then
                // forward to second again.
                MenuItem(form, "Back").PerformClick();
                Assert.Equal(comment, view.CurrentTextNo);
                MenuItem(form, "Forward").PerformClick();
                Assert.Equal(second, view.CurrentTextNo);
                // Opens the NumericInput dialog, enters the asked number and accepts it.
                System.Action<uint> review = asked =>
                {
                    MenuItem(form, "Review text").PerformClick();
                    var input = Application.OpenForms.OfType<NumericInput>().Single();
                    input.Controls.OfType<NumericUpDown>().Single().Value = asked;
                    input.AcceptButton.PerformClick();
                };
                // A nonexistent number shows the error status and leaves the current text
                // unchanged.
                review(999999);
                Assert.True(TestEnvironment.WaitFor(() => view.Status == "no such text"), view.Status);
                Assert.Equal(second, view.CurrentTextNo);
                review(first);
                Assert.True(TestEnvironment.WaitFor(() => view.CurrentTextNo == first));
                // A reviewed text joins the history, so Back returns from first to second.
                MenuItem(form, "Back").PerformClick();
                Assert.Equal(second, view.CurrentTextNo);
            }
            // A new login sees zero unread, so the read marks reached the server and were not kept
            // only in the view.
            var again = kom.Login(readerName, "pw");
            Assert.True(TestEnvironment.WaitFor(() => again.UnreadLoaded));
            Assert.Equal(0, again.MemberConferences[conf].UnreadCount);
        }

        [Fact]
        public void ACommandTellsTheServerThatTheUserIsActive()
        {
            using (var form = Open())
            {
                uint me = form.ActiveServerView.Server.MyNumber;
                MenuItem(form, "Read next").PerformClick();
                // Polls who-is-on until the reader's session has user_active_used set, which
                // follows from running a command.
                Assert.True(TestEnvironment.WaitFor(() => KomTest.Call(writer, new who_is_on_dynamic_9 { want_visible = true, want_invisible = true, active_last = 0 })
                    .response.Any(s => s.person == me && s.flags.user_active_used)));
            }
        }

        [Fact]
        public void ContextMenusRunTheCommandsOnTheirConferenceAndText()
        {
            uint text = KomTest.Write(writer, conf, "Hello\nworld");
            using (var form = Open())
            {
                var view = form.ActiveServerView;
                // The conference menu is opened for conf, and its items act on that conference.
                form.ShowConfContextMenu(view, System.Drawing.Point.Empty, conf, true);
                var setAllRead = form.confContextMenu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Set all read");
                setAllRead.PerformClick();
                Assert.True(TestEnvironment.WaitFor(() => view.Server.MemberConferences[conf].UnreadCount == 0));

                form.ShowTextContextMenu(view, System.Drawing.Point.Empty, text, false);
                // The text number the menu acts on is kept in its Tag.
                Assert.Equal(text, (uint)form.textContextMenu.Tag);
                // Mark as unread brings the count back from 0 to 1.
                form.textContextMenu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Mark as unread").PerformClick();
                Assert.True(TestEnvironment.WaitFor(() => view.Server.MemberConferences[conf].UnreadCount == 1));
                form.textContextMenu.Close();
            }
        }

        [Fact]
        public void MinibufferCompletesAPartialCommandName()
        {
            using (var form = Open())
            {
                var picker = form.Controls.OfType<CommandPicker>().Single();
                form.ShowMinibuffer();
                // Setting Text triggers completion. "go con" matches a single command, so it is
                // replaced by the full name and validated. "rev" matches more than one command, so
                // it only grows to something starting with "Review " and stays unvalidated.
                picker.Text = "go con";
                Assert.Equal("Go to conference", picker.Text);
                Assert.True(picker.IsAllValidated);
                picker.Text = "";
                picker.Text = "rev";
                Assert.StartsWith("Review ", picker.Text);
                Assert.False(picker.IsAllValidated);

                // Backspace after a completion to one command (no new lookup), then a right-click: that command is offered
                picker.Text = "";
                picker.Text = "go con";
                // OnKeyDown is protected, so reflection is used to deliver the Backspace key event
                // a user would type.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(picker, new object[] { new KeyEventArgs(Keys.Back) });
                picker.Text = "Go to conferenc";
                picker.ContextMenuStrip.Show(picker, System.Drawing.Point.Empty);
                // After the backspace, the context menu offers just the one completed command.
                Assert.Equal(new[] { "Go to conference" }, picker.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
                picker.ContextMenuStrip.Close();
            }
        }
    }
}
