/*
 * Defines the aux-item records exchanged with the server, their tag numbers and the rule for which
 * objects a tag may be set on. Aux_Item_10 is an item as read, with its number, creator and
 * creation time. Aux_Item_Input_10 carries only what a new item needs. TagAsEnum views the raw
 * INT32 tag through Aux_Item_Tags. AuxItemTypeMap keys its own table by the same numbers, with a
 * bit mask per tag, and falls back to a range rule for tags it does not list.
 */
using System.Collections.Generic;

namespace SharpKom.Types
{
    public class Aux_Item_Flags_10
    {
        /// <summary>
        /// BIT defaults to false, so an instance from the parameterless constructor has every flag
        /// clear.
        /// </summary>
        public BIT deleted, inherit, secret, hide_creator, dont_garb, reserved2, reserved3, reserved4;

        public Aux_Item_Flags_10()
        {
        }

        /// <summary>All flags set to <paramref name="all"/>.</summary>
        public Aux_Item_Flags_10(bool all)
        {
            // Each bool is turned into a BIT by BIT's implicit conversion from bool.
            deleted = inherit = secret = hide_creator = dont_garb = reserved2 = reserved3 = reserved4 = all;
        }
    }

    public class Aux_Item_10
    {
        public INT32 aux_no;
        public INT32 tag;
        public INT16 creator;
        public Time_1 created_at;
        public Aux_Item_Flags_10 flags;
        public INT32 inherit_limit;
        public HOLLERITH data;

        public Aux_Item_Tags TagAsEnum
        {
            // The INT32 goes to uint by its implicit conversion, then is cast to the enum. A
            // number with no named member still casts, to an unnamed enum value.
            get { return (Aux_Item_Tags)(uint)tag; }
        }
    }

    public class Aux_Item_Input_10
    {
        public INT32 tag;
        public Aux_Item_Flags_10 flags;
        public INT32 inherit_limit;
        public HOLLERITH data;

        public Aux_Item_Tags TagAsEnum
        {
            get { return (Aux_Item_Tags)(uint)tag; }
            set { tag = (uint)value; }
        }
    }

    /// <summary>The aux-item tags of Protocol A (and the names the client also knows them by).</summary>
    public enum Aux_Item_Tags
    {
        /// <summary>
        /// Alias names share their number, so a comparison with either name matches. ToString on
        /// such a value may give either name.
        /// </summary>
        content_type = 1, ContentType = content_type,
        fast_reply = 2,
        cross_reference = 3,
        no_comments = 4, NoCommentsOnMe = no_comments,
        personal_comment = 5, PersonalCommentsOnMe = personal_comment,
        request_confirmation = 6, PresentationNoticeOnMe = request_confirmation,
        read_confirm = 7,
        redirect = 8,
        x_face = 9,
        alternate_name = 10,
        pgp_signature = 11,
        pgp_public_key = 12,
        e_mail_address = 13,
        faq_text = 14,
        creating_software = 15, Creating_Software = creating_software, generator = creating_software,
        mx_author = 16,
        mx_from = 17,
        mx_reply_to = 18,
        mx_to = 19,
        mx_cc = 20,
        mx_date = 21,
        mx_message_id = 22,
        mx_in_reply_to = 23,
        mx_misc = 24,
        mx_allow_filter = 25,
        mx_reject_forward = 26,
        notify_comments = 27,
        faq_for_conf = 28,
        recommended_conf = 29,
        allowed_content_type = 30,
        canonical_name = 31,
        mx_list_name = 32,
        send_comments_to = 33,
        world_readable = 34,
        mx_refuse_import = 35,
        elisp_client_read_faq = 10000,
        elisp_client_rejected_recommendation = 10001,
        mx_mime_belongs_to = 10100,
        mx_mime_part_in = 10101,
        mx_mime_misc = 10102,
        mx_envelope_sender = 10103,
        mx_mime_file_name = 10104,
        /// <summary>SharpKOM's own item on a letterbox: data is the number of the conference that comments to the person go to.</summary>
        LYSK = 20000,
    }

    /// <summary>Which objects each aux-item tag may be set on, as the specification lists them.</summary>
    public static class AuxItemTypeMap
    {
        /// <summary>
        /// text is an alias of Text, so the two compare equal in IsAuxTypeAllowed.
        /// </summary>
        public enum AuxItemApplyTo
        {
            Text,
            text = Text,
            Conference,
        }

        /// <summary>
        /// Bit masks: T|C (3) allows texts and conferences, and 0 allows neither.
        /// </summary>
        const int T = 1, C = 2;

        /// <summary>
        /// Tag 29 and tag 31 map to 0, so IsAuxTypeAllowed rejects them on both kinds of object.
        /// </summary>
        static readonly Dictionary<uint, int> map = new Dictionary<uint, int>
        {
            { 1, T }, { 2, T }, { 3, T | C }, { 4, T }, { 5, T }, { 6, T }, { 7, T }, { 8, C }, { 9, C },
            { 10, T | C }, { 11, T }, { 12, C }, { 13, C }, { 14, C }, { 15, T }, { 16, T }, { 17, T },
            { 18, T }, { 19, T }, { 20, T }, { 21, T }, { 22, T }, { 23, T }, { 24, T }, { 25, C }, { 26, C },
            { 27, C }, { 28, T }, { 29, 0 }, { 30, C }, { 31, 0 }, { 32, C }, { 33, C }, { 34, T }, { 35, C },
            { 10000, C }, { 10001, C }, { 10100, T }, { 10101, T }, { 10102, T }, { 10103, T }, { 10104, T },
            { 20000, C },
        };

        /// <summary>Tags in the client (10000-19999) and experimental (20000-29999) ranges that the list does not name are allowed anywhere.</summary>
        public static bool IsAuxTypeAllowed(uint tag, AuxItemApplyTo applyTo)
        {
            int where;
            // Example: tag 3 maps to T|C, and 3 & T is 1, so it is allowed on a text. Tag 20000
            // maps to C, so a text is refused even though 20000 lies in the range below.
            if (map.TryGetValue(tag, out where))
                return (where & (applyTo == AuxItemApplyTo.Text ? T : C)) != 0;
            // Only tags missing from the table get here. For example, 10500 is allowed anywhere,
            // while 36 is refused.
            return tag >= 10000 && tag < 30000;
        }
    }
}
