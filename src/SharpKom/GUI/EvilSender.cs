/*
 * Form that posts generated texts to a chosen conference to build comment trees of different
 * shapes. The picker starts on a conference looked up by name. The send button posts either a
 * single root text or a batch of root texts. After that, each successful create in req_Complete
 * decides the next posts from the checkboxes: a linear chain of comments, a batch of direct
 * comments under the root, or random children of every new text. noSends counts successful creates
 * for the current run and is reset on each click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

using SharpKom.Types;
using SharpKom.Requests;

namespace SharpKom.GUI
{
    public partial class EvilSender : BaseForm
    {
        /// <summary>
        /// Connection used both for the conference name lookup and for every create request.
        /// </summary>
        private Server.Server server;
        /// <summary>
        /// Picker built in code and hosted inside confPickerPanel; its conference is read when the
        /// send button is clicked.
        /// </summary>
        private ConferencePicker confPicker;
        /// <summary>
        /// Conference taken from the picker at click time, so every text of a run, including posts
        /// made from later completions, goes to the same recipient.
        /// </summary>
        uint confNo;

        /// <summary>
        /// Single shared generator for the random child decisions.
        /// </summary>
        private static Random r = new Random();

        /// <summary>
        /// Successful creates in the current run; the first one identifies the root completion in
        /// root mode.
        /// </summary>
        int noSends = 0;



        /// <summary>
        /// Order matters: InitializeComponent creates confPickerPanel before the picker is added to
        /// it, and the picker must exist before the lookup completion sets its conference.
        /// </summary>
        public EvilSender(Server.Server server)
        {
            this.server = server;
            InitializeComponent();
            CreateConfPicker();
            InitConfPicker();
        }

        private void CreateConfPicker()
        {
            confPicker = new ConferencePicker(server, true, true, false);
            confPicker.Conference = 0;
            confPicker.Dock = DockStyle.Fill;
            confPicker.ExternalContextMenuItems = null;
            confPicker.Location = new System.Drawing.Point(0, 0);
            confPicker.Name = "confPicker";
            confPicker.TabIndex = 2;
            confPicker.Text = "label1";
            confPickerPanel.Controls.Add(confPicker);
        }

        private void InitConfPicker()
        {
            // Asynchronous lookup of a conference by a fixed name; the picker stays at conference
            // 0 until the answer arrives.
            var lookup = Server.NameLookup.CreateLookup(Server.NameLookup.LookupTypes.ConferencesOnly);
            var confName = "Sandbox";
            lookup.Lookup = confName;
            lookup.WantConfs = true;
            lookup.WantPers = false;
            lookup.Complete += OnLookupComplete;
            lookup.Send(server);
        }

        private void OnLookupComplete(Server.NameLookup lookup)
        {
            // The completion may arrive off the UI thread, so the call re-enters through Invoke
            // before it touches the picker.
            if (InvokeRequired)
            {
                Invoke(new Server.NameLookup.OnComplete(OnLookupComplete), new object[] { lookup });
                return;
            }
            lookup.Complete -= OnLookupComplete;
            // Only a single unambiguous match is applied; zero or several matches leave the picker
            // unchanged.
            if (lookup.Response.Length == 1)
            {
                confPicker.Conference = (uint)lookup.Response[0].conf_no;
            }

        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // Subject and body are fixed literal strings here and are not read from any control.
            var subject = "txtSubject.Text";
            var article = "txtArticle.Text";
            uint commentTo = 0;
            noSends = 0;
            this.confNo = confPicker.Conference;

            // In both one-shot modes only one root is posted here, and the rest of the tree is
            // built from completions.
            if (chkOneRoot.Checked || chkOneChild.Checked)
            {
                SendOneText("Root-text_" + subject, article, commentTo);
            }
            else
            {
                SendFirstBatch(subject, article, commentTo);
            }
        }

        private void SendFirstBatch(string subject, string article, uint commentTo)
        {
            // The loop starts at 1 with a strict bound, so numCommentTo 100 posts 99 texts and a
            // value of 1 posts none.
            for (int i = 1; i < numCommentTo.Value; i++)
            {
                SendOneText(i + "_" + subject, article, commentTo);

            }
        }

        private void SendOneText(string subject, string article, uint commentTo)
        {
            // Line breaks are normalised to \n, the same separator the extract helpers split on.
            var articleLineBreaks = article.Replace(Environment.NewLine, "\n");

            #region Misc Info
            List<Misc_Info_1> miscs = new List<Misc_Info_1>();
            Misc_Info_1 misc;

            misc = new Misc_Info_1();
            Misc_Info_1.recipient recipient = new Misc_Info_1.recipient();
            // Every text gets the picked conference as recipient, narrowed to the 16-bit
            // conference number type.
            recipient.Item = (INT16)confNo;
            misc.Item = recipient;
            miscs.Add(misc);

            // Zero marks a root text, so no comment-to link is added.
            if (commentTo != 0)
            {
                misc = new Misc_Info_1();
                Misc_Info_1.comment_to comment = new Misc_Info_1.comment_to();
                comment.Item = (INT32)commentTo;
                misc.Item = comment;
                miscs.Add(misc);
            }
            #endregion

            #region Aux Items
            var aux_items = new List<Aux_Item_Input_10>();
            {
                var aux = new Aux_Item_Input_10();
                aux.TagAsEnum = Aux_Item_Tags.content_type;
                aux.data = "text/plain;charset=iso-8859-1";
                aux.flags = new Aux_Item_Flags_10(false);
                aux.inherit_limit = 0;
                aux_items.Add(aux);

                aux = new Aux_Item_Input_10();
                aux.TagAsEnum = Aux_Item_Tags.creating_software;
                aux.data = "EvilSender_" + Server.Server.client_name + " " + Server.Server.client_version;
                aux.flags = new Aux_Item_Flags_10(false);
                aux.inherit_limit = 0;
                aux_items.Add(aux);
            }
            #endregion


            create_text_10 request = new create_text_10();
            // The subject forms the first line and the body follows it, which is the layout
            // ExtractSubject and ExtractTextContent expect.
            request.text = subject + "\n" + articleLineBreaks;
            request.misc_info = miscs;
            request.aux_items = aux_items;

            // The handler is attached before Send so that the completion of this request is seen.
            request.Complete += new Request.OnComplete(req_Complete);
            server.Send(request);
        }

        void req_Complete(Request request)
        {
            request.Complete -= req_Complete;
            // A failed create ends that branch of the tree and does not count toward noSends.
            if (request.error.isError) return;

            var innerRequest = request as create_text_10;
            // Interlocked because completions may run on other threads; i is the 1-based position
            // of this success within the run.
            var i = System.Threading.Interlocked.Increment(ref noSends);
            // Chain mode: each new text gets exactly one comment until i reaches numCommentTo, so
            // a value of 100 yields the root plus 99 comments.
            if (chkOneChild.Checked)
            {
                if (i < numCommentTo.Value)
                {
                    SendOneText("Comment " + i + " I Å M style", "Content I Å M style " + i + Environment.NewLine, (uint)innerRequest.response);

                }
            }
            else if (chkOneRoot.Checked && noSends == 1)
            {
                // Root mode: the first successful create is the root, and it gets a batch of
                // direct comments. Later completions fall through to the random branch below.
                SendFirstBatch("Root-Comment to: " + ExtractSubject(innerRequest.text), "one more line" + Environment.NewLine + ExtractTextContent(innerRequest.text), (uint)innerRequest.response);
            }
            else
            {
                // Each of the numMaxChildren tries succeeds with probability 0.5/numMaxChildren.
                // For example, 5 tries at 0.1 each give every text on average half a comment, so
                // the random tree usually stays small.
                for (int j = 0; j < numMaxChildren.Value; j++)
                {
                    if (r.NextDouble() < 0.5d / (double)numMaxChildren.Value)
                    {
                        SendOneText("Comment " + j + " to: " + ExtractSubject(innerRequest.text), "one more line" + Environment.NewLine + ExtractTextContent(innerRequest.text), (uint)innerRequest.response);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text up to the first \n; null stays null and an empty string stays empty.
        /// </summary>
        public string ExtractSubject(string TextData)
        {
            if (TextData == null) { return null; }
            if (TextData.Length == 0) { return ""; }

            return TextData.Split(new string[] { "\n" }, System.StringSplitOptions.None)[0];
        }
        /// <summary>
        /// Returns every line after the first, joined again with Environment.NewLine; a text
        /// without \n yields an empty string.
        /// </summary>
        public string ExtractTextContent(string TextData)
        {
            if (TextData == null) { return null; }
            if (TextData.Length == 0) { return ""; }

            var split = TextData.Split(new string[] { "\n" }, System.StringSplitOptions.None);
            var split2 = new List<string>(split);
            return String.Join(Environment.NewLine, split2.GetRange(1, split2.Count - 1).ToArray());
        }

    }
}
