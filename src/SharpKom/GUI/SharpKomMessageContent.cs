/*
 * Holds the displayable state of one server text for the message tree: sender, recipients, MX
 * headers, subject, body, colors and creation time. The constructor subscribes to the server's
 * TextUpdated event and asks for the text's status. Each status that arrives runs through
 * UpdateFromTextStat, which recomputes markers, back color, headers and creation time and then
 * raises ContentChanged. Body and subject are loaded lazily: the first read of MessageText or
 * Subject with nothing cached starts a complete-text request and returns an empty string until the
 * reply is stored and LoadingDone fires. The sender name and an optional avatar arrive through
 * further chained requests, each raising ContentChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Text;
using MessageTreeControl;
using SharpKom.Cache;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Server.UserArea;
using SharpKom.Types;
using SharpKom.Types.MiscInfoGroups;

namespace SharpKom.GUI
{
    [System.Diagnostics.DebuggerDisplay("SharpKomMessageContent: textNo = {textNo} Sender = {senderName} Subject = {messageSubject}")]
    internal class SharpKomMessageContent : IMessageContent
    {
        private readonly ServerView serverView;
        
        private uint textNo;
        private string messageText;
        private string messageSubject;
        private string senderName = "";
        private uint senderNo;
        private List<SharpkomRcpHeaderContent> rcptHeaders = new List<SharpkomRcpHeaderContent>();
        private List<HeaderLine> auxItemHeaders = new List<HeaderLine>();
        /// <summary>
        /// These four palette colors are copied into statics when the type is first used, so later
        /// option changes do not reach them; messageBackColor starts as the normal color.
        /// </summary>
        private static Color normalMessageBackColor = Options.Colors.NormalMessageBackColor;
        private static Color readMessageBackColor = Options.Colors.ReadMessageBackColor;
        private static Color otherConfMessageBackColor = Options.Colors.OtherConfMessageBackColor;
        private static Color suspendedMessageBackColor = Options.Colors.SuspendedMessageBackColor;
        private Color messageBackColor = normalMessageBackColor;
        private System.Drawing.Image senderImage;
        /// <summary>
        /// Null means no marker; UpdateFromTextStat replaces it with a category color on every
        /// status update.
        /// </summary>
        private Color? specialColorMarker = null;
        
        /// <summary>
        /// Brush handed to the sender header content; it stays null for filtered senders and when
        /// no category matches.
        /// </summary>
        private System.Drawing.Brush specialAuthorColorBrush = null;

        public Server.Server Server { get { return serverView.Server; } }

        public ServerView ServerView { get { return serverView; } }
        
        public override string ToString()
        {
            return string.Format("textNo: {0} / Sender: {1} / Subject: {2}", textNo, senderName, messageSubject);
        }

        /// <summary>
        /// The TextUpdated subscription lasts until DropEvents is called. The status reply goes
        /// through UpdateFromTextStatWrapper and fills only the header-side data, because the body
        /// is not requested here.
        /// </summary>
        public SharpKomMessageContent(ServerView serverView, uint textNo)
        {
            this.serverView = serverView;
            this.textNo = textNo;
            this.Server.TextUpdated += server_TextUpdated;
            this.Server.GetTextStatAsync((INT32)textNo, UpdateFromTextStatWrapper);
        }

        /// <summary>
        /// Called from the MessageText and Subject getters when both the cached value and
        /// completeText are null.
        /// </summary>
        private void RequestTextData()
        {
            this.Server.GetCompleteTextAsync((INT32)textNo, GetCompleteTextAsync_TextUpdated);
        }

        /// <summary>
        /// Only the first reply is kept; once completeText is set, later replies are ignored.
        /// completeText is assigned before server_TextUpdated runs, so SetBackColor can already see
        /// its Suspended flag. LoadingDone fires only after subject, body and status have been
        /// refreshed.
        /// </summary>
        private void GetCompleteTextAsync_TextUpdated(Text text)
        {
            if (completeText == null)
            {
                completeText = text;
                server_TextUpdated(text);
                FireLoadingDone();
            }
        }

        private void UpdateFromTextStatWrapper(Text text)
        {
            UpdateFromTextStat(text.TextStat);
        }

        /// <summary>
        /// A null status is ignored and raises no event. Author 0 is shown as anonymous without a
        /// lookup. A nonzero author triggers a name request only when it differs from the stored
        /// senderNo, which starts at 0, so repeated updates for the same text do not query again.
        /// </summary>
        private void UpdateFromTextStat(Text_Stat_10 textStat)
        {
            if (textStat != null)
            {
                if ((uint)textStat.author == 0)
                {
                    this.senderNo = (uint)textStat.author;
                    this.senderName = LanguageManager.GetString("Anonymous");
                }
                else if (this.senderNo != (uint)textStat.author)
                {
                    this.senderNo = (uint)textStat.author;
                    RequestSenderName(this.senderNo);
                }

                
                // Categories are checked in order and the first match wins: friend, moron,
                // filtered sender, then the user's own number. A sender who is both a friend and
                // the user gets the friend color. Only when none match are the recipients scanned:
                // any recipient on the filter list gives the filter color, but no brush.
                var userAreaCache = this.Server.CurrentUserAreaCache;

                if (userAreaCache.IsFriend(this.senderNo))
                {
                    this.specialColorMarker = Options.Colors.KomFriendColor;
                    this.specialAuthorColorBrush = new System.Drawing.SolidBrush(Options.Colors.KomFriendColor);
                }
                else if (userAreaCache.IsMoron(this.senderNo))
                {
                    this.specialColorMarker = Options.Colors.KomMoronColor;
                    this.specialAuthorColorBrush = new System.Drawing.SolidBrush(Options.Colors.KomMoronColor);
                }
                else if (userAreaCache.IsFilterSender(this.senderNo))
                {
                    this.specialColorMarker = Options.Colors.KomFilterColor;
                    this.specialAuthorColorBrush = null;
                }
                else if (this.senderNo == this.Server.MyNumber)
                {
                    this.specialColorMarker = Options.Colors.KomMyOwnColor;
                    this.specialAuthorColorBrush = new System.Drawing.SolidBrush(Options.Colors.KomMyOwnColor);
                }
                else
                {
                    this.specialColorMarker = null;
                    this.specialAuthorColorBrush = null;

                    foreach (var miscInfo in textStat.misc_info)
                    {
                        if (miscInfo.Item is Misc_Info_1.IRecipientish && userAreaCache.IsFilterRecipient((uint)((miscInfo.Item as Misc_Info_1.IRecipientish).Item)))
                        {
                            this.specialColorMarker = Options.Colors.KomFilterColor;
                        }
                    }
                }

                // Order of refresh: back color, recipient headers from misc_info, MX headers from
                // aux items, creation time and footnote flag, then a single ContentChanged.
                SetBackColor(textStat);
                UpdateHeaders(textStat.misc_info);
                UpdateHeaders(textStat.aux_items);

                CreationTime = Conversions.ToDateTime(textStat.creation_time, Server.ServerProtocolVersion);
                UpdateFootnoteTo(textStat.misc_info);

                FireContentChanged();
            }
        }

        /// <summary>
        /// Starts from the normal color and looks each recipient up in the member-conference cache.
        /// If the user is a member of at least one recipient conference and the text is read in all
        /// of them, the read color is used. If it is unread in one of them, the suspended color
        /// applies, but only when completeText is loaded and suspended; otherwise the color stays
        /// normal. If the user is a member of no recipient conference, including when there are no
        /// recipients, the other-conference color is used.
        /// </summary>
        private void SetBackColor(Text_Stat_10 textStat)
        {
            if (textStat == null)
            {
                return;
            }
            messageBackColor = normalMessageBackColor;
            bool userIsMember = false;
            bool userIsUnread = false;

            foreach (var miscInfo in textStat.misc_info)
            {
                if (miscInfo.Item is Misc_Info_1.IRecipientish)
                {
                    SharpKom.Cache.Cache.MemberConference c =
                        this.Server.MemberConferences[
                            (uint) (miscInfo.Item as Misc_Info_1.IRecipientish).Item];

                    if (c.IsMember)
                    {
                        userIsMember = true;

                        if (!c.IsTextRead(this.textNo))
                        {
                            userIsUnread = true;
                        }
                    }
                }
            }
            
            if (userIsMember)
            {
                if (!userIsUnread)
                {
                    messageBackColor = readMessageBackColor;
                }
                else
                {
                    if (completeText != null && completeText.Suspended)
                    {
                        messageBackColor = Options.Colors.SuspendedMessageBackColor;
                    }
                }
            }
            else
            {
                messageBackColor = otherConfMessageBackColor;
            }
        }

        /// <summary>
        /// Shared handler for server-wide TextUpdated events and for the complete-text reply.
        /// Events for other text numbers are dropped. For this text, subject and body are
        /// overwritten and the status goes through the full UpdateFromTextStat path.
        /// </summary>
        private void server_TextUpdated(Text text)
        {
            if(text.TextNo == this.textNo)
            {
                messageSubject = text.Subject;
                messageText = text.TextContent;
                UpdateFromTextStat(text.TextStat);
            }
        }

        /// <summary>
        /// Rebuilds the MX author and MX from lines from scratch on each call, in aux-item order.
        /// Each item's data is cast to a string for display. The new list is built aside and
        /// swapped in at the end.
        /// </summary>
        private void UpdateHeaders(ARRAY<Aux_Item_10> auxItems)
        {
            List<HeaderLine> newList = new List<HeaderLine>();
            foreach (Aux_Item_10 item in auxItems)
            {

                if (item.TagAsEnum == Aux_Item_Tags.mx_author)
                {
                    HeaderLineContent mxAuthHdr = new HeaderLineContent((string)item.data);
                    var newAuthHl = new HeaderLine("MX Author", false, false);
                    newAuthHl.LineContents = new List<IHeaderLineContent>(){mxAuthHdr}.AsReadOnly();
                    newList.Add(newAuthHl);
                }

                if (item.TagAsEnum == Aux_Item_Tags.mx_from)
                {
                    HeaderLineContent from = new HeaderLineContent((string)item.data);
                    var newFromHl = new HeaderLine("MX From", false, false);
                    newFromHl.LineContents = new List<IHeaderLineContent>(){from}.AsReadOnly();
                    newList.Add(newFromHl);
                }
            }

            auxItemHeaders = newList;
        }

        /// <summary>
        /// Recipient headers are rebuilt only when the recipients have changed. The count is
        /// compared first, then each recipient's conference number and type, in order. Example:
        /// recipients 5 then 7 against existing headers [5, 7] returns early, but [7, 5], or a
        /// different recipient type for 5, forces a rebuild. Zero recipients with an empty list
        /// also returns early.
        /// </summary>
        private void UpdateHeaders(ARRAY<Misc_Info_1> miscInfoArr)
        {
            int recipientCount = 0;
            foreach (Misc_Info_1 mInfo in miscInfoArr)
            {
                if (((mInfo.Item is Misc_Info_1.IRecipientish)))
                {
                    recipientCount++;
                }
            }

            if (recipientCount == rcptHeaders.Count)
            {
                var unchanged = true;

                int curIndex = 0;
                foreach (Misc_Info_1 mInfo in miscInfoArr)
                {
                    Misc_Info_1.IRecipientish recipient = mInfo.Item as Misc_Info_1.IRecipientish;
                    if (recipient != null)
                    {
                        if ((uint) recipient.Item != rcptHeaders[curIndex].ConfNo || !rcptHeaders[curIndex].HasType(recipient))
                        {
                            unchanged = false;
                            break;
                        }
                        curIndex++;
                    }
                }

                if (unchanged)
                {
                    return;//if peers is unchanged, fast return
                }
            }

            // Create a new list of headers and add to a temporary first to ensure thread safety due to gui repaint of rcpt links 
            var newHeaders = new List<SharpkomRcpHeaderContent>();

            // Only simple-recipient groups become headers. The group's first item is taken as the
            // recipient, and a sender entry anywhere in the group makes the link italic.
            foreach (var miscGroup in MiscInfoGroups.GetGroups(miscInfoArr))
            {
                if (miscGroup.GetGroupType == MiscInfoGroups.MiscInfoGroup.GroupType.SimpleRecipient)
                {
                    var italic = false;
                    
                    var rcpt = miscGroup.Items[0].Item as Misc_Info_1.IRecipientish;
                    foreach (var miscInfo in miscGroup.Items)
                    {
                        if (miscInfo.Item is Misc_Info_1.sender)
                        {
                            italic = true;
                        }
                    }
                    var newHeader = new SharpkomRcpHeaderContent(rcpt, this.Server, italic);
                    // A header's later name lookup raises HeaderUpdated, which is forwarded here
                    // as ContentChanged.
                    newHeader.HeaderUpdated += new EventHandler<EventArgs>(newHeader_HeaderUpdated);
                    newHeaders.Add(newHeader);
                }
            }
            this.rcptHeaders = newHeaders;
        }

        public bool IsFootnoteTo { get; private set; }
        /// <summary>
        /// True when any footnote_to entry is present; it is reset first, so a removed entry clears
        /// it.
        /// </summary>
        void UpdateFootnoteTo(ARRAY<Misc_Info_1> miscInfoArr)
        {
            IsFootnoteTo = false;

            foreach (var miscInfo in miscInfoArr)
            {
                if (miscInfo.Item is Misc_Info_1.footnote_to)
                {
                    IsFootnoteTo = true;
                }
            }
        }

        private void newHeader_HeaderUpdated(object sender, EventArgs e)
        {
            FireContentChanged();
        }


        /// <summary>
        /// The author number is cast to INT16 and sent as the conf_no of a conference status
        /// request; OnSenderNameRecieve stores the returned name.
        /// </summary>
        private void RequestSenderName(uint senderNo)
        {
            var getConfNameReq = new get_conf_stat_10();
            getConfNameReq.conf_no = (INT16)senderNo;
            getConfNameReq.Complete += OnSenderNameRecieve;
            this.Server.Send(getConfNameReq);
        }

        /// <summary>
        /// The handler unsubscribes itself first. On error the name stays as it was. With avatars
        /// enabled and a nonzero presentation text, the whole presentation (characters 0 to
        /// int.MaxValue) is fetched to search it for e-mail addresses. ContentChanged fires for the
        /// name without waiting for that fetch.
        /// </summary>
        private void OnSenderNameRecieve(Request request)
        {
            request.Complete -= OnSenderNameRecieve;
            if (request.error.isError) return;
            var res = (get_conf_stat_10)request;
            this.senderName = (string)res.response.name;
            if (Options.ShowGravatars)
            {
                if ((uint)res.response.presentation != 0)
                {
                    get_text_1 presReq = new get_text_1();
                    presReq.text = res.response.presentation;
                    presReq.start_char = (INT32)0u;
                    presReq.end_char = (INT32)(uint)int.MaxValue;
                    presReq.Complete += requestGetPresentationForGravatar_Complete;
                    Server.Send(presReq);
                }
            }
            FireContentChanged();

        }

        /// <summary>
        /// E-mail addresses found in the presentation are tried against the avatar proxy's cache
        /// first. A cache hit is shown at once; otherwise the proxy's GetImage runs on a
        /// BackgroundWorker. If no addresses are found, no image is set.
        /// </summary>
        private void requestGetPresentationForGravatar_Complete(Request request)
        {
            request.Complete -= requestGetPresentationForGravatar_Complete;
            if (request.error.isError) return;
            get_text_1 res = (get_text_1)request;
            HOLLERITH presentation = res.response;
            var emails = ExternalComponents.EmailExtractor.FindEmailAddresses((string)presentation);
            if (emails.Count > 0)
            {
                var proxy = GravatarService.GravatarProxy.DefaultInstance;
                var gravImage = proxy.GetCachedImage(emails);
                if (gravImage != null)
                {
                    senderImage = gravImage;
                    FireContentChanged();
                }
                else
                {
                    //Start asynchronous load
                    var bw = new System.ComponentModel.BackgroundWorker();
                    bw.DoWork += bw_DoWork;
                    bw.RunWorkerCompleted += bw_RunWorkerCompleted;
                    bw.RunWorkerAsync(emails);
                }
            }
        }


        /// <summary>
        /// Disposes the worker once its work has finished.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            (sender as System.ComponentModel.BackgroundWorker).Dispose();
        }

        /// <summary>
        /// This runs on the worker thread, so senderImage is set and ContentChanged is raised from
        /// that thread. When GetImage returns null, nothing changes.
        /// </summary>
        void bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var emails = e.Argument as IEnumerable<string>;
            var proxy = GravatarService.GravatarProxy.DefaultInstance;
            var gravImage = proxy.GetImage(emails);
            if (gravImage != null)
            {
                senderImage = gravImage;
                FireContentChanged();
            }
        }

        /// <summary>
        /// Built fresh on each read: the sender line first, then one line per recipient header,
        /// then the MX lines, and the subject last. Reading it also reads Subject, which may start
        /// the complete-text request.
        /// </summary>
        public ReadOnlyCollection<IHeaderLine> HeaderLines
        {
            get
            {
                var lines = new List<IHeaderLine>(new IHeaderLine[]
                        {
                            new SenderLine(this.Sender, new List<IHeaderLineContent>(){ new SharpKomSenderHeaderContent(Sender,senderNo,specialAuthorColorBrush)}.AsReadOnly()),
                        });
                
                foreach (var headerContent in rcptHeaders)
                {
                    var thisHeader = new HeaderLine(headerContent.DisplayTypeName,true,headerContent.LinkItalic);
                    thisHeader.LineContents = new List<IHeaderLineContent>(new IHeaderLineContent[]{headerContent}).AsReadOnly();
                    lines.Add(thisHeader);
                }
                
                
                foreach (HeaderLine hl in auxItemHeaders)
                {
                    lines.Add(hl);
                }

                lines.Add(new SubjectLine(Subject));

                return lines.AsReadOnly();
            }
        }

        public Color BackColor
        {
            get { return messageBackColor; }
        }

        public Color? ColorMarker
        {
            get { return specialColorMarker; }
        }

        /// <summary>
        /// Full text from the first complete-text reply; null until that reply arrives and not
        /// replaced afterwards.
        /// </summary>
        Text completeText;
        /// <summary>
        /// With nothing cached, starts a fetch and returns an empty string. Once completeText
        /// exists, a content type that starts with "image" after lower-casing yields "[Image]";
        /// otherwise the complete body is returned with the fast replies appended. The cached
        /// messageText is returned only while completeText is missing.
        /// </summary>
        public string MessageText
        {
            get
            {
                if (messageText == null)
                {
                    if (completeText == null)
                    {
                        //result cache miss
                        this.RequestTextData();
                        return "";
                    }
                    else
                    {
                        messageText = completeText.TextContent;
                    }
                }

                if (completeText == null)
                {
                    return messageText;
                }
                else
                {
                    if (completeText.ContentType != null && completeText.ContentType.ToLower().StartsWith("image"))
                    {
                        return "[Image]";
                    }
                    else
                    {
                        return completeText.TextContent + GetFastRepliesText(completeText);
                    }
                }
            }
        }

        /// <summary>
        /// For each fast reply, appends a blank line, a "---" separator, a line naming the creator
        /// from the member-conference cache with the converted time, and then the reply data. With
        /// no fast replies the result is an empty string.
        /// </summary>
        private string GetFastRepliesText(Text completeText)
        {
            StringBuilder textBuilder = new StringBuilder();
            foreach (var reply in completeText.Fast_Replies)
            {
                textBuilder.AppendLine();
                textBuilder.AppendLine("---");
                textBuilder.AppendLine(string.Format("Fast reply by {0}, sent at {1}:", this.Server.MemberConferences[(uint)reply.creator].Name, Conversions.ToDateTime(reply.created_at, this.Server.ServerProtocolVersion)));
                textBuilder.AppendLine(reply.data.ToString());
            }
            return textBuilder.ToString();
        }

        /// <summary>
        /// Follows the same lazy pattern as MessageText: on a full miss it returns an empty string
        /// and starts a fetch. Once completeText exists, its subject is returned instead of
        /// messageSubject.
        /// </summary>
        public string Subject
        {
            get
            {
                if (messageSubject == null)
                {
                    if (completeText == null)
                    {
                        //result cache miss
                        this.RequestTextData();
                        return "";
                    }
                    else
                    {
                        messageSubject = completeText.Subject;
                    }
                }
                else if (completeText == null)
                {
                    return messageSubject;
                }

                return completeText.Subject;
            }
        }

        public string Sender
        {
            get { return senderName; }
        }

        public System.Drawing.Image SenderImage
        {
            get
            {
                return senderImage;
            }
        }

        internal uint TextNo
        {
            get { return textNo; }
        }

        /// <summary>
        /// ContentChanged fires after status updates, the sender name, the avatar and
        /// recipient-name changes; LoadingDone fires only after the first complete-text reply.
        /// </summary>
        public event EventHandler ContentChanged;
        public event EventHandler LoadingDone;

        #region fireevents
        private void FireContentChanged()
        {
            if (ContentChanged != null) ContentChanged(this, new EventArgs());
        }
        private void FireLoadingDone()
        {
            if (LoadingDone != null) LoadingDone(this, new EventArgs());
        }
        #endregion

        /// <summary>
        /// Removes only the TextUpdated subscription; replies to requests already sent still call
        /// back into this object.
        /// </summary>
        internal void DropEvents()
        {
            this.Server.TextUpdated -= server_TextUpdated;
        }

        /// <summary>
        /// Set from the status creation time on each status update, converted using the server's
        /// protocol version; it holds the default DateTime until then.
        /// </summary>
        public DateTime CreationTime
        {
            get;
            private set;
        }

    }
}
