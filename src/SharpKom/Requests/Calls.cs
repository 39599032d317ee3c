using SharpKom.Server;
using SharpKom.Types;

namespace SharpKom.Requests
{
    // The calls of Protocol A that the client makes: parameters in the order of the specification.

    [Call(1)]
    public class logout_1 : Request
    {
    }

    [Call(2)]
    public class change_conference_1 : Request
    {
        public INT16 conference;
    }

    [Call(3)]
    public class change_name_1 : Request
    {
        public INT16 conference;
        public HOLLERITH new_name;
    }

    [Call(4)]
    public class change_what_i_am_doing_1 : Request
    {
        public HOLLERITH what_am_i_doing;
    }

    [Call(11)]
    public class delete_conf_1 : Request
    {
        public INT16 conf;
    }

    [Call(15)]
    public class sub_member_1 : Request
    {
        public INT16 conf_no;
        public INT16 pers_no;
    }

    [Call(16)]
    public class set_presentation_1 : Request
    {
        public INT16 conf_no;
        public INT32 text_no;
    }

    [Call(17)]
    public class set_etc_motd_1 : Request
    {
        public INT16 conf_no;
        public INT32 text_no;
    }

    [Call(18)]
    public class set_supervisor_1 : Request
    {
        public INT16 conf_no;
        public INT16 admin;
    }

    [Call(20)]
    public class set_super_conf_1 : Request
    {
        public INT16 conf_no;
        public INT16 super_conf;
    }

    [Call(22)]
    public class set_garb_nice_1 : Request
    {
        public INT16 conf_no;
        public INT32 nice;
    }

    [Call(23)]
    public class get_marks_1 : Request
    {
        public ARRAY<Mark_1> response;
    }

    [Call(25)]
    public class get_text_1 : Request
    {
        public INT32 text;
        public INT32 start_char;
        /// <summary>
        /// int.MaxValue asks for everything from start_char to the end, so setting only text
        /// fetches the whole text.
        /// </summary>
        public INT32 end_char = int.MaxValue;
        /// <summary>
        /// A field named response receives the reply; the fields above it are the parameters, in
        /// the order of the specification.
        /// </summary>
        public HOLLERITH response;
    }

    [Call(27)]
    public class mark_as_read_1 : Request
    {
        public INT16 conference;
        public ARRAY<INT32> text;
    }

    [Call(30)]
    public class add_recipient_1 : Request
    {
        public INT32 text_no;
        public INT16 conf_no;
        public Info_Type_1 recpt_type;
    }

    [Call(31)]
    public class sub_recipient_1 : Request
    {
        public INT32 text_no;
        public INT16 conf_no;
    }

    [Call(32)]
    public class add_comment_1 : Request
    {
        public INT32 text_no;
        public INT32 comment_to;
    }

    [Call(33)]
    public class sub_comment_1 : Request
    {
        public INT32 text_no;
        public INT32 comment_to;
    }

    [Call(35)]
    public class get_time_1 : Request
    {
        public Time_1 response;
    }

    [Call(37)]
    public class add_footnote_1 : Request
    {
        public INT32 text_no;
        public INT32 footnote_to;
    }

    [Call(38)]
    public class sub_footnote_1 : Request
    {
        public INT32 text_no;
        public INT32 footnote_to;
    }

    [Call(40)]
    public class set_unread_1 : Request
    {
        public INT16 conf_no;
        public INT32 no_of_unread;
    }

    [Call(49)]
    public class get_person_stat_1 : Request
    {
        public INT16 pers_no;
        public Person_1 response;
    }

    [Call(57)]
    public class set_user_area_2 : Request
    {
        public INT16 pers_no;
        public INT32 user_area;
    }

    [Call(62)]
    public class login_62 : Request
    {
        public INT16 person;
        public HOLLERITH passwd;
        public BOOL invisible;
    }

    [Call(69)]
    public class set_client_version_69 : Request
    {
        public HOLLERITH client_name;
        public HOLLERITH client_version;
    }

    [Call(70)]
    public class get_client_name_6 : Request
    {
        /// <summary>
        /// Session numbers are INT32, unlike the INT16 person and conference numbers.
        /// </summary>
        public INT32 session;
        public HOLLERITH response;
    }

    [Call(71)]
    public class get_client_version_6 : Request
    {
        public INT32 session;
        public HOLLERITH response;
    }

    [Call(72)]
    public class mark_text_4 : Request
    {
        public INT32 text;
        public INT8 mark_type;
    }

    [Call(73)]
    public class unmark_text_6 : Request
    {
        public INT32 text_no;
    }

    [Call(74)]
    public class re_z_lookup_74 : Request
    {
        public HOLLERITH regexp;
        public BOOL want_persons;
        public BOOL want_confs;
        public ARRAY<Conf_Z_Info_7> response;
    }

    [Call(75)]
    public class get_version_info_75 : Request
    {
        public Version_Info_7 response;
    }

    [Call(76)]
    public class lookup_z_name_76 : Request
    {
        public HOLLERITH name;
        public BOOL want_pers;
        public BOOL want_confs;
        public ARRAY<Conf_Z_Info_7> response;
    }

    [Call(78)]
    public class get_uconf_stat_8 : Request
    {
        /// <summary>
        /// Server.Send answers this call from its cache unless Info.FlushCache is set.
        /// </summary>
        public INT16 conference;
        public UConference_8 response;
    }

    /// <summary>get-uconf-stat answered as a name-lookup hit (Conf-Z-Info) for one conference number.</summary>
    [Call(78)]
    public class GetConfInfo : Request
    {
        /// <summary>
        /// The single parameter of call 78. The conf_no of the result is copied from here, not
        /// taken from the reply.
        /// </summary>
        public INT16 confNo;
        public Conf_Z_Info_7 response;

