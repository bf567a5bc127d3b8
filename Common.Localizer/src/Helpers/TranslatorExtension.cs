namespace Common.Localizer.Helpers
{
    /// <summary>
    /// Translates a text through the program's translator.
    /// </summary>
    public static class TranslatorExtension
    {
        public static string Translate(this string text)
        {
            return Translator.Instance.Translate(text);
        }
    }
}
