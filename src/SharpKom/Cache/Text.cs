using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SharpKom.Requests;
using SharpKom.Types;

namespace SharpKom.Cache
{
    /// <summary>
    /// A text as the cache knows it: one object per text number and login, updated in place when its
    /// status or body arrives or changes (Server.TextUpdated tells). The status is null until it has
    /// come, and again when the text is gone; the body is null until it has come. Any thread may read it.
    /// </summary>
    public class Text
    {
        static readonly Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
        static readonly ARRAY<Misc_Info_1> noMiscInfo = new Misc_Info_1[0];
        static readonly ARRAY<Aux_Item_10> noAuxItems = new Aux_Item_10[0];

        readonly Cache cache;
        volatile Text_Stat_10 textStat;
        volatile string raw;
        volatile string decoded;

        // Owned by the server under Cache.Sync: requests on their way and callbacks waiting for them.
        internal bool Stale;
        internal Request StatRequest, BodyRequest;
        internal readonly List<KeyValuePair<bool, TextCollection.OnTextUpdated>> Waiters = new List<KeyValuePair<bool, TextCollection.OnTextUpdated>>();

        internal Text(Cache cache, uint textNo)
        {
            this.cache = cache;
            TextNo = textNo;
        }

        public uint TextNo { get; private set; }

        public Text_Stat_10 TextStat
        {
            get { return textStat; }
            internal set
            {
                textStat = value;
                Decode();
            }
        }

        /// <summary>The body as the server sent it, one char per byte; null until fetched.</summary>
        internal string RawData
        {
            get { return raw; }
            set
            {
                raw = value;
                Decode();
            }
        }

        void Decode()
        {
            string data = raw;
            decoded = data == null ? null : DecodeBody(data, ContentType);
        }

        /// <summary>The first line of the body (decoded by its charset); null until the body has come.</summary>
        public string Subject
        {
            get { return decoded == null ? null : SubjectFromTextData(decoded); }
        }

        /// <summary>The body after the subject line; null until the body has come.</summary>
        public string TextContent
        {
            get { return decoded == null ? null : TextContentFromTextData(decoded); }
        }

        /// <summary>The data of the content-type aux item ("text/plain;charset=utf-8"), null if none.</summary>
        public string ContentType
        {
            get
            {
                Aux_Item_10 item = Aux_Items.FirstOrDefault(a => a.TagAsEnum == Aux_Item_Tags.content_type && !a.flags.deleted);
                return item == null ? null : (string)item.data;
            }
        }

        public DateTime Creation_time
        {
            get
            {
                Text_Stat_10 stat = textStat;
                return stat == null ? DateTime.MinValue : Conversions.ToDateTime(stat.creation_time, cache.ProtocolVersion);
            }
        }

        /// <summary>The author, 0 when anonymous or unknown.</summary>
        public uint Author
        {
            get
            {
                Text_Stat_10 stat = textStat;
                return stat == null ? 0 : (uint)stat.author;
            }
        }

        /// <summary>Put aside by the user (Server.SuspendText): skipped by the reading order, still unread on the server.</summary>
        public bool Suspended
        {
            get { return cache.IsSuspended(TextNo); }
        }

        /// <summary>The misc-info list; empty while the status is unknown.</summary>
        public ARRAY<Misc_Info_1> Misc_Info
        {
            get
            {
                Text_Stat_10 stat = textStat;
                return stat == null ? noMiscInfo : stat.misc_info;
            }
        }

        public IEnumerable<MiscInfoGroups.MiscInfoGroup> Misc_InfoGroups
        {
            get { return MiscInfoGroups.GetGroups(Misc_Info); }
        }

        /// <summary>The aux items; empty while the status is unknown.</summary>
        public ARRAY<Aux_Item_10> Aux_Items
        {
            get
            {
                Text_Stat_10 stat = textStat;
                return stat == null ? noAuxItems : stat.aux_items;
            }
        }

        /// <summary>The fast replies (aux items fast-reply) that are not deleted.</summary>
        public IEnumerable<Aux_Item_10> Fast_Replies
        {
            get { return Aux_Items.Where(a => a.TagAsEnum == Aux_Item_Tags.fast_reply && !a.flags.deleted).ToArray(); }
        }

        /// <summary>
        /// Decodes a body sent one char per byte by the charset of its content type: ISO-8859-1
        /// unless the content type names another charset (UTF-8, ...); images stay as they are.
        /// </summary>
        internal static string DecodeBody(string data, string contentType)
        {
            if (contentType == null || contentType.TrimStart().StartsWith("image", StringComparison.OrdinalIgnoreCase))
                return data;
            Match charset = Regex.Match(contentType, @"charset\s*=\s*""?([^"";\s]+)", RegexOptions.IgnoreCase);
            if (!charset.Success)
                return data;
            try
            {
                Encoding encoding = Encoding.GetEncoding(charset.Groups[1].Value);
                return encoding.CodePage == 20127 ? data : encoding.GetString(latin1.GetBytes(data));
            }
            catch (ArgumentException)
            {
                return data;
            }
        }

        /// <summary>The subject: the body up to its first line end.</summary>
        public static string SubjectFromTextData(string textData)
        {
            textData = textData ?? "";
            int end = textData.IndexOf('\n');
            return end < 0 ? textData : textData.Substring(0, end);
        }

        /// <summary>The text proper: the body after its first line end.</summary>
        public static string TextContentFromTextData(string textData)
        {
            textData = textData ?? "";
            int end = textData.IndexOf('\n');
            return end < 0 ? "" : textData.Substring(end + 1);
        }

        /// <summary>Bytes as a string of one char per byte (ISO-8859-1), as a HOLLERITH carries them.</summary>
        public static string ConvertRawContent(byte[] content)
        {
            return latin1.GetString(content);
        }

        /// <summary>Whether every char of <paramref name="s"/> is in ISO-8859-1, the server's charset.</summary>
        public static bool CanEncode(string s)
        {
            return s.All(c => c <= '\u00ff');
        }

        /// <summary>The bytes of <paramref name="s"/> in <paramref name="to"/>, as chars of <paramref name="from"/> (UTF-8 bytes carried as ISO-8859-1 chars).</summary>
        public static string ConvertEncoding(string s, Encoding to, Encoding from)
        {
            return from.GetString(to.GetBytes(s));
        }
    }

    /// <summary>The texts of one login, by number; any thread.</summary>
    public class TextCollection
    {
        public delegate void OnTextUpdated(Text text);

        readonly Cache cache;
        readonly Dictionary<uint, Text> texts = new Dictionary<uint, Text>();

        internal TextCollection(Cache cache)
        {
            this.cache = cache;
        }

        /// <summary>The text's object, made if new.</summary>
        internal Text Get(uint textNo)
        {
            lock (texts)
            {
                Text text;
                if (!texts.TryGetValue(textNo, out text))
                    texts[textNo] = text = new Text(cache, textNo);
                return text;
            }
        }

        /// <summary>The text's object, or null if the cache has never seen it.</summary>
        internal Text Peek(uint textNo)
        {
            lock (texts)
            {
                Text text;
                return texts.TryGetValue(textNo, out text) ? text : null;
            }
        }

        /// <summary>The numbers of the texts whose status or body is cached.</summary>
        internal List<uint> Numbers()
        {
            lock (texts)
                return texts.Values.Where(t => t.TextStat != null || t.RawData != null).Select(t => t.TextNo).OrderBy(n => n).ToList();
        }
    }
}