        /// <summary>
        /// Reads an ordinary get-uconf-stat reply but keeps only the name and the rd_prot,
        /// original, secret and letterbox bits. Any other bits of the reply's type are dropped.
        /// </summary>
        internal override void ReadReply(ReceiveBuffer buffer)
        {
            var stat = (UConference_8)Wire.Read(typeof(UConference_8), buffer);
            var type = new Conf_Type_1 { rd_prot = stat.type.rd_prot, original = stat.type.original, secret = stat.type.secret, letterbox = stat.type.letterbox };
            // Server.BeforeComplete stores this result in its conference table, so GetConfInfo can
            // find it later by name or number.
            response = new Conf_Z_Info_7 { name = stat.name, type = type, conf_no = confNo };
        }
    }

    [Call(80)]
    public class accept_async_80 : Request
    {
        /// <summary>
        /// Server.Connect fills this list with AsyncHandler.MessageNumbers.
        /// </summary>
        public ARRAY<INT32> request_list;
    }

    [Call(82)]
    public class user_active_82 : Request
    {
    }

    [Call(83)]
    public class who_is_on_dynamic_9 : Request
    {
        public BOOL want_visible;
        public BOOL want_invisible;
        public INT32 active_last;
        public ARRAY<Dynamic_Session_Info_9> response;
    }

    [Call(84)]
    public class get_static_session_info_9 : Request
    {
        public INT32 session_no;
        public Static_Session_Info_9 response;
    }

    [Call(86)]
    public class create_text_10 : Request
    {
        public HOLLERITH text;
        public ARRAY<Misc_Info_1> misc_info;
        public ARRAY<Aux_Item_Input_10> aux_items;
        /// <summary>
        /// The number of the new text.
        /// </summary>
        public INT32 response;
    }

    [Call(87)]
    public class create_anonymous_text_10 : Request
    {
        public HOLLERITH text;
        public ARRAY<Misc_Info_1> misc_info;
        public ARRAY<Aux_Item_Input_10> aux_items;
        public INT32 response;
    }

    [Call(88)]
    public class create_conf_10 : Request
    {
        public HOLLERITH name;
        /// <summary>
        /// These defaults let a caller create a conference without setting a type or aux-items. An
        /// empty C# array is assigned to ARRAY here.
        /// </summary>
        public Extended_Conf_Type_1 type = new Extended_Conf_Type_1();
        public ARRAY<Aux_Item_Input_10> aux_items = new Aux_Item_Input_10[0];
        public INT16 response;
    }

    [Call(89)]
    public class create_person_89 : Request
    {
        public HOLLERITH name;
        public HOLLERITH passwd;
        public Personal_Flags_1 flags;
        public ARRAY<Aux_Item_Input_10> aux_items;
        /// <summary>
        /// The new person's number, which Server.Login then logs in as.
        /// </summary>
        public INT16 response;
    }

    [Call(90)]
    public class get_text_stat_10 : Request
    {
        public INT32 text_no;
        public Text_Stat_10 response;
    }

    [Call(91)]
    public class get_conf_stat_10 : Request
    {
        public INT16 conf_no;
        public Conference_10 response;
    }

    [Call(92)]
    public class modify_text_info_10 : Request
    {
        public INT32 text;
        public ARRAY<INT32> delete;
        public ARRAY<Aux_Item_Input_10> add;
    }

    [Call(93)]
    public class modify_conf_info_10 : Request
    {
        public INT16 conf;
        public ARRAY<INT32> delete;
        public ARRAY<Aux_Item_Input_10> add;
    }

    [Call(94)]
    public class get_info_10 : Request
    {
        public Info_10 response;
    }

    [Call(100)]
    public class add_member_10 : Request
    {
        public INT16 conf_no;
        public INT16 pers_no;
        public INT8 priority;
        public INT16 where;
        /// <summary>
        /// A default type, so that callers can leave it unset.
        /// </summary>
        public Membership_Type_10 type = new Membership_Type_10();
    }

    [Call(101)]
    public class get_members_10 : Request
    {
        public INT16 conf;
        public INT16 first;
        public INT16 no_of_members;
        public ARRAY<Member_10> response;
    }

    [Call(103)]
    public class local_to_global_10 : Request
    {
        public INT16 conf_no;
        public INT32 first_local_no;
        public INT32 no_of_existing_texts;
        public Text_Mapping_10 response;
    }

    [Call(104)]
    public class map_created_texts_10 : Request
    {
        public INT16 author;
        public INT32 first_local_no;
        public INT32 no_of_existing_texts;
        public Text_Mapping_10 response;
    }

    [Call(105)]
    public class set_keep_commented_10 : Request
    {
        public INT16 conf_no;
        public INT32 keep_commented;
    }

    [Call(107)]
    public class query_read_texts_11 : Request
    {
        public INT16 person;
        public INT16 conference;
        public BOOL want_read_ranges;
        public INT32 max_ranges;
        public Membership_11 response;
    }

    [Call(108)]
    public class get_membership_11 : Request
    {
        public INT16 person;
        public INT16 first;
        public INT16 no_of_confs;
        public BOOL want_read_ranges;
        public INT32 max_ranges;
        public ARRAY<Membership_11> response;
    }

    [Call(109)]
    public class mark_as_unread_11 : Request
    {
        public INT16 conference;
        public INT32 text;
    }

    [Call(115)]
    public class first_unused_text_no_11 : Request
    {
        public INT32 response;
    }

    [Call(120)]
    public class set_connection_time_format_120 : Request
    {
        /// <summary>
        /// Server.Connect sends this only to servers of protocol version 11 or later, with use_utc
        /// true.
        /// </summary>
        public BOOL use_utc;
    }
}
