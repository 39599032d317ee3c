/*
 * Tests the user area's text form: a header string names the blocks, and one length-prefixed value
 * follows per named block, in the same order. Each test parses text with the UserArea constructor,
 * reads or changes the common and SharpKom blocks, and compares ToText output or a second parse.
 * Some tests also check the UserAreaCache built from a parsed area. The malformed cases check that
 * parsing never throws and that anything readable survives a write and a second parse.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SharpKom.Server.UserArea;
using Xunit;

namespace SharpKom.Tests
{
    public class UserAreaTests
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding("iso-8859-1");

        /// <summary>
        /// Prefixes the character count, so H("5Helisp 6Hcommon") gives "16H5Helisp 6Hcommon"; the
        /// count equals the byte count only for single-byte Latin-1 text.
        /// </summary>
        private static string H(string s)
        {
            return s.Length + "H" + s;
        }

        /// <summary>
        /// The inputs differ only in whitespace: a leading space counted inside the header's length
        /// (14H, 16H), doubled spaces and a newline between items, and padding around the text;
        /// each is written back with single spaces.
        /// </summary>
        [Theory]
        [InlineData("13H7Hblock-a 1Hb 4Hasdf 5H hjkl")]
        [InlineData("14H 7Hblock-a 1Hb 4Hasdf 5H hjkl")]
        [InlineData("16H 7Hblock-a  1Hb   4Hasdf  5H hjkl")]
        [InlineData("  13H7Hblock-a 1Hb\n4Hasdf 5H hjkl  ")]
        public void SpecExampleAndItsVariantsGiveTheSameBlocks(string text)
        {
            Assert.Equal("13H7Hblock-a 1Hb 4Hasdf 5H hjkl", new UserArea(text).ToText());
        }

        [Fact]
        public void SwappedBlockOrderIsKept()
        {
            // Header names and values pair by position, so b gets " hjkl" and block-a gets "asdf"
            // here too; the expected text keeps the input order rather than sorting.
            Assert.Equal("13H1Hb 7Hblock-a 5H hjkl 4Hasdf", new UserArea("13H1Hb 7Hblock-a 5H hjkl 4Hasdf").ToText());
        }

        [Fact]
        public void UnknownBlockRoundTripsUnchangedBesideAChangedCommonBlock()
        {
            // The elisp block holds tab-separated pairs, not length-prefixed values, so it can
            // only survive by being copied unchanged.
            string elisp = "kom-friends\t(5 6)\nkom-x\t\"4H \"\n";
            string common = "default-mark 3H100\ndashed-lines 1H1\nlanguage 9H2Hsv 2Hen\n";
            string text = H("5Helisp 6Hcommon") + " " + H(elisp) + " " + H(common);
            Assert.Equal(text, new UserArea(text).ToText());

            var area = new UserArea(text);
            Assert.Equal(100, area.CommonBlock.default_mark);
            area.CommonBlock.default_mark = 7;
            // Re-parsing the written text shows the change to 7 was stored; the next asserts show
            // the elisp block and the untouched language entry were written back exactly.
            var again = new UserArea(area.ToText());
            Assert.Equal(7, again.CommonBlock.default_mark__OrDefault(100));
            Assert.Contains(" " + H(elisp) + " ", area.ToText());
            Assert.Contains("language 9H2Hsv 2Hen\n", area.ToText());
        }

        [Fact]
        public void EmptyUserAreaHasEmptyBlocksAndDefaults()
        {
            var area = new UserArea("");
            Assert.False(area.CommonBlock.Has__default_mark);
            Assert.Equal(100, area.CommonBlock.default_mark__OrDefault(100));
            Assert.Empty(area.SharpKomBlock.kom_friends__OrDefault());
            // "0H" is the empty header, with no block values after it.
            Assert.Equal("0H", area.ToText());
        }

        [Fact]
        public void SharpKomSettingsSurviveWritingAndParsing()
        {
            var area = new UserArea("7H5Helisp 2H()");
            area.SharpKomBlock.kom_friends = new List<int> { 5, 12 };
            area.SharpKomBlock.kom_morons = new List<int> { 7 };
            area.SharpKomBlock.kom_ignore_message_recipients = new List<int> { 3 };
            area.SharpKomBlock.skip_texts_by_morons = true;
            area.SharpKomBlock.mark_type_names = new Dictionary<int, string> { { 100, "Todo" } };
            string text = area.ToText();
            // The new block goes after the existing elisp block: "5Helisp 8Hsharpkom" is 7 + 1 +
            // 10 = 18 characters, and "2H()" keeps its place.
            Assert.StartsWith("18H5Helisp 8Hsharpkom 2H() ", text);
            // Integer lists are written as a nested string: "1H5 2H12" is 8 characters.
            Assert.Contains("kom-friends 8H1H5 2H12\n", text);

            var block = new UserArea(text).SharpKomBlock;
            Assert.Equal(new[] { 5, 12 }, block.kom_friends__OrDefault());
            Assert.True(block.skip_texts_by_morons__OrDefault(false));
            Assert.Equal("Todo (100)", block.GetMarkTypeDisplayString(100));
            Assert.Equal("101", block.GetMarkTypeDisplayString(101));
            // Mark type names show as "name (number)", and an unnamed type falls back to the bare
            // number.
            Assert.Null(block.GetDefaultStringOrNull(100));

            var cache = new UserAreaCache(new UserArea(text));
            // The cache gives the friend numbers back as uint; the next asserts also show that the
            // three lists are separate (friend 5 is not a filtered sender, moron 7 is not a
            // friend).
            Assert.Equal(new uint[] { 5, 12 }, cache.AllFriends.ToArray());
            Assert.True(cache.IsFriend(12) && cache.IsMoron(7) && cache.IsFilterRecipient(3));
            Assert.False(cache.IsFilterSender(5) || cache.IsFriend(7));
        }

        [Fact]
        public void IntegerListsAreAlsoReadAsSpaceSeparatedNumbers()
        {
            // "kom-friends 6H5 12 9\n" is 11 + 1 + 2 + 6 + 1 = 21 characters, and its value "5 12
            // 9" is a space-separated list, not a nested string.
            var block = new UserArea("19H8Hsharpkom 6Hcommon 21Hkom-friends 6H5 12 9\n 0H").SharpKomBlock;
            Assert.Equal(new[] { 5, 12, 9 }, block.kom_friends);
        }

        [Fact]
        public void Latin1NamesKeepTheirByteLengths()
        {
            var area = new UserArea();
            area.SharpKomBlock.mark_type_names = new Dictionary<int, string> { { 3, "Åsa" }, { 4, "€" } };
            string text = area.ToText();
            // "Å" is one Latin-1 byte, so "Åsa" is 3H; "€" has no Latin-1 byte and is written as
            // the single character "?". The whole value "1H3 3HÅsa 1H4 1H?" is 17 characters.
            Assert.Contains("mark-type-names 17H1H3 3HÅsa 1H4 1H?\n", text);
            // The text survives a Latin-1 encode and decode unchanged, so every character in it
            // has a Latin-1 byte.
            string wire = Latin1.GetString(Latin1.GetBytes(text));
            Assert.Equal(text, wire);
            var names = new UserArea(wire).SharpKomBlock.mark_type_names__OrDefault();
            Assert.Equal("Åsa", names[3]);
            Assert.Equal("Åsa (3)", new UserArea(wire).SharpKomBlock.GetMarkTypeDisplayString(3));
        }

        /// <summary>
        /// Bad inputs: text with no length prefix, lengths longer than the text, a header naming a
        /// block with no value, a value cut off mid-entry, a non-string header item, a key with no
        /// value, and an extra line that does not parse.
        /// </summary>
        public static IEnumerable<object[]> MalformedTexts()
        {
            yield return new object[] { "garbage" };
            yield return new object[] { "99H6Hcommon" };
            yield return new object[] { H("6Hcommon") + " 999H" };
            yield return new object[] { H("6Hcommon 5Helisp") + " " + H("default-mark 3H100\nbroken 2H") };
            yield return new object[] { H("6Hcommon xx") + " " + H("default-mark 3H100\n") };
            yield return new object[] { H("6Hcommon") + " " + H("default-mark") };
            yield return new object[] { H("6Hcommon") + " " + H("default-mark 1Hx\n5 1Hy") };
        }

        [Theory]
        [MemberData(nameof(MalformedTexts))]
        public void MalformedTextDoesNotThrowAndKeepsWhatCanBeRead(string text)
        {
            var area = new UserArea(text);
            area.SharpKomBlock.kom_friends = new List<int> { 1 };
            var again = new UserArea(area.ToText());
            Assert.Equal(new[] { 1 }, again.SharpKomBlock.kom_friends);
            // Only the two cases holding "default-mark 3H100" keep that entry, which shows the
            // pairs read before a broken part are kept; every other case loses the common block's
            // entry.
            Assert.Equal(text.Contains("3H100") ? 100 : (int?)null, again.CommonBlock.default_mark);
        }
    }
}
