/*
 * Data holders for loading a title: its output options, its selected timelines with durations, its
 * chapters and its display settings. The types hold no logic; TitleLoadInfo nests the others
 * through its Options, SelectedTimelines and Chapters properties. TitleLoadInfo's constructor sets
 * only ViewMode, so every other property keeps its type's default until a caller assigns it.
 */
using System.Collections.Generic;

namespace SelleVan.Common
{
    public class TitleOptions
    {
        public string MovieName
        {
            get;
            set;
        }


        public OptionsMovieType MovieType
        {
            get;
            set;
        }


        public OptionsResolution Resolution
        {
            get;
            set;
        }


        public OptionsFrameRate FrameRate
        {
            get;
            set;
        }


        public OptionsVideoMode VideoMode
        {
            get;
            set;
        }


        public OptionsAspectRatio AspectRatio
        {
            get;
            set;
        }


        public OptionsSampleRate SampleRate
        {
            get;
            set;
        }


        public OptionsAudioFormat AudioFormat
        {
            get;
            set;
        }
    }


    public class SelectedTimeline
    {
        public string NeeStream
        {
            get;
            set;
        }


        public long Duration
        {
            get;
            set;
        }
    }


    public class TitleChapter
    {
        public string Name
        {
            get;
            set;
        }


        public long Position
        {
            get;
            set;
        }
    }


    public class TitleLoadInfo
    {
        /// <summary>
        /// SelectedTimelines, Chapters and Options stay null after construction, so readers must
        /// null-check them or assign them first.
        /// </summary>
        public TitleLoadInfo()
        {
            ViewMode = TitleViewMode.None;
        }

        /// <summary>
        /// Defaults to 0 until assigned; nothing here enforces uniqueness.
        /// </summary>
        public int TitleId
        {
            get;
            set;
        }


        public string NEEStream
        {
            get;
            set;
        }


        public List<SelectedTimeline> SelectedTimelines
        {
            get;
            set;
        }

        /* menuId, used to cache menu images */
        public System.Guid AssMenuId = System.Guid.Empty;

        public string NVStream
        {
            get;
            set;
        }


        public List<TitleChapter> Chapters
        {
            get;
            set;
        }


        public TitleOptions Options
        {
            get;
            set;
        }


        public TitleViewMode ViewMode
        {
            get;
            set;
        }


        public TitleType Type
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to 0; nothing here ties it to the number of chapters or selected timelines.
        /// </summary>
        public int ObjectsNum
        {
            get;
            set;
        }
        /// <summary>
        /// A public field rather than a property, and false unless set.
        /// </summary>
        public bool IsSlideShow;
    }
}
