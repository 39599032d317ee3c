using System.Collections.Generic;

namespace SharpKom.Types.MiscInfoGroups
{
    /// <summary>
    /// One group of a misc-info list: a recipient, comment or footnote link with the items that
    /// belong to it (local number, received-at, sender, sent-at). See SharpKom.MiscInfoGroups.GetGroups.
    /// </summary>
    public class MiscInfoGroup
    {
        public enum GroupType
        {
            Unknown,
            Recipient,
            SimpleRecipient = Recipient,
            CommentToText,
            comment_to = CommentToText,
            CommentedInText,
            comment_in = CommentedInText,
            FootnoteToText,
            footnote_to = FootnoteToText,
            FootnotedInText,
            footnote_in = FootnotedInText,
        }

        internal MiscInfoGroup(GroupType type)
        {
            GetGroupType = type;
            Items = new List<Misc_Info_1>();
        }

        public GroupType GetGroupType { get; private set; }

        public List<Misc_Info_1> Items { get; private set; }
    }
}
