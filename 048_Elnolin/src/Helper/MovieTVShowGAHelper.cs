/*
 * Reports a single "Happend Screen" event through GAnalyticsHelper.TrackEvent that records where a
 * TV show item is played and how it was browsed. Each method picks one of three four-level label
 * arrays from the current play target: the local PC, a mobile receiver (judged by
 * DLNAStreamHelper.IsMobileReceiver on the stored current DLNA device type), or any other device.
 * SentTVShowGA takes the browse level (shows, seasons or episodes) from the view model's
 * MediaItemViewMode string, while SentPlayTVShows, SentPlaySeasons and SentPlayEpisodes each fix
 * it. All of them read the PlayToModel.Instance and CommonSettings.Instance singletons at call
 * time, so the selected play target must be set before calling.
 */
using Elnolin.Plugins.DLNA.Helper;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Properties;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;

namespace Elnolin.Helper
{
   public static class MovieTVShowGAHelper
    {
        /// <summary>
        /// Sends nothing unless viewModel is a TVShowBrowsingViewModel whose MediaItemViewMode
        /// equals one of three exact strings; null or any other mode is ignored. Example: mode
        /// "...EpisodeView" with a non-local selected item on a mobile-receiver device type sends
        /// the "Play TV Shows by Episodes to Receiver" array.
        /// </summary>
        public static void SentTVShowGA(ISelectionProvider viewModel)
        {
            if (viewModel != null && viewModel is TVShowBrowsingViewModel)
            {
                TVShowBrowsingViewModel viewModelTV = viewModel as TVShowBrowsingViewModel;
                if (viewModelTV != null)
                {
                    // The mode test is a plain string == comparison, so it is ordinal and
                    // case-sensitive and the stored mode must match this text exactly.
                    if (viewModelTV.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.SeasonView")
                    {
                        // SelectedItem is read with no null check, so a play target must already
                        // be selected when this runs.
                        if (PlayToModel.Instance.SelectedItem.IsLocal)
                        {
                            // Labels run from general to specific, and the last entry names both
                            // the browse level and the destination.
                            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play File at PC", "Play TV Shows at PC", "Play TV Shows by Seasons at PC" });
                        }
                        else if (DLNAStreamHelper.IsMobileReceiver(CommonSettings.Instance.DLNACurrentDeviceType))
                        {
                            // Reached only for a non-local target; the receiver test reads the
                            // stored current device type, not a property of the selected item.
                            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play to Receiver", "Play TV Shows to Receiver", "Play TV Shows by Seasons to Receiver" });
                        }
                        else{
                            // Any remote target whose device type is not classed as a mobile
                            // receiver ends up here.
                            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play to Device", "Play TV Shows to devices", "Play TV Shows by Seasons to devices" });
                        }
                    }
                    else if(viewModelTV.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.EpisodeView")
                    {
                        if (PlayToModel.Instance.SelectedItem.IsLocal)
                        {
                            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play File at PC", "Play TV Shows at PC", "Play TV Shows by Episodes at PC" });
                        }
                        else if (DLNAStreamHelper.IsMobileReceiver(CommonSettings.Instance.DLNACurrentDeviceType))
                        {
                            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play to Receiver", "Play TV Shows to Receiver", "Play TV Shows by Episodes to Receiver" });
                        }
                        else
                        {
                            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play to Device", "Play TV Shows to devices", "Play TV Shows by Episodes to devices" });
                        }
                    }
                    else if (viewModelTV.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.TVShowView")
                    {
                        if (PlayToModel.Instance.SelectedItem.IsLocal)
                        {
                            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play File at PC", "Play TV Shows at PC", "Play TV Shows by Shows at PC" });
                        }
                        else if (DLNAStreamHelper.IsMobileReceiver(CommonSettings.Instance.DLNACurrentDeviceType))
                        {
                            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play to Receiver", "Play TV Shows to Receiver", "Play TV Shows by Shows to Receiver" });
                        }
                        else
                        {
                            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play to Device", "Play TV Shows to devices", "Play TV Shows by Shows to devices" });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes the same three-way choice as the TVShowView branch of SentTVShowGA and sends
        /// identical arrays, but needs no view model.
        /// </summary>
        public static void SentPlayTVShows()
        {
            if (PlayToModel.Instance.SelectedItem.IsLocal)
            {
                GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play File at PC", "Play TV Shows at PC", "Play TV Shows by Shows at PC" });
            }
            else if (DLNAStreamHelper.IsMobileReceiver(CommonSettings.Instance.DLNACurrentDeviceType))
            {
                GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play to Receiver", "Play TV Shows to Receiver", "Play TV Shows by Shows to Receiver" });
            }
            else
            {
                GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play to Device", "Play TV Shows to devices", "Play TV Shows by Shows to devices" });
            }
        }

        /// <summary>
        /// Sends the same arrays as the SeasonView branch of SentTVShowGA.
        /// </summary>
        public static void SentPlaySeasons()
        {
            if (PlayToModel.Instance.SelectedItem.IsLocal)
            {
                GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play File at PC", "Play TV Shows at PC", "Play TV Shows by Seasons at PC" });
            }
            else if (DLNAStreamHelper.IsMobileReceiver(CommonSettings.Instance.DLNACurrentDeviceType))
            {
                GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play to Receiver", "Play TV Shows to Receiver", "Play TV Shows by Seasons to Receiver" });
            }
            else
            {
                GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play to Device", "Play TV Shows to devices", "Play TV Shows by Seasons to devices" });
            }
        }

        /// <summary>
        /// Sends the same arrays as the EpisodeView branch of SentTVShowGA.
        /// </summary>
        public static void SentPlayEpisodes()
        {
            if (PlayToModel.Instance.SelectedItem.IsLocal)
            {
                GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play File at PC", "Play TV Shows at PC", "Play TV Shows by Episodes at PC" });
            }
            else if (DLNAStreamHelper.IsMobileReceiver(CommonSettings.Instance.DLNACurrentDeviceType))
            {
                GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play to Receiver", "Play TV Shows to Receiver", "Play TV Shows by Episodes to Receiver" });
            }
            else
            {
                GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Play to Device", "Play TV Shows to devices", "Play TV Shows by Episodes to devices" });
            }
        }
    }
}
