using System;
using System.Collections.Generic;
using System.Linq;
using SharpKom.Requests;
using SharpKom.Types;
using Text = SharpKom.Cache.Text;

namespace SharpKom.GUI
{
    /// <summary>
    /// Adds the recipients of a comment to the pickers: the To recipients of the commented text, each
    /// replaced by its super-conference when it has the original bit and one (Protocol A, "Recipients
    /// of comments"); Cc and Bcc recipients are left out.
    /// </summary>
    internal class ReplyToConferenceFinder
    {
        private readonly Server.Server server;
        private readonly ConferencePickers pickers;

        public ReplyToConferenceFinder(Server.Server server, ConferencePickers pickers, uint commentTextNo)
        {
            this.server = server;
            this.pickers = pickers;
            server.GetTextStatAsync(commentTextNo, OnTextStat);
        }

        private void OnTextStat(Text text)
        {
            var requests = text.Misc_Info.Select(m => m.Item).OfType<Misc_Info_1.recipient>()
                .Select(r => new get_conf_stat_10 { conf_no = r.Item }).ToArray();
            if (requests.Length == 0)
                return;
            new RequestAggregator(requests, OnConfStats);
            foreach (var request in requests)
                server.Send(request);
        }

        private void OnConfStats(Request[] requests)
        {
            var confs = new List<uint>();
            foreach (get_conf_stat_10 request in requests)
            {
                uint conf = request.conf_no;
                if (!request.error.isError && request.response.type.original && request.response.super_conf != 0)
                    conf = request.response.super_conf;
                if (!confs.Contains(conf))
                    confs.Add(conf);
            }
            if (pickers.IsDisposed || !pickers.IsHandleCreated)
                return;
            pickers.BeginInvoke(new Action(delegate
            {
                var recipients = new List<RcptPicker.Recipient>(pickers.Conferences);
                foreach (uint conf in confs)
                    if (!recipients.Any(r => r.confNo == conf))
                        recipients.Add(new RcptPicker.Recipient { confNo = conf, type = RcptPicker.RcptType.To });
                pickers.Conferences = recipients.ToArray();
            }));
        }
    }
}
