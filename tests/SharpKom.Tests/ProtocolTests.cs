using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Types;
using Xunit;

namespace SharpKom.Tests
{
    /// <summary>The Protocol A library against a private lyskomd.</summary>
    [Collection("LysKOM server")]
    public class ProtocolTests
    {
        readonly LysKomServerFixture kom;

        public ProtocolTests(LysKomServerFixture kom)
        {
            this.kom = kom;
        }

        static string Unique()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// Waits up to 10 s for Complete and fails on any lookup error.
        /// </summary>
        static ARRAY<Conf_Z_Info_7> Lookup(Server.Server server, NameLookup.LookupTypes type, string text, bool persons, bool confs)
        {
            var lookup = NameLookup.CreateLookup(type);
            lookup.Lookup = text;
            lookup.WantPers = persons;
            lookup.WantConfs = confs;
            var done = new ManualResetEvent(false);
            // The handler is attached before Send, so a quick completion is not missed.
            lookup.Complete += delegate { done.Set(); };
            lookup.Send(server);
            Assert.True(done.WaitOne(10000));
            Assert.False(lookup.Error.isError);
            return lookup.Response;
        }

        [Fact]
        public void LogsInByNameAndByNumber()
        {
            // Lower case and only part of the name still find person 5.
            var byName = kom.Login("administrator");
            Assert.Equal(LysKomServerFixture.AdminNumber, byName.MyNumber);
            Assert.Equal(LysKomServerFixture.AdminName, byName.MyName);
            Assert.True(byName.ServerProtocolVersion >= 10);
            // A string of digits logs in by number.
            Assert.Equal(LysKomServerFixture.AdminName, kom.Login("5").MyName);
        }

        [Fact]
        public void WrongPasswordGivesTheServersError()
        {
            var e = Assert.Throws<LysKomException>(() => kom.Login("5", "wrong"));
            // The message is the server's error text.
            Assert.Equal("invalid password", e.Message);
            Assert.Equal(Request.Error.Lyskom_Error_Codes.INVALID_PASSWORD, e.Error.ErrorCodeAsEnum);
        }

        [Fact]
        public void NewUserIsCreatedAndLoggedIn()
        {
            string name = "New User " + Unique();
            var info = kom.InfoFor(name, "secret");
            info.CreateNewUser = true;
            var server = new Server.Server(info);
            var states = new List<Connection.StateValue>();
            server.StateChanged += states.Add;
            server.Connect();
            server.Login();
            // New persons are numbered after those already in the database.
            Assert.True(server.MyNumber > LysKomServerFixture.AdminNumber);
            Assert.Equal(name, server.MyName);
            server.DisconnectServer(true);
            // The exact sequence, with no state repeated or skipped.
            Assert.Equal(new[] { Connection.StateValue.CONNECTING, Connection.StateValue.CONNECTED,
                Connection.StateValue.CONNECTED_LOGGED_IN, Connection.StateValue.DISCONNECTED }, states.ToArray());
            // The person is stored and can log in again on a new connection.
            Assert.Equal(server.MyNumber, kom.Login(name, "secret").MyNumber);
        }

        [Fact]
        public void ConferenceStatusIsDecoded()
        {
            var server = kom.Login("5");
            Conference_10 conf = KomTest.Call(server, new get_conf_stat_10 { conf_no = LysKomServerFixture.AdminNumber }).response;
            Assert.Equal(LysKomServerFixture.AdminName, (string)conf.name);
            Assert.True(conf.type.letterbox);
            Assert.False(conf.type.secret);
            Assert.Equal(LysKomServerFixture.AdminNumber, (uint)conf.supervisor);
            // The conversion depends on the protocol version.
            Assert.InRange(Conversions.ToDateTime(conf.creation_time, server.ServerProtocolVersion), new DateTime(1990, 1, 1), DateTime.Now);
            Assert.NotNull(conf.aux_items);
        }

