/*
 * Extension methods that replace a control's displayed text with its translation from
 * Localizer.Localize, leaving controls with null or empty text untouched. Each overload reads one
 * property, translates it, logs both values and writes the result back to the same property. The
 * current text is the lookup key, so calling a method twice on one control translates text that is
 * already translated.
 */
using AppKit;
using Foundation;
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Localization;

namespace QuaveRen.Client.macOS.Runtime.Localization
{
    /// <summary>
    /// Localizer for mac OS view
    /// </summary>
    public static class MacOsViewLocalizer
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly Logger Logger = LoggerManager.For<AppDelegate>();
        
        /// <summary>
        /// Set localized title
        /// </summary>
        /// <param name="control"></param>
        public static void LocalizeTitle(this NSControl control)
        {
            var originalValue = control.StringValue;
            if (string.IsNullOrEmpty(originalValue))
            {
                return;
            }
            
            var translatedValue = Localizer.Localize(originalValue);
            Logger.Info("Translating title from: {0} to {1}", originalValue, translatedValue);
            control.StringValue = translatedValue;
        }

        /// <summary>
        /// The overload is chosen by compile-time type: a variable typed NSButton gets Title
        /// translated, while one typed NSControl gets StringValue even if it holds a button.
        /// </summary>
        public static void LocalizeTitle(this NSButton control)
        {
            var originalValue = control.Title;
            if (string.IsNullOrEmpty(originalValue))
            {
                return;
            }
            
            var translatedValue = Localizer.Localize(originalValue);
            Logger.Info("Translating button title from: {0} to {1}", originalValue, translatedValue);
            control.Title = translatedValue;
        }
        
        /// <summary>
        /// Set placeholder
        /// </summary>
        /// <param name="control"></param>
        public static void LocalizePlaceholder(this NSTextField control)
        {
            // Only the placeholder changes; the field's own text needs the NSControl overload.
            var originalValue = control.PlaceholderString;
            if (string.IsNullOrEmpty(originalValue))
            {
                return;
            }
            
            var translatedValue = Localizer.Localize(originalValue);
            Logger.Info("Translating placeholder from: {0} to {1}", originalValue, translatedValue);
            control.PlaceholderString = translatedValue;
        }
    }
}
