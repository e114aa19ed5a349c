namespace SelleVan.AssetsManager
{
    using SelleVan.Editing;

    /// <summary>
    /// It is static class, represent the Setting of default durations for assets.
    /// </summary>
    public static class AssetConfiguration
    {
        /// <summary>
        /// Gets or sets the duration time for picture asset.
        /// </summary>
        public static int PictureDuration
        {
            get
            {
                return EditingSolution.Configuration.Assets.PictureDuration;
            }

            set
            {
                EditingSolution.Configuration.Assets.PictureDuration = value;
            }
        }

        /// <summary>
        /// Gets or sets the duration time for text.
        /// </summary>
        public static int TextDuration
        {
            get 
            {
                return EditingSolution.Configuration.Assets.TextEffectDuration;
            }
            set
            {
                EditingSolution.Configuration.Assets.TextEffectDuration = value;
            }
        }

        /// <summary>
        /// Gets or sets the duration time for effect.
        /// </summary>
        public static int EffectDuration
        {
            get 
            {
                return EditingSolution.Configuration.Assets.VideoEffectDuration;
            }
            set
            {
                EditingSolution.Configuration.Assets.VideoEffectDuration = value;
            }
        }

        /// <summary>
        /// Stores straight into the shared editing configuration, so every reader sees a change at
        /// once and no value is cached here.
        /// </summary>
        public static int VideoTransitionDuration
        {
            get
            {
                return EditingSolution.Configuration.Assets.VideoTransitionDuration;
            }
            set
            {
                EditingSolution.Configuration.Assets.VideoTransitionDuration = value;
            }
        }

        /// <summary>
        /// Same pass-through as the video transition duration, kept separate so audio and video
        /// transitions can default to different lengths.
        /// </summary>
        public static int AudioTransitionDuration
        {
            get
            {
                return EditingSolution.Configuration.Assets.AudioTransitionDuration;
            }
            set
            {
                EditingSolution.Configuration.Assets.AudioTransitionDuration = value;
            }
        }
    }
}
