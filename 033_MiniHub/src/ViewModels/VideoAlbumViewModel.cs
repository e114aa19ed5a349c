namespace MiniHub.ViewModels
{
    using Ellemex.Framework.MediaHome.Serializing;

    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Utilities;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// ViewModel für die Videoalbumliste bzw. Album-Detailansicht
    /// </summary>
    [ExportViewModel("MainViewMode.VideoAlbum")]
    public class VideoAlbumViewModel : PlaylistViewModel
    {
        #region [  FIELDS  ]
        #endregion [  FIELDS  ]

        #region [  CONSTRUCTORS  ]
        /// <summary>
        /// Initializes a new instance of the <see cref="VideoAlbumViewModel" /> class.
        /// </summary>
        public VideoAlbumViewModel() { }
        #endregion [  CONSTRUCTORS  ]

        #region [  METHODS  ]
        #endregion [  METHODS  ]
    }
}
