/*
 * Drives the text info panel of a server view against a private lyskomd fixture and checks every
 * change on the server itself. The constructor resets preferences and logs in an admin session
 * that only sets up texts and reads text status; the panel runs on a second admin login inside a
 * ServerView. Private fields and handlers of the panel are reached through reflection (Field,
 * PressDelete), and each asynchronous effect is awaited with Eventually, which pumps the message
 * loop until the condition holds. Misc and Has bypass the client's cache so assertions see the
 * server's current misc-info.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SharpKom.GUI;
using SharpKom.Requests;
using SharpKom.Types;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace SharpKom.Tests
{
    /// <summary>The text info panel of a server view, driven like a user would, against a private lyskomd.</summary>
    [Collection("LysKOM server")]
    public class TextInfoTests
    {
        /// <summary>
        /// Server fixture shared by the "LysKOM server" collection and handed in through the
        /// constructor by xUnit.
        /// </summary>
        readonly LysKomServerFixture kom;
        /// <summary>
        /// Session used for setup and for reading server state, separate from the session the panel
        /// under test uses.
        /// </summary>
        readonly Server.Server admin;

        public TextInfoTests(LysKomServerFixture kom)
        {
            this.kom = kom;
            TestEnvironment.UseFreshPreferences();
            admin = kom.Login(LysKomServerFixture.AdminName);
        }

        static void Eventually(Func<bool> condition, string what)
        {
            // The description names the condition in the failure message when the wait times out.
            Assert.True(TestEnvironment.WaitFor(condition), what);
        }

        static T Field<T>(object owner, string name)
        {
            // Reads a private instance field by name; a wrong name gives a null FieldInfo and the
            // call throws.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Selects the row of the list whose Tag is the number and presses Delete on it.</summary>
        static void PressDelete(TextInfoControl panel, string list, uint tag)
        {
            var view = Field<ListView>(panel, list);
            // Exactly one row must carry the number as its Tag; Tag is unboxed as uint, so any
            // other stored type throws.
            view.Items.Cast<ListViewItem>().Single(i => (uint)i.Tag == tag).Selected = true;
            // Calls the list's private handler, named after the list plus _KeyUp, directly, with
            // the list as sender and a Delete key.
            panel.GetType().GetMethod(list + "_KeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { view, new KeyEventArgs(Keys.Delete) });
        }

        static bool Lists(TextInfoControl panel, string list, uint tag)
        {
            return Field<ListView>(panel, list).Items.Cast<ListViewItem>().Any(i => (uint)i.Tag == tag);
        }

        /// <summary>Shows a tab of the panel: only a control in view can be clicked.</summary>
        static void ShowTab(TextInfoControl panel, string tab)
        {
            Field<TabControl>(panel, "tabControl1").SelectedTab = Field<TabPage>(panel, tab);
        }

        static void Pick(TextInfoControl panel, string picker, uint conf)
        {
            var confPicker = Field<ConferencePicker>(panel, picker);
            // Setting the number starts validation; waiting until the picker reports everything
            // valid means a following Add click uses this conference.
            confPicker.Conference = conf;
            Eventually(() => confPicker.IsAllValidated, picker);
        }

        /// <summary>The text's misc-info items as the server has them now.</summary>
        Misc_Info_1[] Misc(uint textNo)
        {
            var request = new get_text_stat_10 { text_no = textNo };
            // The status is fetched fresh instead of from the cache, because the test polls for
            // changes the panel has just made.
            request.Info.FlushCache = true;
            return KomTest.Call(admin, request).response.misc_info.ToArray();
        }

        bool Has<T>(uint textNo, uint item)
        {
            // Matches the misc-info kind by type and compares the number in its Item property as
            // strings, so it works whatever numeric type that property has.
            return Misc(textNo).Any(m => m.Item is T && m.Item.GetType().GetProperty("Item").GetValue(m.Item).ToString() == item.ToString());
        }

        /// <summary>A server view of its own connection (shown), with the text info panel open on the text.</summary>
        static TextInfoControl OpenPanel(MainForm mainForm, ServerView serverView, uint textNo)
        {
            mainForm.Show();
            // Docking the view as a document gives the panel a visible host inside the main form.
            serverView.Show(mainForm.dockPanel, DockState.Document);
            serverView.ToggleTextInfo(textNo);
            var panel = Field<TextInfoControl>(serverView, "textInfo");
            // The recipients list fills once the text status arrives; every text written here has
            // a recipient, so a non-empty list means the panel has loaded.
            Eventually(() => Field<ListView>(panel, "lstRcpt").Items.Count > 0, "panel loaded");
            return panel;
        }

        [Fact]
        public void RecipientAndCommentLinkAddedAndRemovedInThePanelChangeTheTextOnTheServer()
        {
            uint conf = KomTest.CreateConference(admin, admin), other = KomTest.CreateConference(admin);
            uint text = KomTest.Write(admin, conf, "Subject\nBody"), comment = KomTest.Write(admin, conf, "Another\nBody");
            using (var mainForm = new MainForm())
            {
                // A second login gives the panel its own connection, apart from the admin session
                // used for checking.
                var serverView = new ServerView(mainForm, kom.Login(LysKomServerFixture.AdminName));
                var panel = OpenPanel(mainForm, serverView, text);

                Pick(panel, "confPicker", other);
                Field<Button>(panel, "addTextCC").PerformClick();
                // The server gets the cc first and the panel's list refreshes afterwards, so both
                // are awaited separately.
                Eventually(() => Has<Misc_Info_1.cc_recipient>(text, other), "cc added on the server");
                Eventually(() => Lists(panel, "lstRcpt", other), "cc listed");
                PressDelete(panel, "lstRcpt", other);
                Eventually(() => !Has<Misc_Info_1.cc_recipient>(text, other), "cc removed on the server");
                Eventually(() => !Lists(panel, "lstRcpt", other), "cc no longer listed");
                // Removing the cc must leave the original recipient in place.
                Assert.True(Has<Misc_Info_1.recipient>(text, conf));

                ShowTab(panel, "tabPage2");
                // The comment's number goes into the numeric field on the comments tab, which was
                // shown first so its button can be clicked.
                Field<NumericUpDown>(panel, "numTextNo").Value = comment;
                Field<Button>(panel, "btnAddComment").PerformClick();
                // A comment link is stored on both texts: comment_to on the comment and
                // commented_in on the commented text.
                Eventually(() => Has<Misc_Info_1.comment_to>(comment, text) && Has<Misc_Info_1.commented_in>(text, comment), "link added both ways");
                Eventually(() => Lists(panel, "lstComments", comment), "comment listed");
                PressDelete(panel, "lstComments", comment);
                Eventually(() => !Has<Misc_Info_1.comment_to>(comment, text) && !Has<Misc_Info_1.commented_in>(text, comment), "link removed both ways");
                Eventually(() => !Lists(panel, "lstComments", comment), "comment no longer listed");

                serverView.Close();
                // Closing the view must leave no text-related entry behind in the main form's
                // shared context menu.
                Assert.DoesNotContain(mainForm.textContextMenu.Items.Cast<ToolStripItem>(), i => i.Text.StartsWith("Use this text"));
            }
        }

        [Fact]
        public void ThreadManagementAddsTheConferenceToEveryTextOfTheThreadAfterYes()
        {
            uint conf = KomTest.CreateConference(admin, admin), added = KomTest.CreateConference(admin);
            uint root = KomTest.Write(admin, conf, "Root\nBody");
            uint comment = KomTest.Write(admin, conf, "Re: Root\nBody", root);
            uint deeper = KomTest.Write(admin, conf, "Re: Root\nDeeper", comment);
            // The footnote is made with a raw create_text request carrying a recipient and a
            // footnote_to link to the root, so the thread holds a footnote as well as comments.
            uint footnote = KomTest.Call(admin, new create_text_10
            {
                text = "Footnote\nBody",
                misc_info = new[] { new Misc_Info_1 { Item = new Misc_Info_1.recipient { Item = conf } }, new Misc_Info_1 { Item = new Misc_Info_1.footnote_to { Item = root } } },
                aux_items = new Aux_Item_Input_10[0],
            }).response;
            // A text in the same conference but outside the thread; it must not receive the new
            // recipient.
            uint outside = KomTest.Write(admin, conf, "Other\nBody");
            using (var mainForm = new MainForm())
            {
                var serverView = new ServerView(mainForm, kom.Login(LysKomServerFixture.AdminName));
                var panel = OpenPanel(mainForm, serverView, root);
                ShowTab(panel, "tabPage5");
                Pick(panel, "threadConfPicker", added);

                // The confirmation is a modal message box: answer Yes to it from another thread.
                bool answered = false;
                var answerer = new Thread(delegate()
                {
                    // Polls every 10 ms for at most 2000 rounds, about 20 seconds, matching the
                    // wait below; answered ends the loop early.
                    for (int i = 0; i < 2000 && !answered; i++)
                    {
                        Thread.Sleep(10);
                        // ToArray copies the open forms before searching them, and the box is
                        // found by its caption.
                        var box = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => f.Text == "Text tread operation");
                        if (box != null)
                            box.Invoke(new Action(delegate { box.DialogResult = DialogResult.Yes; answered = true; }));
                    }
                });
                answerer.Start();
                // PerformClick stays inside the modal box's message loop until the other thread
                // answers it.
                Field<Button>(panel, "btnThreadAddTo").PerformClick();
                Assert.True(TestEnvironment.WaitFor(() => answered, 20000), "confirmation answered");
                // Every text reached from the root through comment or footnote links must get the
                // conference as recipient.
                Eventually(() => new[] { root, comment, deeper, footnote }.All(t => Has<Misc_Info_1.recipient>(t, added)), "every text of the thread");
                // The unrelated text in the same conference keeps its recipients unchanged.
                Assert.False(Has<Misc_Info_1.recipient>(outside, added));
                Eventually(() => Lists(panel, "lstRcpt", added), "recipient listed");
                serverView.Close();
            }
        }
    }
}
