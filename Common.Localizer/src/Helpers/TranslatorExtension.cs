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

        /// <summary>
        /// The text with its first letter in upper case in the current language, as language names
        /// are listed ("français" -> "Français").
        /// </summary>
        public static string ToFirstLetterUppercaseString(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return char.ToUpper(text[0], Translator.Instance.GetCurrentCulture()) + text.Substring(1);
        }
    }
}
