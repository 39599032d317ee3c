/*
 * Models a misc-info item as a holder whose Item is one selection alternative. Each alternative
 * class carries a Selector number that equals its ENUMERATION_OF_Misc_Info_1 value, and its Item
 * holds that alternative's tail. Marker interfaces group the alternatives, so code can handle
 * every recipient kind or every text link through one type. Info_Type_1 names an alternative by
 * its enumeration value alone.
 */
namespace SharpKom.Types
{
    /// <summary>Protocol A Misc-Info: a SELECTION whose alternative (with its tail in Item) is in <see cref="Item"/>.</summary>
    public class Misc_Info_1
    {
        /// <summary>
        /// Callers can test Item against the interfaces below, for example IRecipientish, instead
        /// of against each class.
        /// </summary>
        public ISelectionOf_Misc_Info_1 Item { get; set; }

        /// <summary>
        /// Has no members. It only marks the types that may be stored in Item.
        /// </summary>
        public interface ISelectionOf_Misc_Info_1
        {
        }

        /// <summary>To, CC and BCC recipients.</summary>
        public interface IRecipientish : ISelectionOf_Misc_Info_1
        {
            /// <summary>
            /// A conference number, held in the 16-bit INT16.
            /// </summary>
            INT16 Item { get; }
            /// <summary>
            /// A fixed English label per class, for example "CC recipient".
            /// </summary>
            string DisplayTypeName { get; }
        }

        /// <summary>A link to another text.</summary>
        public interface IReferencingText : ISelectionOf_Misc_Info_1
        {
            /// <summary>
            /// The number of the other text.
            /// </summary>
            INT32 Item { get; }
        }

        /// <summary>This text comments or footnotes the text in Item.</summary>
        public interface IReferencingText_to : IReferencingText
        {
        }

        /// <summary>The text in Item comments or footnotes this text.</summary>
        public interface IReferencingText_in : IReferencingText
        {
        }

        /// <summary>
        /// The values jump from 9 to 15, so no alternative has a selector from 10 to 14. to, cc and
        /// bcc are aliases of the same numbers.
        /// </summary>
        public enum ENUMERATION_OF_Misc_Info_1
        {
            recpt = 0, to = recpt,
            cc_recpt = 1, cc = cc_recpt,
            comm_to = 2,
            comm_in = 3,
            footn_to = 4,
            footn_in = 5,
            loc_no = 6,
            rec_time = 7,
            sent_by = 8,
            sent_at = 9,
            bcc_recpt = 15, bcc = bcc_recpt,
        }

        /// <summary>
        /// 0 matches recpt, the value that Info_Type_1 takes by default.
        /// </summary>
        [Selector(0)]
        public class recipient : IRecipientish
        {
            public INT16 Item { get; set; }
            public string DisplayTypeName { get { return "Recipient"; } }
        }

        [Selector(1)]
        public class cc_recipient : IRecipientish
        {
            public INT16 Item { get; set; }
            public string DisplayTypeName { get { return "CC recipient"; } }
        }

        /// <summary>
        /// 15 matches bcc_recpt, the one value outside 0 to 9.
        /// </summary>
        [Selector(15)]
        public class bcc_recipient : IRecipientish
        {
            public INT16 Item { get; set; }
            public string DisplayTypeName { get { return "BCC recipient"; } }
        }

        [Selector(2)]
        public class comment_to : IReferencingText_to
        {
            public INT32 Item { get; set; }
        }

        [Selector(3)]
        public class commented_in : IReferencingText_in
        {
            public INT32 Item { get; set; }
        }

        [Selector(4)]
        public class footnote_to : IReferencingText_to
        {
            public INT32 Item { get; set; }
        }

        [Selector(5)]
        public class footnoted_in : IReferencingText_in
        {
            public INT32 Item { get; set; }
        }

        /// <summary>
        /// Item is a local text number, which the group comment ties to the recipient before it.
        /// </summary>
        [Selector(6)]
        public class local_no : ISelectionOf_Misc_Info_1
        {
            public INT32 Item { get; set; }
        }

        [Selector(7)]
        public class received_at : ISelectionOf_Misc_Info_1
        {
            public Time_1 Item { get; set; }
        }

        /// <summary>
        /// Item is a person number.
        /// </summary>
        [Selector(8)]
        public class sender : ISelectionOf_Misc_Info_1
        {
            public INT16 Item { get; set; }
        }

        [Selector(9)]
        public class sent_at : ISelectionOf_Misc_Info_1
        {
            public Time_1 Item { get; set; }
        }
    }

    /// <summary>Protocol A Info-Type (ENUMERATION-OF(Misc-Info)).</summary>
    public class Info_Type_1
    {
        public Misc_Info_1.ENUMERATION_OF_Misc_Info_1 type;

        /// <summary>
        /// Leaves type at 0, which is recpt.
        /// </summary>
        public Info_Type_1()
        {
        }

        public Info_Type_1(Misc_Info_1.ENUMERATION_OF_Misc_Info_1 type)
        {
            this.type = type;
        }
    }
}