        [Fact]
        public void TextStatusWithMiscInfoAndAuxItemsIsDecoded()
        {
            var server = kom.Login("5");
            const string body = "Subject\nBody with å, ä and ö";
            var create = KomTest.Call(server, new create_text_10
            {
                text = body,
                misc_info = new List<Misc_Info_1>
                {
                    new Misc_Info_1 { Item = new Misc_Info_1.recipient { Item = 4u } },
                    new Misc_Info_1 { Item = new Misc_Info_1.cc_recipient { Item = LysKomServerFixture.AdminNumber } },
                },
                aux_items = new List<Aux_Item_Input_10>
                {
                    new Aux_Item_Input_10 { TagAsEnum = Aux_Item_Tags.content_type, data = "text/plain", flags = new Aux_Item_Flags_10() },
                },
            });
            uint textNo = create.response;
            Text_Stat_10 stat = KomTest.Call(server, new get_text_stat_10 { text_no = textNo }).response;
            Assert.Equal(LysKomServerFixture.AdminNumber, (uint)stat.author);
            // å, ä and ö count one each, so this holds only while the text is sent one byte per
            // character.
            Assert.Equal(body.Length, (int)stat.no_of_chars);
            var groups = MiscInfoGroups.GetGroups(stat.misc_info).ToList();
            // The recipient and the cc recipient each form their own group.
            Assert.Equal(2, groups.Count);
            Assert.Equal(4u, (uint)((Misc_Info_1.IRecipientish)groups[0].Items[0].Item).Item);
            // The server adds the text's local number right after its recipient.
            Assert.IsType<Misc_Info_1.local_no>(groups[0].Items[1].Item);
            Assert.IsType<Misc_Info_1.cc_recipient>(groups[1].Items[0].Item);
            Aux_Item_10 aux = Assert.Single(stat.aux_items);
            Assert.Equal(Aux_Item_Tags.content_type, aux.TagAsEnum);
            Assert.Equal("text/plain", (string)aux.data);
            Assert.Equal(LysKomServerFixture.AdminNumber, (uint)aux.creator);
            // The text comes back intact, non-ASCII letters included.
            Assert.Equal(body, (string)KomTest.Call(server, new get_text_1 { text = textNo }).response);
        }

        [Fact]
        public void ArrayReplyIsDecoded()
        {
            var server = kom.Login("5");
            var sessions = KomTest.Call(server, new who_is_on_dynamic_9 { want_visible = true, want_invisible = true, active_last = 0 }).response;
            Assert.True(sessions.Valid);
            // The declared length matches the number of elements actually decoded.
            Assert.Equal(sessions.Length, sessions.Count());
            var admin = sessions.First(s => s.person == LysKomServerFixture.AdminNumber);
            // The client name and version set at login are what the server reports for this
            // session.
            Assert.Equal(Server.Server.client_name, KomTest.Call(server, new get_client_name_6 { session = admin.session }).response.ToString());
            Assert.Equal(Server.Server.client_version, KomTest.Call(server, new get_client_version_6 { session = admin.session }).response.ToString());
        }

        [Fact]
        public void AsyncMessageArrivesWhileARequestIsPending()
        {
            var server = new Server.Server(kom.InfoFor("5", LysKomServerFixture.AdminPassword));
            server.Connect();
            var logins = new List<uint>();
            bool beforeLoginReply = false;
            server.AsyncHandler.async_login_1 += message =>
            {
                lock (logins)
                {
                    logins.Add(message.pers_no);
                    // MyNumber is still 0 until the login reply is handled, so this records a
                    // message that came before it.
                    beforeLoginReply |= message.pers_no == LysKomServerFixture.AdminNumber && server.MyNumber == 0;
                }
            };
            // lyskomd tells every session about a login, this one too, before it answers the login call.
            server.Login();
            Assert.True(beforeLoginReply);
            // A login by another session, after this one, is reported too.
            uint other = kom.CreatePerson("Other " + Unique(), "pw");
            Assert.True(TestEnvironment.WaitFor(() => { lock (logins) return logins.Contains(other); }));
            // An asynchronous message whose string holds line ends and digits (send-message, 12) is read whole.
            KomTest.Call(server, new accept_async_80 { request_list = new INT32[] { 9, 12 } });
            // After its line end the text reads like another asynchronous message naming person 4.
            // If the reader split the string there, 4 would appear in logins.
            KomTest.Call(server, new send_message_1 { recipient = LysKomServerFixture.AdminNumber, message = "Hi\n:2 9 4 77\n" });
            // A reply arriving after the message shows the stream is still in step, and replies
            // come in order, so the message has been read by then.
            Assert.Equal(LysKomServerFixture.AdminName, (string)KomTest.Call(server, new get_uconf_stat_8 { conference = LysKomServerFixture.AdminNumber }).response.name);
            lock (logins)
                Assert.DoesNotContain(4u, logins);
            server.DisconnectServer(true);
        }

        [Fact]
        public void NameLookupCompletesNamesAndNumbers()
        {
            var server = kom.Login("5");
            // "adm" matches only the admin among persons.
            Assert.Equal(LysKomServerFixture.AdminNumber, (uint)Assert.Single(Lookup(server, NameLookup.LookupTypes.KomCompl, "adm", true, false)).conf_no);
            var confs = Lookup(server, NameLookup.LookupTypes.Auto, "pres", false, true);
            // In this database "pres" matches conferences 1 and 2, and no person, as the next line
            // checks.
            Assert.Equal(new[] { 1u, 2u }, confs.Select(c => (uint)c.conf_no).OrderBy(n => n));
            Assert.Empty(Lookup(server, NameLookup.LookupTypes.KomCompl, "pres", true, false));
            // A number as text is looked up as a number.
            var byNumber = Assert.Single(Lookup(server, NameLookup.LookupTypes.Unknown, "4", true, true));
            Assert.Equal("News about LysKOM", (string)byNumber.name);
            // Resolves the full name of conference 4, as found by number above.
            Assert.Equal(4u, (uint)server.GetConfInfo("News about LysKOM").conf_no);
        }
    }
}
