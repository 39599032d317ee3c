/*
 * Provides header-line contents for the message view. SharpkomRcpHeaderContent shows one recipient
 * conference. It takes the name from the member-conference cache, or, when the cache gives only
 * the bracketed number, asks the server and raises HeaderUpdated once the name arrives. It also
 * picks a brush from the user's friend, moron and filter lists or the user's own number.
 * SharpKomSenderHeaderContent wraps a sender name together with its author number and a brush
 * chosen by the caller.
 */
using System;
using SharpKom.Server;
using SharpKom.Requests;
using SharpKom.Types;
using SharpKom.Server.UserArea;
using System.Drawing;
using MessageTreeControl;

namespace SharpKom.GUI
{
    public class SharpkomRcpHeaderContent : IHeaderLineContent
    {
        public event EventHandler<EventArgs> HeaderUpdated;

        Misc_Info_1.IRecipientish rcpt;

        public uint ConfNo
        {
            get { return (uint)rcpt.Item; }
        }

        public string DisplayTypeName
        {
            get { return rcpt.DisplayTypeName; }
        }

        /// <summary>
        /// Compares exact runtime types, so two recipient kinds for the same conference count as
        /// different.
        /// </summary>
        internal bool HasType(Misc_Info_1.IRecipientish testItem)
        {
            return rcpt.GetType() == testItem.GetType();
        }

        public bool LinkItalic { get; private set; }
        private string displayName;

        /// <summary>
        /// The display name starts as "[N]" (for conference 42, "[42]"). A cached name that differs
        /// from this is used directly. If the cached name equals the placeholder exactly, a uconf
        /// status request is sent and OnGotConfname replaces the name later.
        /// </summary>
        public SharpkomRcpHeaderContent(Misc_Info_1.IRecipientish rcpt, Server.Server server, bool italic)
        {
            this.rcpt = rcpt;
            this.LinkItalic = italic;
            this.displayName = string.Format("[{0}]", this.ConfNo);

            string cachedConfName = server.MemberConferences[this.ConfNo].Name;
            if (cachedConfName != displayName)
            {
                this.displayName = cachedConfName;
            }
            else
            {
                get_uconf_stat_8 getConfName = new get_uconf_stat_8();
                getConfName.conference = (INT16)this.ConfNo;
                getConfName.Complete += OnGotConfname;
                server.Send(getConfName);
            }

            // The brush is chosen by first match: friend, moron, filtered sender, filtered
            // recipient, then the user's own number. If none match, the brush stays null.
            var userAreaCache = server.CurrentUserAreaCache;

            if (userAreaCache.IsFriend(this.ConfNo))
            {
                this.specialTextColor = new System.Drawing.SolidBrush(Options.Colors.KomFriendColor);
                
            }
            else if (userAreaCache.IsMoron(this.ConfNo))
            {
                this.specialTextColor = new System.Drawing.SolidBrush(Options.Colors.KomMoronColor);
                
            }
            else if (userAreaCache.IsFilterSender(this.ConfNo))
            {
                this.specialTextColor = new System.Drawing.SolidBrush(Options.Colors.KomFilterColor);
                
            }
            else if (userAreaCache.IsFilterRecipient(this.ConfNo))
            {
                this.specialTextColor = new System.Drawing.SolidBrush(Options.Colors.KomFilterColor);
                
            }
            else if (this.ConfNo == server.MyNumber)
            {
                this.specialTextColor = new System.Drawing.SolidBrush(Options.Colors.KomMyOwnColor);
            }
        }

        /// <summary>
        /// The handler unsubscribes itself. On error the current name stays and no event fires.
        /// </summary>
        private void OnGotConfname(Request request)
        {
            request.Complete -= OnGotConfname;
            if (!request.error.isError)
            {
                get_uconf_stat_8 res = (get_uconf_stat_8)request;
                this.displayName = (string)res.response.name;
                FireUpdate();
            }
        }

        private void FireUpdate()
        {
            if (this.HeaderUpdated != null) this.HeaderUpdated(this, new EventArgs());
        }

        #region IHeaderLineContent Members

        public string Content
        {
            get { return displayName; }
        }

        private Brush specialTextColor;

        public Brush SpecialTextColor
        {
            get { return specialTextColor; }
        }

        #endregion
    }

    /// <summary>
    /// The brush is fixed at construction; null means no special color.
    /// </summary>
    public class SharpKomSenderHeaderContent : HeaderLineContent
    {
        public uint AuthorNo
        {
            get;
            private set;
        }

        public SharpKomSenderHeaderContent(string sender, uint authorNo, Brush specialTextColor)
            : base(sender)
        {
            this.AuthorNo = authorNo;
            this.specialTextColor = specialTextColor;
        }
       
        private readonly Brush specialTextColor = null;

        public override Brush SpecialTextColor
        {
            get
            {
                return specialTextColor;
            }
        }
    }
}
