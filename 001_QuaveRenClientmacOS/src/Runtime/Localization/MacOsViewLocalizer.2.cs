using AppKit;
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Localization;

namespace QuaveRen.Client.macOS.Runtime.Localization
{
    public static class MacOsViewLocalizer
    {
        /// <summary>
        /// The logger is registered under AppDelegate, so these messages appear under that name.
        /// </summary>
        private static readonly Logger Logger = LoggerManager.For<AppDelegate>();
        
        /// <summary>
        /// Replaces the current text with its translation, so the on-screen text acts as the lookup
        /// key; a second call would look up the already-translated text.
        /// </summary>
        public static void LocalizeTitle(this NSControl control)
        {
            var title = control.StringValue;

            // Empty or null text is left as is and not logged.
            if (string.IsNullOrEmpty(title))
                return;
            
            var localizedTitle = Localizer.Localize(title);
            
            Logger.Info($"Translating title from: {title} to {localizedTitle}");
            control.StringValue = localizedTitle;
        }
        
        /// <summary>
        /// Buttons show their Title rather than StringValue, so they need this separate overload.
        /// </summary>
        public static void LocalizeTitle(this NSButton control)
        {
            var title = control.Title;

            if (string.IsNullOrEmpty(title))
                return;
            
            var localizedTitle = Localizer.Localize(title);
            
            Logger.Info($"Translating button title from: {title} to {localizedTitle}");
            control.Title = localizedTitle;
        }
        
        /// <summary>
        /// Only the placeholder changes; any text the user typed is left alone.
        /// </summary>
        public static void LocalizePlaceholder(this NSTextField control)
        {
            var placeholder = control.PlaceholderString;

            if (string.IsNullOrEmpty(placeholder))
                return;
            
            var localizedPlaceholder = Localizer.Localize(placeholder);
            
            Logger.Info($"Translating placeholder from: {placeholder} to {localizedPlaceholder}");
            control.PlaceholderString = localizedPlaceholder;
        }
    }
}
