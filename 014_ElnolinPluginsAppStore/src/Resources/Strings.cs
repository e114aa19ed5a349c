/*
 * Exposes the app store plugin's localized interface text as read-only static properties. Each
 * property passes its own key literal to StringLoader.LoadString on every read. Nothing is cached
 * here, so every access goes back to the loader. Only the string literal decides which entry is
 * read. The property name merely mirrors it, so renaming a property leaves the lookup unchanged,
 * while editing a literal points the property at a different entry.
 */
using Elnolin.Sdk.Resources;

namespace Elnolin.Plugins.AppStore.Resources
{
    /// <summary>
    /// These are properties, not const fields, so they cannot appear in attribute arguments, switch
    /// case labels or default parameter values; read them at run time instead.
    /// </summary>
    internal static class Strings
    {
        public static string IDS_PLUGIN_APP_STORE_MAINVIEW_TITLE
        {
            get
            {
                // Like every getter below, this returns whatever the loader yields for the key,
                // with no check on the result.
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_MAINVIEW_TITLE");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_BACK_BUTTON
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_BACK_BUTTON");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_DEFAULT_PAGE_TITLE
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_DEFAULT_PAGE_TITLE");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_DEFAULT_PAGE_DESCRIPTION
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_DEFAULT_PAGE_DESCRIPTION");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_DEFAULT_PAGE_NOTE
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_DEFAULT_PAGE_NOTE");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_DOWNLOAD_PROGRESS_DESCRIPTION
        {
            get
            {
                // ProductDownloadOperation.Description uses this text as a composite format string
                // with the task title as argument {0}. The translated text must keep its braces
                // well formed, or string.Format throws FormatException.
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_DOWNLOAD_PROGRESS_DESCRIPTION");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_BUY_NOW_TITLE
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_BUY_NOW_TITLE");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_BUY_NOW_PROMPT_EXTENSIONS
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_BUY_NOW_PROMPT_EXTENSIONS");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_BUY_NOW_PROMPT_THEME_PACKS
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_BUY_NOW_PROMPT_THEME_PACKS");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_BUY_NOW_PROMPT_CREATIVE_PACK
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_BUY_NOW_PROMPT_CREATIVE_PACK");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_RESTART_TITLE
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_RESTART_TITLE");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_RESTART_INSTRUCTION
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_RESTART_INSTRUCTION");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_RESTART_OPTION_ONE
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_RESTART_OPTION_ONE");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_RESTART_OPTION_TWO
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_RESTART_OPTION_TWO");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_RESTART_DESCRIPTION_TWO
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_RESTART_DESCRIPTION_TWO");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_RESTART_CANCEL
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_RESTART_CANCEL");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_UPDATES_AVAILABLE_HEADER
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_UPDATES_AVAILABLE_HEADER");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_UPDATES_AVAILABLE_PROMPT
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_UPDATES_AVAILABLE_PROMPT");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_BUBBLE_GEOTAGGING
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_BUBBLE_GEOTAGGING");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_BUBBLE_PHOTO_BOOK_ON_DVD
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_BUBBLE_PHOTO_BOOK_ON_DVD");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_BUBBLE_BACK_UP
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_BUBBLE_BACK_UP");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_BUBBLE_FONTS_PACK
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_BUBBLE_FONTS_PACK");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_BUBBLE_CLIPARTS_PACK
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_BUBBLE_CLIPARTS_PACK");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_NO_INTERNET_CONNECTION_DIALOG_CAPTION
        {
            get
            {
                // This text is both the title of the no-connection message box and the value
                // ProductDownloadOperation matches window titles against when it closes those
                // boxes after the network returns. Both reads must yield equal strings for such a
                // box to be found and closed.
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_NO_INTERNET_CONNECTION_DIALOG_CAPTION");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_NO_INTERNET_CONNECTION_DIALOG_CONTENT1
        {
            get
            {
                // CONTENT1 and CONTENT2 are joined with a CRLF between them to form the body of
                // the no-connection message box, CONTENT1 first.
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_NO_INTERNET_CONNECTION_DIALOG_CONTENT1");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_NO_INTERNET_CONNECTION_DIALOG_CONTENT2
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_NO_INTERNET_CONNECTION_DIALOG_CONTENT2");
            }
        }

        public static string IDS_PLUGIN_APP_STORE_SIDEBAR_TITLE
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_APP_STORE_SIDEBAR_TITLE");
            }
        }

        // The update notice's close: the photo editor's table holds the key.
        public static string IDS_CLOSE
        {
            get
            {
                // The key here has no plugin prefix, so this property reads a shared entry rather
                // than one of the app store's own.
                return StringLoader.LoadString("IDS_CLOSE");
            }
        }
    }
}
