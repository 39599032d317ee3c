/*
 * Splits a flat misc-info list into groups, each opened by a recipient, comment-to, commented-in,
 * footnote-to or footnoted-in entry and holding the entries after it up to the next such one. The
 * nested MiscInfoGroup derives from the Types group class through the Group alias, and its
 * constructor is internal.
 */
using System.Collections.Generic;
using SharpKom.Types;
using Group = SharpKom.Types.MiscInfoGroups.MiscInfoGroup;

namespace SharpKom
{
    /// <summary>Splits a misc-info list into its groups (the namespace SharpKom.Types.MiscInfoGroups holds the group's base).</summary>
    public static class MiscInfoGroups
    {
        public class MiscInfoGroup : Group
        {
            internal MiscInfoGroup(GroupType type)
                : base(type)
            {
            }
        }

        public static IEnumerable<MiscInfoGroup> GetGroups(ARRAY<Misc_Info_1> miscInfo)
        {
            var groups = new List<MiscInfoGroup>();
            if (miscInfo == null)
                return groups;
            MiscInfoGroup current = null;
            foreach (Misc_Info_1 item in miscInfo)
            {
                Group.GroupType type = item.Item is Misc_Info_1.IRecipientish ? Group.GroupType.Recipient
                    : item.Item is Misc_Info_1.comment_to ? Group.GroupType.CommentToText
                    : item.Item is Misc_Info_1.commented_in ? Group.GroupType.CommentedInText
                    : item.Item is Misc_Info_1.footnote_to ? Group.GroupType.FootnoteToText
                    : item.Item is Misc_Info_1.footnoted_in ? Group.GroupType.FootnotedInText
                    : Group.GroupType.Unknown;
                // An entry of none of the known kinds joins the current group, and only a list
                // that starts with one opens an Unknown group. For example, a recipient entry,
                // then an entry of another kind, then a comment_to gives a Recipient group of two
                // and a CommentToText group of one. A null list gives no groups.
                if (type != Group.GroupType.Unknown || current == null)
                {
                    current = new MiscInfoGroup(type);
                    groups.Add(current);
                }
                current.Items.Add(item);
            }
            return groups;
        }
    }
}
