/*
 * Tests the per-server settings held in the user area. The first test opens the Options dialog
 * pages for a fresh person, adds a friend, names mark type 42 and presses OK. It checks the saved
 * block on the same connection and after a new login, and that the user-area text has the
 * user-area content type and no recipient. The second test writes an idiot list, the skip flag and
 * an auto-review mark type straight into the user area. It then reads with Space in a new main
 * window to see the idiot's text skipped and the marked text reviewed after the unread ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FirefoxDialog;
using SharpKom.GUI;
using SharpKom.Requests;
using SharpKom.Types;
using Xunit;

namespace SharpKom.Tests
{
    /// <summary>The per-server settings pages in the Options dialog, saved in the user area on a private lyskomd.</summary>
    [Collection("LysKOM server")]
    public class SettingsPagesTests
    {
        readonly LysKomServerFixture kom;

        public SettingsPagesTests(LysKomServerFixture kom)
        {
            this.kom = kom;
            TestEnvironment.UseFreshPreferences();
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void FriendAndMarkTypeNameAddedOnThePagesAreOnTheServerAfterOkAndAfterLoggingInAgain()
        {
            string name = KomTest.UniqueName("Settings");
            uint friend = kom.CreatePerson(KomTest.UniqueName("Friend"), "pw");
            kom.CreatePerson(name, "pw");
            var server = kom.Login(name, "pw");
            string status = null;
            using (var dialog = new PageDialog())
            {
                // Adds this server's pages to the dialog, and passes the save status to the
                // callback.
                MainForm.AddServerPages(dialog, server, s => status = s);
                dialog.Show();
                // The dialog's list box names each page by server name and page title.
                Assert.Contains(server.ServerName + ": Friends and idiots", dialog.Controls.OfType<ListBox>().Single().Items.Cast<string>());
                var friends = dialog.Pages.OfType<PageServerFriendsidiots>().Single();
                dialog.ShowPage(dialog.Pages.IndexOf(friends));
                var picker = Find<ConferencePicker>(friends, "FriendsPicker");
                picker.Conference = friend;
                Assert.True(TestEnvironment.WaitFor(() => picker.IsAllValidated));
                Find<Button>(friends, "btnAddFriend").PerformClick();

                var marks = dialog.Pages.OfType<PageServerMarktypes>().Single();
                dialog.ShowPage(dialog.Pages.IndexOf(marks));
                // Index 42 selects mark type 42, whose name the StringInput dialog then sets.
                Find<CheckedListBox>(marks, "listAutoReviewMarkTypes").SelectedIndex = 42;
                Find<Button>(marks, "btnEditTypeNames").PerformClick();
                var input = Application.OpenForms.OfType<StringInput>().Single();
                input.Controls.OfType<TextBox>().Single().Text = "Todo";
                input.AcceptButton.PerformClick();

                dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                // Saving after OK runs in the background. The status callback marks when it is
                // done.
                Assert.True(TestEnvironment.WaitFor(() => status != null));
            }
            Assert.Equal("The settings are saved on localhost.", status);
            // Friends are stored as ints, so the person number is cast before comparing.
            Assert.Equal(new[] { (int)friend }, server.CurrentUserArea.SharpKomBlock.kom_friends__OrDefault());

            var again = kom.Login(name, "pw");
            Assert.Equal(new[] { (int)friend }, again.CurrentUserArea.SharpKomBlock.kom_friends__OrDefault());
            Assert.True(again.CurrentUserAreaCache.IsFriend(friend));
            Assert.Equal("Todo (42)", again.CurrentUserArea.SharpKomBlock.GetMarkTypeDisplayString(42));

            // The person's user_area field is the number of the text that holds the user area.
            uint textNo = KomTest.Call(again, new get_person_stat_1 { pers_no = again.MyNumber }).response.user_area;
            var stat = KomTest.Call(again, new get_text_stat_10 { text_no = textNo }).response;
            Assert.Equal("x-kom/user-area", (string)stat.aux_items.Single(a => (uint)a.tag == (uint)Aux_Item_Tags.content_type).data);
            // No misc item is of a recipient-like type, so the user-area text is addressed to no
            // conference.
            Assert.DoesNotContain(stat.misc_info, m => m.Item is Misc_Info_1.IRecipientish);
        }

        [Fact]
        public void SpaceSkipsTextsByIdiotsWhenSetAndThenReviewsTextsOfAutoReviewedMarkTypes()
        {
            string readerName = KomTest.UniqueName("Reader"), idiotName = KomTest.UniqueName("Idiot");
            kom.CreatePerson(readerName, "pw");
            uint idiot = kom.CreatePerson(idiotName, "pw");
            var reader = kom.Login(readerName, "pw");
            var admin = kom.Login(LysKomServerFixture.AdminName);
            uint conf = KomTest.CreateConference(admin, reader);
            uint byIdiot = KomTest.Write(kom.Login(idiotName, "pw"), conf, "Idiocy\nbody");
            uint sense = KomTest.Write(admin, conf, "Sense\nbody");
            uint plain = KomTest.Write(admin, conf, "Plain\nbody");
            // Type 7 is made auto-reviewed below, and type 8 is not, so only sense should be
            // reviewed.
            KomTest.Call(reader, new mark_text_4 { text = sense, mark_type = (byte)7 });
            KomTest.Call(reader, new mark_text_4 { text = plain, mark_type = (byte)8 });
            var userArea = reader.CurrentUserArea;
            userArea.SharpKomBlock.kom_morons = new List<int> { (int)idiot };
            userArea.SharpKomBlock.skip_texts_by_morons = true;
            userArea.SharpKomBlock.auto_review_mark_types = new List<int> { 7 };
            Request saved = null;
            // The settings are saved from a separate connection before the GUI logs in, so the GUI
            // has to load them from the server.
            reader.SaveUserArea(userArea, r => saved = r);
            Assert.True(TestEnvironment.WaitFor(() => saved != null) && !saved.error.isError);
            reader.DisconnectServer(true);

            using (var form = new MainForm())
            {
                form.Show();
                form.AddServerView(kom.InfoFor(readerName, "pw"));
                Assert.True(TestEnvironment.WaitFor(() => form.ActiveServerView != null && form.ActiveServerView.Server.UnreadLoaded));
                var view = form.ActiveServerView;
                // The first Space enters conf. The second shows sense, because byIdiot, the oldest
                // unread text, is skipped.
                view.ProcessSpace();
                Assert.True(TestEnvironment.WaitFor(() => view.Server.CurrentConferenceNo == conf));
                view.ProcessSpace();
                Assert.True(TestEnvironment.WaitFor(() => view.CurrentTextNo != 0));
                Assert.Equal(sense, view.CurrentTextNo);
                view.ProcessSpace();
                Assert.True(TestEnvironment.WaitFor(() => view.CurrentTextNo == plain));
                // Zero unread after plain means the skipped idiot text was also marked read.
                Assert.Equal(0, view.Server.MemberConferences[conf].UnreadCount);
                // With nothing unread, Space reviews texts of the auto-reviewed mark types: sense
                // (type 7) but not plain (type 8).
                view.ProcessSpace();
                Assert.True(TestEnvironment.WaitFor(() => view.CurrentTextNo == sense), view.Status);
                Assert.Equal("Reviewing marked text " + sense, view.Status);
                // Once sense has been reviewed, the next Space reports that nothing is unread and
                // leaves sense as the current text.
                view.ProcessSpace();
                Assert.True(TestEnvironment.WaitFor(() => view.Status == "No unread texts."), view.Status);
                Assert.Equal(sense, view.CurrentTextNo);
            }
        }
    }
}
