namespace PELRIMEX.Translate
{
    /// <summary>
    /// Represents a text, which consist of a english part(From) and a Nativepart(To).
    /// </summary>
    public sealed class Text
    {
        /// <summary>
        /// An ID for the text.
        /// </summary>
        public int ID;

        /// <summary>
        /// The string to be translated. (Original string)(English)
        /// </summary>
        public string From = string.Empty;
        /// <summary>
        /// The native (translated) string of From. This is shown when Trans.Get(From) is called. If english is the selected language, it's the same as From.
        /// </summary>
        public string To = string.Empty;
    }
}
