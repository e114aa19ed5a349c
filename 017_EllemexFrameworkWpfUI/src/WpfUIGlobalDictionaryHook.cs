/*
 * Supplies a static dictionary that merges the library's string resources, loaded once when the
 * type is first used. If loading throws ArgumentException or InvalidOperationException, the
 * dictionary stays empty and lookups on it return null.
 */
using System;
using System.Windows;

namespace Ellemex.Framework.Wpf.UI
{
    static class WpfUIGlobalDictionaryHook
    {
        static ResourceDictionary globalResourceDictionary;

        static WpfUIGlobalDictionaryHook()
        {
            globalResourceDictionary = new ResourceDictionary();
            try {
                globalResourceDictionary.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("pack://application:,,,/Elterix.Wpf.UI;Component/Strings_WpfUI.xaml") } );
            } catch (ArgumentException) {
            } catch (System.InvalidOperationException) {
            }
        }

        public static ResourceDictionary Dictionary
        {
            get {
                return globalResourceDictionary;
            }
        }
    }
}
