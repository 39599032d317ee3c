namespace SharpKom.Server.UserArea
{
    /// <summary>The <c>common</c> block that all clients share (Protocol A, "The Common Block").</summary>
    public class CommonBlock : VariableBlock
    {
        /// <summary><c>default-mark</c>: the mark type to set on marked texts (integer); null if unset.</summary>
        public int? default_mark
        {
            get { return GetInt("default-mark"); }
            set { SetInt("default-mark", value); }
        }

        public bool Has__default_mark
        {
            get { return default_mark.HasValue; }
        }

        public int default_mark__OrDefault(int def)
        {
            return default_mark ?? def;
        }
    }
}
