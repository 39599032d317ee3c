using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SharpKom.Server.UserArea
{
    /// <summary>
    /// A block with the syntax of the common block: lines of <c>variable HOLLERITH-value</c>.
    /// C# names have '_' for the '-' of the variable (default_mark is <c>default-mark</c>).
    /// Unknown variables are kept and written back; an unchanged block is written back as read.
    /// </summary>
    public abstract class VariableBlock
    {
        private readonly List<KeyValuePair<string, string>> settings = new List<KeyValuePair<string, string>>();
        private string readText;

        /// <summary>Reads the settings; stops at the first one that does not parse.</summary>
        internal void Parse(string text)
        {
            readText = text;
            int pos = 0;
            while (true)
            {
                Hollerith.SkipSpace(text, ref pos);
                int start = pos;
                while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) && text[pos] < 128 || text[pos] == '-' || text[pos] == '_'))
                    pos++;
                string name = pos > start && pos < text.Length && text[pos] == ' ' ? text.Substring(start, pos - start) : null;
                string value;
                if (name == null || !Hollerith.TryRead(text, ref pos, out value))
                    break;
                settings.Add(new KeyValuePair<string, string>(name, value));
            }
        }

        internal bool IsEmpty
        {
            get { return readText != null ? readText.Length == 0 : settings.Count == 0; }
        }

        internal string ToText()
        {
            if (readText != null)
                return readText;
            var sb = new StringBuilder();
            foreach (var setting in settings)
                sb.Append(setting.Key).Append(' ').Append(Hollerith.Write(setting.Value)).Append('\n');
            return sb.ToString();
        }

        protected string GetValue(string name)
        {
            return settings.Where(s => s.Key == name).Select(s => s.Value).FirstOrDefault();
        }

        /// <summary>Replaces the first setting of that name; null removes it.</summary>
        protected void SetValue(string name, string value)
        {
            readText = null;
            int index = settings.FindIndex(s => s.Key == name);
            settings.RemoveAll(s => s.Key == name);
            if (value != null)
                settings.Insert(index >= 0 ? index : settings.Count, new KeyValuePair<string, string>(name, value));
        }

        private static int? ToInt(string text)
        {
            int result;
            return text != null && int.TryParse(text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out result) ? result : (int?)null;
        }

        private static string FromInt(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        protected int? GetInt(string name)
        {
            return ToInt(GetValue(name));
        }

        protected void SetInt(string name, int? value)
        {
            SetValue(name, value.HasValue ? FromInt(value.Value) : null);
        }

        protected bool? GetBool(string name)
        {
            int? value = GetInt(name);
            return value == 1 ? true : value == 0 ? false : (bool?)null;
        }

        protected void SetBool(string name, bool? value)
        {
            SetValue(name, value.HasValue ? (value.Value ? "1" : "0") : null);
        }

        /// <summary>
        /// A list of integers, written as a string-list of HOLLERITH numbers (<c>1H5 2H12</c>), read
        /// from that or from numbers separated by spaces (<c>5 12</c>); items that are no integer are
        /// skipped. Null if the variable is not set.
        /// </summary>
        protected List<int> GetIntList(string name)
        {
            string value = GetValue(name);
            if (value == null)
                return null;
            var items = Hollerith.ReadList(value) ?? value.Split(new[] { ' ', '\t', '\n', '\r' }).ToList();
            return items.Select(ToInt).Where(i => i.HasValue).Select(i => i.Value).ToList();
        }

        protected void SetIntList(string name, List<int> value)
        {
            SetValue(name, value == null ? null : Hollerith.WriteList(value.Select(FromInt)));
        }

        /// <summary>
        /// A map of integers to strings: a string-list of alternating number and string HOLLERITHs
        /// (<c>3H100 4HTodo</c>); pairs whose key is no integer are skipped. Null if not set.
        /// </summary>
        protected Dictionary<int, string> GetIntStringMap(string name)
        {
            string value = GetValue(name);
            var items = value == null ? null : Hollerith.ReadList(value);
            if (items == null)
                return null;
            var map = new Dictionary<int, string>();
            for (int i = 0; i + 1 < items.Count; i += 2)
            {
                if (ToInt(items[i]).HasValue)
                    map[ToInt(items[i]).Value] = items[i + 1];
            }
            return map;
        }

        protected void SetIntStringMap(string name, Dictionary<int, string> value)
        {
            SetValue(name, value == null ? null : Hollerith.WriteList(
                value.OrderBy(p => p.Key).SelectMany(p => new[] { FromInt(p.Key), p.Value ?? "" })));
        }
    }
}
