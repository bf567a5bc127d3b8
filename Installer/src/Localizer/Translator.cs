namespace Installer.Localizer
{
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// Gives the setup's texts in the language of the thread culture.
    /// </summary>
    public class Translator
    {
        private static readonly Dictionary<string, string> English = new Dictionary<string, string>
        {
            { "SelectFolder", "Select the folder to install into" }
        };

        private static readonly Dictionary<string, string> Chinese = new Dictionary<string, string>
        {
            { "SelectFolder", "选择安装文件夹" }
        };

        private Dictionary<string, string> _texts = English;

        public static Translator Instance { get; } = new Translator();

        /// <summary>
        /// Picks the texts for the culture set at this point.
        /// </summary>
        public void InitTranslateConverter()
        {
            this._texts = Thread.CurrentThread.CurrentCulture.Name.StartsWith("zh") ? Chinese : English;
        }

        public string Translate(string key)
        {
            return this._texts.TryGetValue(key, out string text) ? text : key;
        }
    }
}
