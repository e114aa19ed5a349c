using System.Windows;

namespace MotionTracker.MTResources
{
    /// <summary>
    /// The Motion Tracker's strings. Each is looked up by its key in the application's merged string
    /// dictionary (Strings/StringResources-XXX.xaml); a key with no text shows the key itself.
    /// </summary>
    public static class Strings
    {
        public static string GetString(string key)
        {
            var app = Application.Current;
            var text = app != null ? app.TryFindResource(key) as string : null;
            return text ?? key;
        }

        public static string AssetsManagerAdvancedAudioFiltersGroupName => GetString("AssetsManagerAdvancedAudioFiltersGroupName");

        public static string AssetsManagerAudioEffectTemplatesGroupName => GetString("AssetsManagerAudioEffectTemplatesGroupName");

        public static string AssetsManagerAudioGroupName => GetString("AssetsManagerAudioGroupName");

        public static string AssetsManagerFrequencyFiltersGroupName => GetString("AssetsManagerFrequencyFiltersGroupName");

        public static string AssetsManagerGroupAll => GetString("AssetsManagerGroupAll");

        public static string AssetsManagerGroupArrow => GetString("AssetsManagerGroupArrow");

        public static string AssetsManagerGroupBubbles => GetString("AssetsManagerGroupBubbles");

        public static string AssetsManagerGroupEmoji => GetString("AssetsManagerGroupEmoji");

        public static string AssetsManagerGroupFavorites => GetString("AssetsManagerGroupFavorites");

        public static string AssetsManagerGroupFields => GetString("AssetsManagerGroupFields");

        public static string AssetsManagerGroupFrames => GetString("AssetsManagerGroupFrames");

        public static string AssetsManagerGroupLines => GetString("AssetsManagerGroupLines");

        public static string AssetsManagerGroupLove => GetString("AssetsManagerGroupLove");

        public static string AssetsManagerGroupMasks => GetString("AssetsManagerGroupMasks");

        public static string AssetsManagerGroupNews => GetString("AssetsManagerGroupNews");

        public static string AssetsManagerGroupTransitionPack1 => GetString("AssetsManagerGroupTransitionPack1");

        public static string AssetsManagerGroupVignettes => GetString("AssetsManagerGroupVignettes");

        public static string AssetsManagerMediaFileCategoryName => GetString("AssetsManagerMediaFileCategoryName");

        public static string AssetsManagerPictureGroupName => GetString("AssetsManagerPictureGroupName");

        public static string AssetsManagerVideoGroupName => GetString("AssetsManagerVideoGroupName");

        public static string AutoTracking => GetString("AutoTracking");

        public static string EditingVideo => GetString("EditingVideo");

        public static string Fixed => GetString("Fixed");

        public static string Tracker => GetString("Tracker");
    }
}
