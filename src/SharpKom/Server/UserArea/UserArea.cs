using System.Collections.Generic;
using System.Text;

namespace SharpKom.Server.UserArea
{
    /// <summary>
    /// A user area (Protocol A, "The User Area"): a HOLLERITH table of block names, then one
    /// HOLLERITH per block; ISO-8859-1 text, one char per byte. Blocks other than common and
    /// sharpkom (elisp, WWW-kom, ...) are written back unchanged, in their place.
    /// </summary>
    public class UserArea
    {
        private const string CommonBlockName = "common";
        private const string SharpKomBlockName = "sharpkom";

        private readonly List<string> blockNames = new List<string>();
        private readonly Dictionary<string, string> otherBlocks = new Dictionary<string, string>();
        private readonly CommonBlock commonBlock = new CommonBlock();
        private readonly SharpKomBlock sharpKomBlock = new SharpKomBlock();

        /// <summary>An empty user area.</summary>
        public UserArea()
            : this(null)
        {
        }

        /// <summary>Parses a text; never throws: keeps what was read before the text went wrong.</summary>
        public UserArea(string text)
        {
            text = text ?? "";
            int pos = 0;
            string toc;
            if (!Hollerith.TryRead(text, ref pos, out toc))
                return;
            var names = new List<string>();
            int tocPos = 0;
            string name;
            while (Hollerith.TryRead(toc, ref tocPos, out name))
                names.Add(name);
            foreach (var blockName in names)
            {
                string content;
                if (!Hollerith.TryRead(text, ref pos, out content))
                    break;
                if (blockNames.Contains(blockName))
                    continue;
                blockNames.Add(blockName);
                if (blockName == CommonBlockName)
                    commonBlock.Parse(content);
                else if (blockName == SharpKomBlockName)
                    sharpKomBlock.Parse(content);
                else
                    otherBlocks[blockName] = content;
            }
        }

        /// <summary>The common block; empty if the user area has none.</summary>
        public CommonBlock CommonBlock
        {
            get { return commonBlock; }
        }

        /// <summary>SharpKOM's block; empty if the user area has none.</summary>
        public SharpKomBlock SharpKomBlock
        {
            get { return sharpKomBlock; }
        }

        /// <summary>
        /// The text to store: table and blocks separated by single spaces; a common or sharpkom
        /// block not read is added at the end unless empty. Chars beyond ISO-8859-1 become '?'.
        /// </summary>
        public string ToText()
        {
            var names = new List<string>(blockNames);
            if (!names.Contains(CommonBlockName) && !commonBlock.IsEmpty)
                names.Add(CommonBlockName);
            if (!names.Contains(SharpKomBlockName) && !sharpKomBlock.IsEmpty)
                names.Add(SharpKomBlockName);
            var sb = new StringBuilder(Hollerith.Write(Hollerith.WriteList(names)));
            foreach (var name in names)
            {
                string content;
                if (name == CommonBlockName)
                    content = commonBlock.ToText();
                else if (name == SharpKomBlockName)
                    content = sharpKomBlock.ToText();
                else
                    content = otherBlocks[name];
                sb.Append(' ').Append(Hollerith.Write(content));
            }
            return Hollerith.ToLatin1(sb.ToString());
        }

        public override string ToString()
        {
            return ToText();
        }
    }
}
