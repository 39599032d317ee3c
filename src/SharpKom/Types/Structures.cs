/*
 * Declares the Protocol A records as classes of public fields and nothing else. Wire turns each
 * one into tokens and back by reflection, so the declared field order here is the order on the
 * wire: adding, removing or reordering a field changes what is sent and what is read. A class
 * whose fields are all BIT travels as one digit string, one character per field in declaration
 * order. Local_To_Global_Block_10 is the only selection in this file, carried through its Item
 * property and its two [Selector] nested classes. ARRAY and record fields are written and read in
 * place, recursively.
 */
namespace SharpKom.Types
{
    // The LysKOM data types of Protocol A, fields in the order of the specification.

    public class Conf_Type_1
    {
        /// <summary>
        /// Read as one token in the order rd_prot, original, secret, letterbox: a '1' sets a field,
        /// any other character clears it, and a shorter token leaves the trailing fields at their
        /// defaults.
        /// </summary>
        public BIT rd_prot, original, secret, letterbox;
    }

    public class Extended_Conf_Type_1
    {
        /// <summary>
        /// Eight flags in one token; if the server sends only four characters, the last four fields
        /// stay at their defaults because Wire stops at the token's end.
        /// </summary>
        public BIT rd_prot, original, secret, letterbox, allow_anonymous, forbid_secret, reserved2, reserved3;
    }

    public class Conf_Z_Info_7
    {
        public HOLLERITH name;
        public Conf_Type_1 type;
        public INT16 conf_no;
    }

    public class Conference_10
    {
        public HOLLERITH name;
        public Extended_Conf_Type_1 type;
        public Time_1 creation_time;
        public Time_1 last_written;
        public INT16 creator;
        public INT32 presentation;
        public INT16 supervisor;
        public INT16 permitted_submitters;
        public INT16 super_conf;
        public INT32 msg_of_day;
        public INT32 nice;
        public INT32 keep_commented;
        public INT16 no_of_members;
        public INT32 first_local_no;
        public INT32 no_of_texts;
        public INT32 expire;
        /// <summary>
        /// If the token after the count is not "{", Wire builds this array empty and does not look
        /// for a closing brace.
        /// </summary>
        public ARRAY<Aux_Item_10> aux_items;
    }

    public class UConference_8
    {
        public HOLLERITH name;
        public Extended_Conf_Type_1 type;
        public INT32 highest_local_no;
        public INT32 nice;
    }

    public class Text_Stat_10
    {
        public Time_1 creation_time;
        public INT16 author;
        public INT32 no_of_lines;
        public INT32 no_of_chars;
        public INT16 no_of_marks;
        public ARRAY<Misc_Info_1> misc_info;
        public ARRAY<Aux_Item_10> aux_items;
    }

    public class Priv_Bits_1
    {
        /// <summary>
        /// Sixteen flags, so one sixteen-character token is needed to fill them all; the flgN
        /// fields only hold their positions in the token.
        /// </summary>
        public BIT wheel, admin, statistic, create_pers, create_conf, change_name,
            flg7, flg8, flg9, flg10, flg11, flg12, flg13, flg14, flg15, flg16;
    }

    public class Personal_Flags_1
    {
        public BIT unread_is_secret, flg2, flg3, flg4, flg5, flg6, flg7, flg8;
    }

    public class Person_1
    {
        public HOLLERITH username;
        public Priv_Bits_1 privileges;
        public Personal_Flags_1 flags;
        public Time_1 last_login;
        public INT32 user_area;
        public INT32 total_time_present;
        public INT32 sessions;
        public INT32 created_lines;
        public INT32 created_bytes;
        public INT32 read_texts;
        public INT32 no_of_text_fetches;
        public INT16 created_persons;
        public INT16 created_confs;
        public INT32 first_created_local_no;
        public INT32 no_of_created_texts;
        public INT16 no_of_marks;
        public INT16 no_of_confs;
    }

    public class Membership_Type_10
    {
        public BIT invitation, passive, secret, passive_message_invert, reserved2, reserved3, reserved4, reserved5;
    }

    public class Member_10
    {
        public INT16 member;
        public INT16 added_by;
        public Time_1 added_at;
        public Membership_Type_10 type;
    }

    public class Read_Range_11
    {
        public INT32 first_read;
        public INT32 last_read;
    }

    public class Membership_11
    {
        public INT32 position;
        public Time_1 last_time_read;
        public INT16 conference;
        public INT8 priority;
        /// <summary>
        /// Each Read_Range_11 is read in place as two INT32 values, first_read then last_read.
        /// </summary>
        public ARRAY<Read_Range_11> read_ranges;
        public INT16 added_by;
        public Time_1 added_at;
        public Membership_Type_10 type;
    }

    public class Mark_1
    {
        public INT32 text_no;
        public INT8 type;
    }

    public class Info_10
    {
        public INT32 version;
        public INT16 conf_pres_conf;
        public INT16 pers_pres_conf;
        public INT16 motd_conf;
        public INT16 kom_news_conf;
        public INT32 motd_of_lyskom;
        public ARRAY<Aux_Item_10> aux_item_list;
    }

    public class Version_Info_7
    {
        public INT32 protocol_version;
        public HOLLERITH server_software;
        public HOLLERITH software_version;
    }

    public class Who_Info_1
    {
        public INT16 person;
        public INT16 working_conference;
        public INT32 session;
        public HOLLERITH what_am_i_doing;
        public HOLLERITH username;
    }

    public class Static_Session_Info_9
    {
        public HOLLERITH username;
        public HOLLERITH hostname;
        public HOLLERITH ident_user;
        public Time_1 connection_time;
    }

    public class Session_Flags_9
    {
        public BIT invisible, user_active_used, user_absent, reserved3, reserved4, reserved5, reserved6, reserved7;
    }

    public class Dynamic_Session_Info_9
    {
        public INT32 session;
        public INT16 person;
        public INT16 working_conference;
        public INT32 idle_time;
        public Session_Flags_9 flags;
        public HOLLERITH what_am_i_doing;
    }

    public class Text_Number_Pair_10
    {
        public INT32 local_number;
        public INT32 global_number;
    }

    public class Text_List_10
    {
        public INT32 first_local_no;
        public ARRAY<INT32> texts;
    }

    /// <summary>
    /// A selection: on the wire a selector number comes first, then the Item of the chosen nested
    /// class. Selector 0 reads an ARRAY of number pairs, and selector 1 reads first_local_no
    /// followed by the texts array. Any other selector makes Wire throw InvalidDataException.
    /// </summary>
    public class Local_To_Global_Block_10
    {
        /// <summary>
        /// Must hold a sparse_block or dense_block instance. It is declared as object, so Wire
        /// takes the selector from the runtime type of the value stored here.
        /// </summary>
        public object Item { get; set; }

        [Selector(0)]
        public class sparse_block
        {
            public ARRAY<Text_Number_Pair_10> Item { get; set; }
        }

        [Selector(1)]
        public class dense_block
        {
            public Text_List_10 Item { get; set; }
        }
    }

    public class Text_Mapping_10
    {
        public INT32 range_begin;
        public INT32 range_end;
        /// <summary>
        /// Read as a number, and any nonzero value gives true.
        /// </summary>
        public BOOL more_texts_exists;
        /// <summary>
        /// Written and read as the selector followed by the tail of the chosen alternative.
        /// </summary>
        public Local_To_Global_Block_10 block;
    }
}
