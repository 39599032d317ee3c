using System;
using System.Collections.Generic;
using System.Threading;
using SharpKom.GUI;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Types;
using Xunit;

namespace SharpKom.Tests
{
    /// <summary>What tests against the private lyskomd do over and over: calls, conferences, texts.</summary>
    static class KomTest
    {
        public static T Call<T>(Server.Server server, T request) where T : Request
        {
            // The aggregator exists before Send, so a reply that arrives at once is still caught.
            // The request's result is used right after EndRequest.
            var sync = new SynchronousRequestAggregator(new Request[] { request });
            server.Send(request);
            sync.EndRequest();
            // A server error fails the test with its own text, so callers use response without
            // checking it.
            Assert.False(request.error.isError, Errors.ErrorMessage(request.error));
            return request;
        }

        public static string UniqueName(string prefix)
        {
            // Eight hex digits of a GUID, e.g. "Conf 3f2a9c1e", so names don't collide across
            // tests on the shared server.
            return prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>A new conference with these members.</summary>
        public static uint CreateConference(Server.Server creator, params Server.Server[] members)
        {
            uint conf = Call(creator, new create_conf_10 { name = UniqueName("Conf") }).response;
            foreach (var member in members)
                Call(member, new add_member_10 { conf_no = conf, pers_no = member.MyNumber, priority = 200, where = 0 });
            return conf;
        }

        /// <summary>Writes "subject\nbody" to the conference, as a comment to commentTo if not 0.</summary>
        public static uint Write(Server.Server writer, uint conf, string text, uint commentTo = 0, string contentType = "text/plain")
        {
            var misc = new List<Misc_Info_1> { new Misc_Info_1 { Item = new Misc_Info_1.recipient { Item = conf } } };
            if (commentTo != 0)
                misc.Add(new Misc_Info_1 { Item = new Misc_Info_1.comment_to { Item = commentTo } });
            // A content-type aux item is always sent, "text/plain" unless given.
            var aux = new[] { new Aux_Item_Input_10 { TagAsEnum = Aux_Item_Tags.content_type, data = contentType, flags = new Aux_Item_Flags_10() } };
            return Call(writer, new create_text_10 { text = text, misc_info = misc, aux_items = aux }).response;
        }

        /// <summary>The main window, shown, logged in as the connection info says (none: as the remembered connections say), with its unread texts mapped.</summary>
        public static MainForm OpenMainForm(ConnectionInfo info)
        {
            var form = new MainForm();
            form.Show();
            if (info != null)
                form.AddServerView(info);
            // Returns only once the unread texts are mapped, so counts can be read at once. A
            // failed login shows up as a timeout here.
            Assert.True(TestEnvironment.WaitFor(() => form.ActiveServerView != null && form.ActiveServerView.Server.UnreadLoaded));
            return form;
        }
    }
}
