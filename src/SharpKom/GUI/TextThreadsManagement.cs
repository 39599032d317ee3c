/*
 * Applies one recipient change to a text and to every text reached from it through referencing
 * misc-info entries. The change either adds conferences as to, cc or bcc recipients or removes
 * them. ProcessRecursive stores the mode and starts a crawl: each text's stat is fetched once, its
 * referencing entries schedule further fetches, and a pending set tracks the requests still in
 * flight. When that set empties, the user confirms in a dialog. One add or remove request is then
 * sent per conference and text pair, and a RequestAggregator callback gathers any failures into a
 * text display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Types;
using System.Windows.Forms;

namespace SharpKom.GUI
{
    class TextThreadsManagement
    {
        /// <summary>
        /// Text where the crawl starts.
        /// </summary>
        private uint textNo;
        /// <summary>
        /// Conferences applied to every collected text; their names for dialogs come from
        /// server.MemberConferences.
        /// </summary>
        private uint[] confNos;
        /// <summary>
        /// Set by ProcessRecursive before the crawl and read when the crawl finishes.
        /// </summary>
        private ProcessMode processMode;
        public enum ProcessMode
        {
            AddRecursiveTo,
            AddRecursiveCC,
            AddRecursiveBCC,
            RemoveConfRecursive
        }

        private Server.Server server;
        private ServerView serverView;

        /// <summary>
        /// Texts already requested, used as a set (key equals value), so that shared or circular
        /// references fetch each text only once.
        /// </summary>
        private Dictionary<uint, uint> processedTexts = new Dictionary<uint, uint>();
        /// <summary>
        /// Fetches still outstanding; the crawl is complete when this set becomes empty.
        /// </summary>
        private Dictionary<uint, uint> processingTexts = new Dictionary<uint, uint>();
        /// <summary>
        /// Stats of texts fetched without error; its keys are exactly the texts the operation will
        /// change.
        /// </summary>
        private Dictionary<uint, Types.Text_Stat_10> returnedTextStats = new Dictionary<uint, Types.Text_Stat_10>();

        public TextThreadsManagement(Server.Server server, ServerView serverView, uint textNo, uint[] confNos)
        {
            this.textNo = textNo;
            this.confNos = confNos;
            this.server = server;
            this.serverView = serverView;

        }

        public void ProcessRecursive(ProcessMode processMode)
        {
            this.processMode = processMode;
            GetNestingTextStats(textNo);
        }

        void GetNestingTextStats(uint text)
        {
            lock (processedTexts)
            {
                // Checking and marking under the same lock lets only the first request for a text
                // go ahead.
                if (processedTexts.ContainsKey(text)) { return; }
                processedTexts[text] = text;
            }
            lock (processingTexts)
            {
                // Registered before the send, so the pending set cannot reach zero while this
                // fetch is outstanding.
                processingTexts[text] = text;
            }


            get_text_stat_10 request = new get_text_stat_10();
            request.text_no = (INT32)text;
            request.Complete += getTextStat_Complete;
            server.Send(request);
        }


        void getTextStat_Complete(Request request)
        {
            request.Complete -= getTextStat_Complete;
            var innerRequest = request as get_text_stat_10;

            // A failed fetch still falls through to removal below so the crawl can finish; that
            // text is simply left out of the change.
            if (!request.error.isError)
            {
                lock (returnedTextStats)
                {
                    returnedTextStats[(uint)innerRequest.text_no] = innerRequest.response;
                }
                // Children are registered before this text is removed. For a root with two
                // comments the pending set goes {root}, then {root,c1,c2}, then {c1,c2}, and
                // finally empty, so it empties only after the whole tree has been fetched.
                foreach (Misc_Info_1 misc in innerRequest.response.misc_info)
                {
                    Misc_Info_1.IReferencingText_in refText = misc.Item as Misc_Info_1.IReferencingText_in;
                    if (refText != null)
                    {
                        GetNestingTextStats((uint)refText.Item);
                    }
                }

            }

            lock (processingTexts)
            {
                processingTexts.Remove((uint)innerRequest.text_no);
                if (processingTexts.Count == 0)
                {
                    // Reached once, by the last outstanding fetch, while processingTexts is still
                    // locked.
                    AllTextStatsCompleted();
                }
            }
        }

        private void AllTextStatsCompleted()
        {
            string action = processMode.ToString();
            string[] confNames = new string[confNos.Length];
            for (int i = 0; i < confNos.Length; i++)
            {
                confNames[i] = server.MemberConferences[confNos[i]].Name;
            }
            // The count shown is the number of fetched texts. The default button is No, so nothing
            // is sent unless the user explicitly confirms.
            if (MessageBox.Show(
                String.Format("{0} texts will be affected by the operation {{{1}}} on conference {2}.\nThe operation can not be undone.\nDo you want to continue.", returnedTextStats.Count, action, String.Join(", ", confNames)),
    "Text tread operation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                if (processMode == ProcessMode.RemoveConfRecursive)
                {
                    // One request per conference and text pair; for example, 2 conferences and 5
                    // texts make 10 requests.
                    List<sub_recipient_1> reqs = new List<sub_recipient_1>();
                    foreach (uint conf in confNos)
                    {
                        foreach (uint text in returnedTextStats.Keys)
                        {

                            sub_recipient_1 rem = new sub_recipient_1();
                            rem.conf_no = (INT16)conf;
                            rem.text_no = (INT32)text;
                            reqs.Add(rem);
                        }
                    }

                    // Built over the same request objects before any of them is sent, so the
                    // callback can report on them as one group.
                    new RequestAggregator(reqs.ConvertAll<Request>(delegate(sub_recipient_1 r) { return r; }).ToArray(),
                        OnCompleteAllSendRequests);

                    foreach (sub_recipient_1 remreq in reqs)
                    {
                        server.Send(remreq);
                    }
                }
                else
                {
                    // Defaults to a plain to recipient; the cc and bcc modes override it.
                    var recptType = Misc_Info_1.ENUMERATION_OF_Misc_Info_1.to;
                    if (processMode == ProcessMode.AddRecursiveCC)
                        recptType = Misc_Info_1.ENUMERATION_OF_Misc_Info_1.cc;
                    if (processMode == ProcessMode.AddRecursiveBCC)
                        recptType = Misc_Info_1.ENUMERATION_OF_Misc_Info_1.bcc;

                    List<add_recipient_1> reqs = new List<add_recipient_1>();
                    foreach (uint conf in confNos)
                    {
                        foreach (uint text in returnedTextStats.Keys)
                        {

                            add_recipient_1 add = new add_recipient_1();
                            add.conf_no = (INT16)conf;
                            add.text_no = (INT32)text;
                            add.recpt_type = new Info_Type_1(recptType);
                            reqs.Add(add);
                        }
                    }

                    new RequestAggregator(reqs.ConvertAll<Request>(delegate(add_recipient_1 r) { return r; }).ToArray(),
                        OnCompleteAllSendRequests);

                    foreach (add_recipient_1 addreq in reqs)
                    {
                        server.Send(addreq);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the text, the conference and the error message of each failed request;
        /// successes are skipped, and nothing is shown when every request succeeds.
        /// </summary>
        private void OnCompleteAllSendRequests(Request[] requests)
        {
            StringBuilder errorsText = new StringBuilder();
            int errorCount = 0;
            foreach (Request req in requests)
            {
                if (req.error.isError)
                {
                    if (req is add_recipient_1)
                    {
                        errorsText.AppendFormat("Error for  text {0} when adding conference [{1}] {2}.", (req as add_recipient_1).text_no, (req as add_recipient_1).conf_no, server.MemberConferences[(uint)(req as add_recipient_1).conf_no].Name);
                        errorsText.AppendLine();
                    }
                    if (req is sub_recipient_1)
                    {
                        errorsText.AppendFormat("Error for  text {0} when removing conference [{1}] {2}.", (req as sub_recipient_1).text_no, (req as sub_recipient_1).conf_no, server.MemberConferences[(uint)(req as sub_recipient_1).conf_no].Name);
                        errorsText.AppendLine();
                    }
                    errorsText.Append(Errors.ErrorMessage(req.error));
                    errorsText.AppendLine();
                    errorsText.AppendLine();
                    errorCount++;
                }
            }
            if (errorCount > 0)
            {
                ShowError(errorCount, errorsText.ToString());
            }
        }

        private void ShowError(int errorCount, string errorsTextString)
        {
            // Aggregated completions may arrive off the UI thread, so the display is created on
            // the server view's thread.
            if (serverView.InvokeRequired)
            {
                serverView.Invoke(new Action<int, string>(ShowError), errorCount, errorsTextString);
                return;
            }
            var display = new GenericTextDisplay("Update error occured", errorCount + " errors occured while updating the texts, the following errors occured");
            display.SetMessage(errorsTextString);
        }
    }
}
