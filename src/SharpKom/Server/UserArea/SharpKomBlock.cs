using System.Collections.Generic;

namespace SharpKom.Server.UserArea
{
    /// <summary>
    /// SharpKOM's own block, <c>sharpkom</c>, with the syntax of the common block: person and
    /// conference lists (friends, morons, filtered senders and recipients), auto-reviewed mark
    /// types, skip-texts-by-morons and the user's mark type names. Null removes a variable;
    /// what the getters return is a fresh copy.
    /// </summary>
    public class SharpKomBlock : VariableBlock
    {
        public List<int> kom_friends
        {
            get { return GetIntList("kom-friends"); }
            set { SetIntList("kom-friends", value); }
        }

        public List<int> kom_friends__OrDefault(List<int> def = null)
        {
            return kom_friends ?? def ?? new List<int>();
        }

        public List<int> kom_morons
        {
            get { return GetIntList("kom-morons"); }
            set { SetIntList("kom-morons", value); }
        }

        public List<int> kom_morons__OrDefault(List<int> def = null)
        {
            return kom_morons ?? def ?? new List<int>();
        }

        public List<int> kom_ignore_message_senders
        {
            get { return GetIntList("kom-ignore-message-senders"); }
            set { SetIntList("kom-ignore-message-senders", value); }
        }

        public List<int> kom_ignore_message_senders__OrDefault(List<int> def = null)
        {
            return kom_ignore_message_senders ?? def ?? new List<int>();
        }

        public List<int> kom_ignore_message_recipients
        {
            get { return GetIntList("kom-ignore-message-recipients"); }
            set { SetIntList("kom-ignore-message-recipients", value); }
        }

        public List<int> kom_ignore_message_recipients__OrDefault(List<int> def = null)
        {
            return kom_ignore_message_recipients ?? def ?? new List<int>();
        }

        public List<int> auto_review_mark_types
        {
            get { return GetIntList("auto-review-mark-types"); }
            set { SetIntList("auto-review-mark-types", value); }
        }

        public List<int> auto_review_mark_types__OrDefault(List<int> def = null)
        {
            return auto_review_mark_types ?? def ?? new List<int>();
        }

        public bool? skip_texts_by_morons
        {
            get { return GetBool("skip-texts-by-morons"); }
            set { SetBool("skip-texts-by-morons", value); }
        }

        public bool skip_texts_by_morons__OrDefault(bool def)
        {
            return skip_texts_by_morons ?? def;
        }

        public Dictionary<int, string> mark_type_names
        {
            get { return GetIntStringMap("mark-type-names"); }
            set { SetIntStringMap("mark-type-names", value); }
        }

        public Dictionary<int, string> mark_type_names__OrDefault(Dictionary<int, string> def = null)
        {
            return mark_type_names ?? def ?? new Dictionary<int, string>();
        }

        /// <summary>"name (type)" with the user's name, else the built-in one; else the number.</summary>
        public string GetMarkTypeDisplayString(int markType)
        {
            string name;
            if (mark_type_names__OrDefault().TryGetValue(markType, out name) && !string.IsNullOrEmpty(name))
                return name + " (" + markType.ToString() + ")";
            return GetDefaultStringOrNull(markType) ?? markType.ToString();
        }

        /// <summary>
        /// The built-in display string of a mark type, or null. There are none: the server gives
        /// mark types no meaning (Protocol A, mark-text), and the default mark type is a per-user
        /// setting (common block, default-mark), so any name is the user's own.
        /// </summary>
        public string GetDefaultStringOrNull(int markType)
        {
            return null;
        }
    }
}
