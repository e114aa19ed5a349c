namespace MiniHub.ViewModels
{
    using Ellemex.Framework.MediaHome.Serializing;

    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// ViewModel für die Fotoalbumliste bzw. Album-Detailansicht
    /// </summary>
    [ExportViewModel("MainViewMode.PhotoAlbum")]
    public class PhotoAlbumViewModel : PlaylistViewModel
    {
        #region [  FIELDS  ]
        #endregion [  FIELDS  ]

        #region [  CONSTRUCTORS  ]
        /// <summary>
        /// Initializes a new instance of the <see cref="PhotoAlbumViewModel" /> class.
        /// </summary>
        public PhotoAlbumViewModel() { }
        #endregion [  CONSTRUCTORS  ]

        #region [  METHODS  ]

        #endregion [  METHODS  ]
    }
}
