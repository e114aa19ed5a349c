/*
 * Builds the left-hand tab menu for images as a fixed-order list of view modes. The faces entry is
 * added only when the face plugin check passes and image browsing is supported, and the places
 * entry only when the map service reports a licence. The resulting CollectionView is what the base
 * class stores, restores the saved selection in, and exposes as TabEntries.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using MiniHub.Helper;
using MiniHub.Resources;
using MiniHub.Views;
using Elnolin.Sdk.Helper;
using Ellemex.License;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// ViewModel for the tab menu at the screen left side for the images
    /// </summary>
    [Export]
	public class ImageTabViewModel : ImageVideoTabViewModel
	{
		public override MediaKind MediaKind
		{
			get { return MediaKind.Image; }
		}

        private static bool IsFacePluginLicensed
        {
            get
            {
                var isLicensed = false;
                isLicensed = LicenseHelper.GetLimitation(LicenseLimitationId.Olympia_Face, GetLimitation_Flag.Default);

                // True when the face limitation reports a licence, or when the trial-expired check
                // for the faces product returns true.
                return isLicensed || LicenseHelper.IsTrialPluginExpired(LicenseLimitationId.Olympia_Face, EllemexProductId.Faces);
            }
        }

		protected override System.ComponentModel.ICollectionView BuildTabEntryList()
		{
			var list = new List<ViewModeInfo>();
            var argProcessor = ArgumentProcessor.Instance;

			list.Add(new ViewModeInfo(Strings.IDS_MENUPANE_IMAGE, "ImageVideoLibraryViewMode.ImageBrowsing", null, "Time"));
            list.Add(new ViewModeInfo(Elnolin.Sdk.Resources.Strings.IDS_IMAGE_SCENE_TAG_TAB, "MainViewMode.ImageSceneTagBrowsing", null, "SceneTag"));

            // Both conditions are required; even a licensed face browser stays hidden if the
            // argument processor reports no image browsing support.
            if (IsFacePluginLicensed && argProcessor.IsImageBrowsingSupported)
			{
				list.Add(new ViewModeInfo(Strings.IDS_MENUPANE_FACES, "MainViewMode.FaceBrowsing", null, "Faces"));
			}
            if(OSMServices.Instance.IsLicenced)
            {
                list.Add(new ViewModeInfo(Strings.IDS_MINIHUB_PLACES, "MainViewMode.ImagePlacesBrowsing", null, "Places"));
            }
            list.Add(new ViewModeInfo(Strings.IDS_MENUPANE_TAGS_ALTERNATIVE, "ImageVideoLibraryViewMode.ImageTags", null, "Tags"));
            list.Add(new ViewModeInfo(Strings.IDS_MENUPANE_ALBUMS, "MiniHubSpecificViewMode.ImageAlbums", null, "Albums"));
            return new System.Windows.Data.CollectionView(list);
		}
	}
}
