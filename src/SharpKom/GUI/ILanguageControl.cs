namespace SharpKom.GUI
{
    /// <summary>A window or control whose texts come from LanguageManager and are set again when the language changes.</summary>
    public interface ILanguageControl
    {
        void InitializeStrings();
    }
}
