using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SharpKom.Server.UserArea
{
    /// <summary>
    /// Protocol A HOLLERITH strings (<c>&lt;length&gt;H&lt;bytes&gt;</c>) inside a user-area text.
    /// The text is handled as ISO-8859-1: one char is one byte, so lengths are char counts.
    /// </summary>
    internal static class Hollerith
    {
        public static string Write(string value)
        {
            return value.Length.ToString(CultureInfo.InvariantCulture) + "H" + value;
        }

        public static string WriteList(IEnumerable<string> values)
        {
            return string.Join(" ", values.Select(Write));
        }

        /// <summary>Chars outside ISO-8859-1 become '?', one char for one, so lengths stay right.</summary>
        public static string ToLatin1(string text)
        {
            return new string(text.Select(c => c > '\u00ff' ? '?' : c).ToArray());
        }

        public static void SkipSpace(string text, ref int pos)
        {
            while (pos < text.Length && " \n\t\r".IndexOf(text[pos]) >= 0)
                pos++;
        }

        /// <summary>Reads one HOLLERITH after optional white space; on failure pos is left unchanged.</summary>
        public static bool TryRead(string text, ref int pos, out string value)
        {
            value = null;
            int p = pos;
            SkipSpace(text, ref p);
            int start = p;
            long length = 0;
            while (p < text.Length && text[p] >= '0' && text[p] <= '9' && length <= text.Length)
                length = length * 10 + (text[p++] - '0');
            if (p == start || p >= text.Length || text[p] != 'H' || length > text.Length - p - 1)
                return false;
            value = text.Substring(p + 1, (int)length);
            pos = p + 1 + (int)length;
            return true;
        }

        /// <summary>Reads a string-list (HOLLERITHs separated by white space); null unless all of it is one.</summary>
        public static List<string> ReadList(string text)
        {
            var list = new List<string>();
            int pos = 0;
            string item;
            while (TryRead(text, ref pos, out item))
                list.Add(item);
            SkipSpace(text, ref pos);
            return pos == text.Length ? list : null;
        }
    }
}
