namespace Elnolin.Sdk.Composition
{
	/// <summary>
	/// Size or style of a Prio1 button.
	/// </summary>
	public enum Prio1ButtonType
	{
		Normal,
		Small,
		Center
	}

	/// <summary>
	/// Where a Prio1 button is placed. The Prefer values ask for a side, while the Force values
	/// require it.
	/// </summary>
	public enum Prio1Placement
	{
		/// <summary>
		/// Place this button at any place possible. 
		/// </summary>
		Any,
		/// <summary>
		/// Try to place this button at the left.
		/// </summary>
		PreferLeft,
		/// <summary>
		/// Try to place this button at the right.
		/// </summary>
		PreferRight,
		/// <summary>
		/// Force to place the button at the left.
		/// </summary>
		ForceLeft,
		/// <summary>
		/// Force to place the button at the right.
		/// </summary>
		ForceRight,
		/// <summary>
		/// Force to place the button at the center.
		/// </summary>
		Center
	}

	#region Module specific button id

	/// <summary>
	/// ButtonIds of MusicAlbum Menu.
	/// </summary>
	public static class MenuButtonIdMusic
	{
		/// <summary>
		/// Every ID in this class begins with this prefix. Changing the prefix changes every ID, so
		/// any code that stores or compares the full strings would no longer match.
		/// </summary>
		private const string baseName = "MenuButtonMusic.";

		/// <summary>
		/// Open file button
		/// </summary>
		public const string OpenFileButton = baseName + "OpenFile";

		/// <summary>
		/// Create new button.
		/// </summary>
		public const string CreateNewButton = baseName + "CreateNew";
		/// <summary>
		/// The marked variant of CreateNewButton. Its value is "MenuButtonMusic.CreateNew.Marked".
		/// </summary>
		public const string CreateNewButtonMarked = baseName + "CreateNew.Marked";

		/// <summary>
		/// Add to button
		/// </summary>
		public const string AddToButton = baseName + "AddTo";

		/// <summary>
		/// Publish burn button
		/// </summary>
		public const string PublishBurnButton = baseName + "PublishBurn";

		/// <summary>
		/// More button
		/// </summary>
		public const string MoreButton = baseName + "More";

		/// <summary>
		/// more button of playback
		/// </summary>
		public const string MoreButtonPlayback = baseName + "Playback.More";

		/// <summary>
		/// more button of playlist
		/// </summary>
		public const string MoreButtonPlaylist = baseName + "Playlist.More";

		/// <summary>
		/// more button of playlistplayback
		/// </summary>
		public const string MoreButtonPlaylistPlayback = baseName + "PlaylistPlayback.More";

		/// <summary>
		/// more button of device view
		/// </summary>
		public const string MoreButtonDevices = baseName + "Devices.More";

		/// <summary>
		/// More button of Smart Playlist.
		/// </summary>
		public const string MoreButtonSmartPlaylist = baseName + "SmartPlaylist.More";

		/// <summary>
		/// More Button of Smart Playlist Playback
		/// </summary>
		public const string MoreButtonSmartPlaylistPlayback = baseName + "SmartPlaylistPlayback.More";
    }

	/// <summary>
	/// ButtonIds of ImageVideo Menu.
	/// </summary>
	public static class MenuButtonIdImageVideo
	{
		/// <summary>
		/// Prefix shared by all image and video button IDs. Its segment order is not uniform:
		/// compare "AddToButton.Image" with "ImageAlbum.AddTo".
		/// </summary>
		private const string baseName = "MenuButtonImageVideo.";

		/// <summary>
		/// Create new buttons.
		/// </summary>
		public const string CreateNewButton = baseName + "CreateNew";
		/// <summary>
		/// Create-new IDs for sub-views. Here the view name comes before the action, as in
		/// "MenuButtonImageVideo.Movie.CreateNew".
		/// </summary>
		public const string CreateNewButtonMovie = baseName + "Movie.CreateNew";
		public const string CreateNewButtonFaces = baseName + "Faces.CreateNew";
		public const string CreateNewButtonTags = baseName + "Tags.CreateNew";
		public const string CreateNewButtonProjects = baseName + "Projects.CreateNew";

		/// <summary>
		/// Add to buttons
		/// </summary>
		public const string AddToButtonImage = baseName + "AddToButton.Image";
		/// <summary>
		/// The remaining add-to IDs mix the suffixes "AddTo" and "AddToButton". Each string must be
		/// kept exactly as written.
		/// </summary>
		public const string AddToButtonVideo = baseName + "AddToButton.Video";
		public const string AddToButtonFaces = baseName + "Faces.AddToButton";
		public const string AddToButtonImageAlbum = baseName + "ImageAlbum.AddTo";
		public const string AddToButtonVideoAlbum = baseName + "VideoAlbum.AddTo";
		public const string AddToButtonMovieAlbum = baseName + "MovieAlbum.AddTo";
		public const string AddToButtonTVShowAlbum = baseName + "TVShowAlbum.AddTo";
		public const string AddToButtonImagePlace = baseName + "ImagePlace.AddToButton";
		public const string AddToButtonVideoPlace = baseName + "VideoPlace.AddToButton";
		public const string AddToButtonImageSceneTag = baseName + "ImageSceneTag.AddToButton";

