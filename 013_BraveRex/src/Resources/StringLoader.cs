using System.Windows;

namespace BraveRex.Resources
{
    /// <summary>
    /// Looks a text up by key in the application's resources and fills in the product-name
    /// placeholders. Without a running Application, or when no string has the key, the key itself
    /// is returned.
    /// </summary>
    public static class StringLoader
    {
        public static string BraveRexsName { get; set; } = "AI Photo Tagger";
        public static string Ellemex { get; set; } = "Ellemex";
        public static string AIPhotoTagger { get; set; } = "AI Photo Tagger";
        public static string EllemexAI { get; set; } = "Ellemex AI";
        public static string EllemexMediaHomeName { get; set; } = "Ellemex MediaHome";
        public static string EllemexStart { get; set; } = "Ellemex Start";

        public static string LoadString(string key)
        {
            var application = Application.Current;
            if (application == null)
            {
                return key;
            }

            var text = application.TryFindResource(key) as string;
            if (text == null)
            {
                return key;
            }

            text = Replace(text, Placeholder.BraveRexsName, BraveRexsName);
            text = Replace(text, Placeholder.Ellemex, Ellemex);
            text = Replace(text, Placeholder.AIPhotoTagger, AIPhotoTagger);
            text = Replace(text, Placeholder.EllemexAI, EllemexAI);
            text = Replace(text, Placeholder.EllemexMediaHomeName, EllemexMediaHomeName);
            text = Replace(text, Placeholder.EllemexStart, EllemexStart);
            text = Replace(text, Placeholder.Semicolon, ";");
            return text;
        }

        // A null or empty name leaves its placeholder in the text.
        private static string Replace(string text, string placeholder, string value)
        {
            return string.IsNullOrEmpty(value) ? text : text.Replace(placeholder, value);
        }
    }
}
