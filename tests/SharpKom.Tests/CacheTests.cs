using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Server.UserArea;
using SharpKom.Types;
using Xunit;

namespace SharpKom.Tests
{
    /// <summary>The cache and the reading model against a private lyskomd: a writer writes, a reader reads.</summary>
    [Collection("LysKOM server")]
    public class CacheTests
    {
        readonly LysKomServerFixture kom;
        readonly string readerName = "Reader " + Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly Server.Server writer;
        readonly uint conf;

        public CacheTests(LysKomServerFixture kom)
        {
            this.kom = kom;
            kom.CreatePerson(readerName, "pw");
            string writerName = "Writer " + Guid.NewGuid().ToString("N").Substring(0, 8);
            kom.CreatePerson(writerName, "pw");
            writer = kom.Login(writerName, "pw");
            conf = KomTest.Call(writer, new create_conf_10 { name = "Conf " + Guid.NewGuid().ToString("N").Substring(0, 8) }).response;
            Join(writer);
            Join(Login());
        }

        static void Wait(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        void Join(Server.Server server)
        {
            KomTest.Call(server, new add_member_10 { conf_no = conf, pers_no = server.MyNumber, priority = 200, where = 0 });
        }

        /// <summary>The reader, logged in with every membership mapped.</summary>
        Server.Server Login()
        {
            var server = kom.Login(readerName, "pw");
            Wait(() => server.UnreadLoaded);
            return server;
        }

        uint Write(string body, uint commentTo = 0, string contentType = "text/plain")
        {
            return KomTest.Write(writer, conf, body, commentTo, contentType);
        }

        static Cache.Text Complete(Server.Server server, uint textNo)
        {
            Cache.Text text = null;
            var done = new ManualResetEvent(false);
            server.GetCompleteTextAsync(textNo, t => { text = t; done.Set(); });
            Assert.True(done.WaitOne(10000));
            return text;
        }

        [Fact]
        public void UnreadTextsAreCountedAtLogin()
        {
            uint[] texts = { Write("One\n"), Write("Two\n"), Write("Three\n") };
            var server = Login();
            Assert.Equal(3, server.MemberConferences[conf].UnreadCount);
            Assert.Equal(texts, server.MemberConferences[conf].UnreadTexts);
            Assert.Contains(conf, server.UnreadConferences.Select(c => c.ConfNo));
            Assert.Equal(conf, server.UnreadConferences[0].ConfNo);
        }

        [Fact]
        public void CommentsAreReadDepthFirstBeforeTheNextTextInTheConference()
        {
            uint t1 = Write("T1\n"), t2 = Write("T2\n");
            uint c1 = Write("C1\n", t1), c2 = Write("C2\n", t1), cc1 = Write("CC1\n", c1);
            var server = Login();
            var changed = new ManualResetEvent(false);
            server.ChangeConference(conf, r => changed.Set());
            Assert.True(changed.WaitOne(10000));
            Assert.Equal(conf, server.CurrentConferenceNo);
            var order = new List<uint>();
            for (uint next = server.NextUnreadText(); next != 0 && order.Count < 10; next = server.NextUnreadText())
            {
                order.Add(next);
                server.MarkAsRead(next);
                Wait(() => server.NextUnreadText() != next);
            }
            Assert.Equal(new[] { t1, c1, cc1, c2, t2 }, order);
            Assert.Equal(0, server.MemberConferences[conf].UnreadCount);
        }

        [Fact]
        public void MarkingReadAndUnreadReachesTheServer()
        {
            uint t1 = Write("T1\n"), t2 = Write("T2\n");
            var server = Login();
            server.MarkAsRead(t1);
            server.MarkAsRead(t2);
            Wait(() => Login().MemberConferences[conf].UnreadCount == 0);
            server.MarkAsUnread(t2);
            Wait(() => !Login().MemberConferences[conf].IsTextRead(t2));
            Assert.True(Login().MemberConferences[conf].IsTextRead(t1));
        }

        [Fact]
        public void SetUnreadLeavesTheLastTexts()
        {
            uint[] texts = { Write("1\n"), Write("2\n"), Write("3\n"), Write("4\n") };
            var server = Login();
            server.SetUnread(conf, 2, null);
            Wait(() => server.UnreadLoaded && server.MemberConferences[conf].UnreadCount == 2);
            Assert.Equal(texts.Skip(2), server.MemberConferences[conf].UnreadTexts);
            server.SetUnread(conf, 0, null);
            Wait(() => Login().MemberConferences[conf].UnreadCount == 0);
            Assert.DoesNotContain(conf, server.UnreadConferences.Select(c => c.ConfNo));
        }

        [Fact]
        public void SuspendedTextsAreSkippedAndComeBack()
        {
            uint t1 = Write("T1\n"), t2 = Write("T2\n");
            var server = Login();
            server.ChangeConference(conf, null);
            Wait(() => server.CurrentConferenceNo == conf);
            server.SuspendText(t1);
            Assert.True(server.IsTextSuspended(t1));
            Assert.True(Complete(server, t1).Suspended);
            Assert.Equal(t2, server.NextUnreadText());
            Assert.Equal(1, server.MemberConferences[conf].UnreadCount);
            Assert.Equal(2, Login().MemberConferences[conf].UnreadCount);
            server.UnsuspendAll();
            Assert.False(server.IsTextSuspended(t1));
            Assert.Equal(t1, server.NextUnreadText());
            Assert.Equal(2, server.MemberConferences[conf].UnreadCount);
        }

        [Fact]
        public void NewTextRaisesTheCountThroughTheAsyncMessage()
        {
            var server = Login();
            Assert.Equal(0, server.MemberConferences[conf].UnreadCount);
            var changed = new ManualResetEvent(false);
            server.UnreadChanged += delegate { changed.Set(); };
            uint text = Write("News\n");
            Assert.True(changed.WaitOne(10000));
            Wait(() => server.MemberConferences[conf].UnreadCount == 1);
            Assert.False(server.MemberConferences[conf].IsTextRead(text));
            Assert.NotNull(server.CachePeek.TextStatus(text));
        }

        [Fact]
        public void UserAreaIsReadAtLoginAndWhenItChanges()
        {
            var server = Login();
            Assert.Equal("0H", server.CurrentUserArea.ToText());
            var area = new UserArea("7H5Helisp 8Hkom-x \u00e5\u00e4");
            area.SharpKomBlock.kom_friends = new List<int> { 7, 8 };
            uint textNo = KomTest.Call(server, new create_text_10 { text = area.ToText(), misc_info = new[] { new Misc_Info_1 { Item = new Misc_Info_1.recipient { Item = server.MyNumber } } }, aux_items = new Aux_Item_Input_10[0] }).response;
            var updated = new ManualResetEvent(false);
            server.UserAreaUpdated += (sender, e) => updated.Set();
            KomTest.Call(server, new set_user_area_2 { pers_no = server.MyNumber, user_area = textNo });
            Assert.True(updated.WaitOne(10000));
            Assert.Equal(area.ToText(), server.CurrentUserArea.ToText());
            var again = Login();
            Assert.Equal(area.ToText(), again.CurrentUserArea.ToText());
            Assert.True(again.CurrentUserAreaCache.IsFriend(8));
        }

        [Fact]
        public void NamesAreFilledBeforeTheCompleteHandlerRuns()
        {
            var server = Login();
            uint person = writer.MyNumber;
            Assert.Equal("[" + person + "]", server.MemberConferences[person].Name);
            Assert.False(server.MemberConferences[person].IsInCache);
            string seen = null;
            var request = new get_uconf_stat_8 { conference = person };
            request.Complete += r => seen = server.MemberConferences[person].Name;
            KomTest.Call(server, request);
            Assert.Equal(writer.MyName, seen);
            Assert.True(server.MemberConferences[conf].IsMember);
        }

        [Fact]
        public void BodiesAreDecodedByTheirCharset()
        {
            const string body = "R\u00e4ksm\u00f6rg\u00e5s\nBr\u00f6d \u2014 och sm\u00f6r";
            uint latin = Write(body.Replace('\u2014', '-'), 0, "text/plain;charset=iso-8859-1");
            uint utf = Write(Cache.Text.ConvertEncoding(body, Encoding.UTF8, ReceiveBuffer.defaultEncoding), 0, "text/plain; charset=utf-8");
            var server = Login();
            Cache.Text text = Complete(server, latin);
            Assert.Equal("R\u00e4ksm\u00f6rg\u00e5s", text.Subject);
            Assert.Equal("Br\u00f6d - och sm\u00f6r", text.TextContent);
            text = Complete(server, utf);
            Assert.Equal("R\u00e4ksm\u00f6rg\u00e5s", text.Subject);
            Assert.Equal("Br\u00f6d \u2014 och sm\u00f6r", text.TextContent);
            Assert.Equal(writer.MyNumber, text.Author);
            Assert.Same(text, Complete(server, utf));
        }

        [Fact]
        public void CachedStatusAnswersAtOnceUnlessFlushCacheIsSet()
        {
            uint textNo = Write("Marked\n");
            var server = Login();
            Assert.Equal(0, (int)(uint)Complete(server, textNo).TextStat.no_of_marks);
            KomTest.Call(writer, new mark_text_4 { text = textNo, mark_type = 1 });
            int thread = -1;
            var cached = new get_text_stat_10 { text_no = textNo };
            cached.Complete += r => thread = Thread.CurrentThread.ManagedThreadId;
            server.Send(cached);
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
            Assert.Equal(0u, (uint)cached.response.no_of_marks);
            var fresh = KomTest.Call(server, new get_text_stat_10 { text_no = textNo, Info = { FlushCache = true } });
            Assert.Equal(1u, (uint)fresh.response.no_of_marks);
            Assert.Equal(1u, (uint)server.CachePeek.TextStatus(textNo).no_of_marks);
        }
    }
}