		/// <summary>
		/// Publish burn buttons
		/// </summary>
		public const string PublishBurnButton = baseName + "PublishBurn";

		/// <summary>
		/// More buttons
		/// </summary>
		public const string MoreButtonImage = baseName + "More.Image";
		/// <summary>
		/// More-button IDs per content kind, for example "MenuButtonImageVideo.Image.Album.More".
		/// </summary>
		public const string MoreButtonVideo = baseName + "More.Video";
		public const string MoreButtonImageAlbum = baseName + "Image.Album.More";
		public const string MoreButtonVideoAlbum = baseName + "Video.Album.More";
		public const string MoreButtonImageSmartAlbum = baseName + "Image.SmartAlbum.More";
		public const string MoreButtonVideoSmartAlbum = baseName + "Video.SmartAlbum.More";
		public const string MoreButtonMarkedImage = baseName + "Marked.More.Image";
		public const string MoreButtonMarkedVideo = baseName + "Marked.More.Video";
		public const string MoreButtonImageTags = baseName + "Image.Tags.More";
		public const string MoreButtonVideoTags = baseName + "Video.Tags.More";
		public const string MoreButtonFaces = baseName + "Faces.More";
		/// <summary>
		/// A publish and burn ID for the faces view, placed among the more buttons.
		/// </summary>
		public const string PublishBurnButtonFaces = baseName + "Faces.PublishBurn";
		/// <summary>
		/// More button of device view. 
		/// </summary>
		public const string DeviceMoreButton = baseName + "Device.More";

		/// <summary>
		/// Create-new IDs for places and image scenes.
		/// </summary>
		public const string CreateNewButtonPlace = baseName + "Place.CreateNew";
		public const string CreateNewButtonImageScene = baseName + "ImageScene.CreateNew";
	}

	/// <summary>
	/// ButtonIds of Slideshow Menu.
	/// </summary>
	public static class MenuButtonIdSlideshow
	{
		/// <summary>
		/// Prefix for slideshow menu button IDs.
		/// </summary>
		private const string baseName = "MenuButtonSlideshow.";

		/// <summary>
		/// Publish and Burn buttons.
		/// </summary>
		public const string PublishBurnButton = baseName + "PublishBurn";

		/// <summary>
		/// More button.
		/// </summary>
		public const string MoreButton = baseName + "More";
	}

	/// <summary>
	/// ButtonIds of Sent Menu.
	/// </summary>
	public static class MenuButtonIdSent
	{
		/// <summary>
		/// Prefix for sent menu button IDs.
		/// </summary>
		private const string baseName = "MenuButtonSent.";

		/// <summary>
		/// PublishBurn buttons of sent context.
		/// </summary>
		public const string PublishBurnButton = baseName + "PublishBurn";
	}

	/// <summary>
	/// ButtonIds of Projects Menu.
	/// </summary>
	public static class MenuButtonIdProjects
	{
		/// <summary>
		/// Prefix for projects menu button IDs.
		/// </summary>
		private const string baseName = "MenuButtonProjects.";

		/// <summary>
		/// Publish and Burn buttons.
		/// </summary>
		public const string PublishBurnButton = baseName + "PublishBurn";

		/// <summary>
		/// More button.
		/// </summary>
		public const string MoreButton = baseName + "More";
	}

	/// <summary>
	/// ButtonIds for VideoPlayback Menu
	/// </summary>
	public static class MenuButtonIdVideoPlayback
	{
		/// <summary>
		/// Prefix for video playback menu button IDs.
		/// </summary>
		private const string baseName = "MenuButtonVideoPlayback.";

		/// <summary>
		/// More button.
		/// </summary>
		public const string MoreButton = baseName + "More";

		/// <summary>
		/// Open file button
		/// </summary>
		public const string OpenFileButton = baseName + "OpenFile";
	}

	/// <summary>
	/// ButtonIds for CDPlayback menu
	/// </summary>
	public static class MenuButtonIdCDPlayback
	{
		/// <summary>
		/// Prefix for CD playback menu button IDs.
		/// </summary>
		private const string baseName = "MenuButtonCDPlayback.";

		/// <summary>
		/// More button
		/// </summary>
		public const string MoreButton = baseName + "More";
	}

	/// <summary>
	/// ButtonIds for DeviceVideoPlayback menu
	/// </summary>
	public static class MenuButtonIdDeviceVideoPlayback
	{
		/// <summary>
		/// Prefix for device video playback menu button IDs.
		/// </summary>
		private const string baseName = "MenuButtonDeviceVideoPlayback.";

		/// <summary>
		/// More button
		/// </summary>
		public const string MoreButton = baseName + "More";
	}

	/// <summary>
	/// ButtonIds for ImageEdit Menu.
	/// </summary>
	public static class MenuButtonIdImageEdit
	{
		/// <summary>
		/// Prefix for image edit menu button IDs.
		/// </summary>
		private const string baseName = "MenuButtonImageEdit.";

		/// <summary>
		/// Publish and Burn button.
		/// </summary>
		public const string PublishBurnButton = baseName + "PublishBurn";

		/// <summary>
		/// More button.
		/// </summary>
		public const string MoreButton = baseName + "More";
	}

	#endregion
}
