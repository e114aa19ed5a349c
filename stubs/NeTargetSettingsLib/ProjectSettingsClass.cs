// Stand-in for NeTargetSettingsLib.ProjectSettingsClass of the maker's target-settings engine (COM interop): a project's settings, taken from the engine's table for the project kind and TV format: frame size, bit rate and aspect ratio of new tasks.
namespace NeTargetSettingsLib
{
    public class ProjectSettingsClass : IProjectSettings
    {
        public ProjectSettingsClass(ELLEMEX_PROJECT project, ELLEMEX_TV_FORMAT tvFormat)
        {
            Project = project;
            TvFormat = tvFormat;
        }

        public ELLEMEX_PROJECT Project { get; private set; }

        public ELLEMEX_TV_FORMAT TvFormat { get; private set; }

        /// <summary>Standard-definition discs (DVD) keep one frame size for 4:3 and 16:9; the others are 16:9.</summary>
        internal bool IsStandardDefinition
        {
            get { return Project == ELLEMEX_PROJECT.ELLEMEX_PROJ_DVD; }
        }

        public ITaskSettings CreateTask()
        {
            VideoResolution resolution;
            int bitrate;
            switch (Project)
            {
                case ELLEMEX_PROJECT.ELLEMEX_PROJ_DVD:
                    resolution = new VideoResolution { width = 720, height = TvFormat == ELLEMEX_TV_FORMAT.cEllemexTvFormatPAL ? 576 : 480 };
                    bitrate = 6000000;
                    break;
                case ELLEMEX_PROJECT.CMN_PROJECT_MPEG4_ONLY:
                    resolution = new VideoResolution { width = 1280, height = 720 };
                    bitrate = 8000000;
                    break;
                case ELLEMEX_PROJECT.CMN_PROJECT_AVCHD:
                    resolution = new VideoResolution { width = 1920, height = 1080 };
                    bitrate = 15000000;
                    break;
                case ELLEMEX_PROJECT.CMN_PROJECT_BLURAY:
                case ELLEMEX_PROJECT.CMN_PROJECT_HDDVD:
                    resolution = new VideoResolution { width = 1920, height = 1080 };
                    bitrate = 25000000;
                    break;
                default:
                    resolution = new VideoResolution { width = 1920, height = 1080 };
                    bitrate = 12000000;
                    break;
            }

            return new TaskSettingsClass(resolution, bitrate, new AspectRatio { picAspectRatioX = 16, picAspectRatioY = 9 }, IsStandardDefinition);
        }
    }
}
