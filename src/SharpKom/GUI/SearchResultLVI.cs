using System;
using System.Linq;
using System.Windows.Forms;
using SharpKom.Cache;
using SharpKom.Requests;
using SharpKom.Types;

namespace SharpKom.GUI
{
    /// <summary>
    /// One found text in the Find texts list: author, sent date, subject and recipients; Tag is the
    /// text. Names not yet known and a subject not yet fetched are asked for and filled in when they come.
    /// </summary>
    public class SearchResultLVI : ListViewItem
    {
        private readonly ServerView serverView;
        private readonly Text text;

        public SearchResultLVI(ServerView serverView, Text text)
            : base(new[] { "", "", "", "" })
        {
            this.serverView = serverView;
            this.text = text;
            Tag = text;
            ShowText();
            var server = serverView.Server;
            foreach (uint confNo in Conferences().Where(c => c != 0 && !server.MemberConferences[c].IsInCache).Distinct())
            {
                var request = new get_uconf_stat_8 { conference = confNo };
                request.Complete += delegate { Refresh(); };
                server.Send(request);
            }
            if (text.Subject == null && text.TextStat != null)
                server.GetTextDataAsync(text.TextNo, delegate { Refresh(); });
        }

        public uint TextNo
        {
            get { return text.TextNo; }
        }

        /// <summary>The author and the recipients.</summary>
        private uint[] Conferences()
        {
            return new[] { text.Author }.Concat(text.Misc_Info.Select(m => m.Item).OfType<Misc_Info_1.IRecipientish>().Select(r => (uint)r.Item)).ToArray();
        }

        /// <summary>Shows what came, on the UI thread (names and bodies come on the reader thread).</summary>
        private void Refresh()
        {
            if (serverView.IsHandleCreated && !serverView.IsDisposed)
                serverView.BeginInvoke(new Action(ShowText));
        }

        private void ShowText()
        {
            var confs = serverView.Server.MemberConferences;
            uint[] numbers = Conferences();
            bool exists = text.TextStat != null;
            SubItems[0].Text = !exists ? "" : numbers[0] == 0 ? LanguageManager.GetString("Anonymous") : confs[numbers[0]].Name;
            SubItems[1].Text = exists ? text.Creation_time.ToString() : "";
            SubItems[2].Text = text.Subject ?? "";
            SubItems[3].Text = string.Join(", ", numbers.Skip(1).Select(c => confs[c].Name));
        }
    }
}
