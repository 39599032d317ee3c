namespace SharpKom.GUI
{
    public class TextWalker
    {
        public enum SearchMode { Root, Parent, FirstChild, PreviousGlobalSibling, NextGlobalSibling }
    }
}
