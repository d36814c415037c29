using System.Globalization;
using System.Resources;

namespace QuaveRen.Client.Localization
{
    /// <summary>
    /// Translates the texts the views show, keyed by their English text.
    /// </summary>
    public static class Localizer
    {
        private static readonly ResourceManager Resources =
            new ResourceManager("QuaveRen.Client.Localization.Strings", typeof(Localizer).Assembly);

        public static CultureInfo Culture { get; set; } = CultureInfo.CurrentUICulture;

        /// <summary>
        /// The translation for Culture, or the text itself where there is none
        /// </summary>
        public static string Localize(string text)
        {
            return Resources.GetString(text, Culture) ?? text;
        }
    }
}
