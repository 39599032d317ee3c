/*
 * Writes texts through the main form's menus and checks the results as the admin session sees them
 * on the server. The constructor makes a writer and a conference through a writer session that it
 * then closes, so every test opens its own form as that writer. Tests predict new text numbers
 * with NextTextNo before sending, then read each text's status with a cache flush to check
 * authors, recipients and the links between texts. Other tests check that a send the server
 * refuses, or one with a recipient that is not validated, leaves the text open and creates no
 * text. The last test drives the debug form that writes a chain of comments.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SharpKom.GUI;
using SharpKom.Server;
using SharpKom.Requests;
using SharpKom.Types;
using Xunit;

namespace SharpKom.Tests
{
    /// <summary>Writing through the commands and NewTextControl's own send pipeline, and EvilSender, on a private lyskomd.</summary>
    [Collection("LysKOM server")]
    public class WriteTests
    {
        readonly LysKomServerFixture kom;
        readonly string writerName = KomTest.UniqueName("Writer");
        /// <summary>
        /// The admin session stays logged in for the life of the instance and serves every check
        /// made on the server.
        /// </summary>
        readonly Server.Server admin;
        readonly uint conf;

        public WriteTests(LysKomServerFixture kom)
        {
            this.kom = kom;
            TestEnvironment.UseFreshPreferences();
            kom.CreatePerson(writerName, "pw");
            var writer = kom.Login(writerName, "pw");
            admin = kom.Login(LysKomServerFixture.AdminName);
            // Uses both sessions to make the test conference; the writer session is closed
            // afterwards, and the form logs in again.
            conf = KomTest.CreateConference(admin, writer);
            writer.DisconnectServer(true);
        }

        MainForm Open()
        {
            return KomTest.OpenMainForm(kom.InfoFor(writerName, "pw"));
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches every descendant; Single throws if the name matches no control or more than
            // one.
            return (T)parent.Controls.Find(name, true).Single();
        }

        static IEnumerable<Control> All(Control parent)
        {
            // Depth-first walk over all descendants, with each control before its children.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        static NewTextControl Writing(ServerView view)
        {
            // The text being written is the NewTextControl on the selected tab of the view's
            // writing area.
            return view.NewTextControls.Controls.OfType<TabControl>().Single().SelectedTab.Controls.OfType<NewTextControl>().Single();
        }

        static void Click(ContextMenuStrip menu, string text)
        {
            menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == text).PerformClick();
            // Closes the context menu that was shown for the click.
            menu.Close();
        }

        uint NextTextNo()
        {
            // The number the server will give the next new text, used to predict text numbers and
            // to check that no text was created.
            return KomTest.Call(admin, new first_unused_text_no_11()).response;
        }

        /// <summary>Waits for the recipients (and subject) the control fills in, writes the body, sends and waits for the tab to close.</summary>
        static void WriteAndSend(ServerView view, string subject, string body, uint recipient)
        {
            var control = Writing(view);
            var pickers = All(control).OfType<ConferencePickers>().Single();
            var txtSubject = Find<TextBox>(control, "txtSubject");
            // as a user would: once the names, the subject and the commented text's author are shown (a reply that
            // comes while Send waits for the MOTD check would wait for the UI thread: ConferencePicker and NewTextControl Invoke)
            var label = Find<Label>(control, "lblFootnoteOrTextName");
            // Every recipient row must be empty (conference 0) or non-empty and fully validated.
            // With no subject given (comment or footnote), the control must also have filled in
            // the subject and the "by" label.
            Assert.True(TestEnvironment.WaitFor(() => pickers.Conferences.Any(r => r.confNo == recipient) && Find<Button>(control, "btnSend").Enabled
                && pickers.Controls.OfType<RcptPicker>().All(r => r.Picker.Conference == 0 || r.Picker.IsAllValidated && !r.Picker.IsEmpty)
                && (subject != null || txtSubject.Text.Length > 0 && label.Text.Contains(" by "))));
            if (subject != null)
                txtSubject.Text = subject;
            Find<Control>(control, "txtArticle").Text = body;
            Find<Button>(control, "btnSend").PerformClick();
            // The text was sent once its tab page has left the tab control and the writing area is
            // hidden.
            Assert.True(TestEnvironment.WaitFor(() => control.Parent.Parent == null && !view.NewTextControls.Visible));
        }

        Text_Stat_10 Stat(uint textNo)
        {
            var request = new get_text_stat_10 { text_no = textNo };
            // Flushing makes the admin read the status again, since links such as commented_in are
            // added to a text after it was first fetched.
            request.Info.FlushCache = true;
            return KomTest.Call(admin, request).response;
        }

        [Fact]
        public void ATextACommentAndAFootnoteLandWithTheirRecipientsAndLinks()
        {
            using (var form = Open())
            {
                var view = form.ActiveServerView;
                uint text = NextTextNo();
                form.ShowConfContextMenu(view, System.Drawing.Point.Empty, conf, true);
                Click(form.confContextMenu, "Write a text");
                WriteAndSend(view, "Hello", "A first text", conf);
                var stat = Stat(text);
                Assert.Equal(view.Server.MyNumber, (uint)stat.author);
                // The first misc-info items of a new text are its recipients; only the conference
                // picked from the menu is expected.
                Assert.Equal(new[] { conf }, stat.misc_info.Select(m => m.Item).OfType<Misc_Info_1.recipient>().Select(r => (uint)r.Item));
                // The stored text is the subject line, a newline and the body.
                Assert.Equal("Hello\nA first text", (string)KomTest.Call(admin, new get_text_1 { text = text, start_char = 0, end_char = 1000 }).response);

                uint comment = NextTextNo();
                form.ShowTextContextMenu(view, System.Drawing.Point.Empty, text, false);
                Click(form.textContextMenu, "Comment");
                WriteAndSend(view, null, "I agree", conf);
                stat = Stat(comment);
                Assert.Equal(new[] { conf }, stat.misc_info.Select(m => m.Item).OfType<Misc_Info_1.recipient>().Select(r => (uint)r.Item));
                Assert.Equal(new[] { text }, stat.misc_info.Select(m => m.Item).OfType<Misc_Info_1.comment_to>().Select(c => (uint)c.Item));
                // The comment's subject was filled in from the commented text, so its first line
                // is "Hello".
                Assert.StartsWith("Hello\n", (string)KomTest.Call(admin, new get_text_1 { text = comment, start_char = 0, end_char = 1000 }).response);

                uint footnote = NextTextNo();
                form.ShowTextContextMenu(view, System.Drawing.Point.Empty, text, false);
                Click(form.textContextMenu, "Footnote");
                WriteAndSend(view, null, "A footnote", conf);
                stat = Stat(footnote);
                Assert.Equal(new[] { conf }, stat.misc_info.Select(m => m.Item).OfType<Misc_Info_1.recipient>().Select(r => (uint)r.Item));
                Assert.Equal(new[] { text }, stat.misc_info.Select(m => m.Item).OfType<Misc_Info_1.footnote_to>().Select(c => (uint)c.Item));
                // Reads the original text again: the server has added commented_in and
                // footnoted_in links pointing back to the comment and the footnote.
                var links = Stat(text).misc_info.Select(m => m.Item).ToList();
                Assert.Contains(links, m => m is Misc_Info_1.commented_in && (uint)((Misc_Info_1.commented_in)m).Item == comment);
                Assert.Contains(links, m => m is Misc_Info_1.footnoted_in && (uint)((Misc_Info_1.footnoted_in)m).Item == footnote);
            }
        }

        [Fact]
        public void ACommentToATextThatCannotBeReadShowsTheServersRefusal()
        {
            // rd_prot makes the conference closed to non-members, so the writer cannot read texts
            // in it.
            uint closed = KomTest.Call(admin, new create_conf_10 { name = KomTest.UniqueName("Closed"), type = new Extended_Conf_Type_1 { rd_prot = true } }).response;
            // The admin writes the text in the closed conference.
            uint hidden = KomTest.Write(admin, closed, "Hidden\nnot for the writer");
            using (var form = Open())
            {
                var view = form.ActiveServerView;
                uint next = NextTextNo();
                form.ShowTextContextMenu(view, System.Drawing.Point.Empty, hidden, false);
                Click(form.textContextMenu, "Comment");
                var control = Writing(view);
                var pickers = All(control).OfType<ConferencePickers>().Single();
                // The writer cannot read the hidden text's recipients, so the recipient is set
                // here.
                pickers.Conferences = new[] { new RcptPicker.Recipient { confNo = conf, type = RcptPicker.RcptType.To } };
                Assert.True(TestEnvironment.WaitFor(() => pickers.IsAllValidated && Find<Button>(control, "btnSend").Enabled));
                TestEnvironment.WaitFor(() => false, 1000); // as a user writes: the lookups for the commented text have failed by then
                Find<TextBox>(control, "txtSubject").Text = "Re: Hidden";
                Find<Control>(control, "txtArticle").Text = "a comment";

                // the server's refusal comes in a message box on the UI thread: read it and close it
                string message = null;
                // A Windows Forms timer ticks on the UI thread, so it keeps running while the
                // modal message box is shown.
                var closer = new Timer { Interval = 50 };
                closer.Tick += delegate
                {
                    // The message box is found by its type name, and its text is read from a
                    // non-public field through reflection.
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (box == null)
                        return;
                    message = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                    box.Close();
                };
                closer.Start();
                Find<Button>(control, "btnSend").PerformClick();
                // The subject becoming editable again shows the control unlocked itself after the
                // refusal.
                Assert.True(TestEnvironment.WaitFor(() => message != null && !Find<TextBox>(control, "txtSubject").ReadOnly));
                closer.Dispose();
                // The shown message must be the client's text for NO_SUCH_TEXT with the hidden
                // text's number.
                Assert.Equal(Errors.ErrorMessage(new Request.Error((int)Request.Error.Lyskom_Error_Codes.NO_SUCH_TEXT, (int)hidden)), message);
                // An unchanged next text number shows that nothing was created.
                Assert.Equal(next, NextTextNo());
            }
        }

        [Fact]
        public void SendingWithARecipientNotValidatedIsRefused()
        {
            using (var form = Open())
            {
                var view = form.ActiveServerView;
                uint next = NextTextNo();
                view.CreateNewText(conf);
                var control = Writing(view);
                var pickers = All(control).OfType<ConferencePickers>().Single();
                Assert.True(TestEnvironment.WaitFor(() => pickers.IsAllValidated && Find<Button>(control, "btnSend").Enabled));
                // The last recipient row is the empty one where a user types a new name.
                var typed = pickers.Controls.OfType<RcptPicker>().Last().Picker;
                typed.Text = "Nobody at all here";
                // Coral is the background the picker gives a name that matches no conference.
                Assert.True(TestEnvironment.WaitFor(() => typed.BackColor == System.Drawing.Color.Coral));
                Assert.False(pickers.IsAllValidated);
                Assert.False(Find<Button>(control, "btnSend").Enabled);
                Find<TextBox>(control, "txtSubject").Text = "Refused";
                Find<Control>(control, "txtArticle").Text = "never sent";
                // Calls SendText directly, because the disabled button cannot be clicked.
                control.SendText();
                // A fixed half-second wait, since there is nothing to wait for if the send is
                // refused.
                TestEnvironment.WaitFor(() => false, 500);
                Assert.False(Find<TextBox>(control, "txtSubject").ReadOnly);
                Assert.Equal(next, NextTextNo());
            }
        }

        [Fact]
        public void EvilSenderSendsAChainOfComments()
        {
            using (var form = Open())
            {
                uint root = NextTextNo();
                // The command is found by its menu text, and the EvilSender form it opens is then
                // found among the open forms.
                form.ExecuteCommand(form.AllCommands.Single(c => c.MenuText == "Flood a conference with texts (debug)"), null);
                var evil = Application.OpenForms.OfType<EvilSender>().Single();
                try
                {
                    Find<ConferencePicker>(evil, "confPicker").Conference = conf;
                    Find<NumericUpDown>(evil, "numCommentTo").Value = 3;
                    // With three texts and one child each, the texts form one chain: each text
                    // after the first comments on the one before.
                    Find<CheckBox>(evil, "chkOneChild").Checked = true;
                    Find<Button>(evil, "btnSend").PerformClick();
                    // Done once the next free number is three past root, that is, once texts root,
                    // root + 1 and root + 2 exist.
                    Assert.True(TestEnvironment.WaitFor(() => NextTextNo() == root + 3));
                    for (uint i = 0; i < 3; i++)
                    {
                        var stat = Stat(root + i);
                        Assert.Equal(new[] { conf }, stat.misc_info.Select(m => m.Item).OfType<Misc_Info_1.recipient>().Select(r => (uint)r.Item));
                        // For example, root + 2 comments on root + 1, while root comments on
                        // nothing.
                        Assert.Equal(i == 0 ? new uint[0] : new[] { root + i - 1 }, stat.misc_info.Select(m => m.Item).OfType<Misc_Info_1.comment_to>().Select(c => (uint)c.Item));
                    }
                }
                finally
                {
                    // Closes the debug form even when an assertion fails.
                    evil.Close();
                }
            }
        }
    }
}
