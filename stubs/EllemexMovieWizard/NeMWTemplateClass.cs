// Stand-in for the template object of the maker's movie wizard (COM interop), read from a template file:
// <template introDuration="ticks" outroDuration="ticks" panZoom="true|false" introText="true|false" outroText="true|false"
//           music="file next to the template" />
using System;
using System.IO;
using System.Xml.Linq;

namespace EllemexMovieWizard
{
    public class NeMWTemplateClass : INeMWTemplate, INeMWTemplateMetaInfo
    {
        internal NeMWTemplateClass(string path)
        {
            XElement root = XDocument.Load(path).Root;
            if (root == null || root.Name != "template")
            {
                throw new FormatException("not a movie wizard template: " + path);
            }

            IntroDuration = (long?)root.Attribute("introDuration") ?? 0;
            OutroDuration = (long?)root.Attribute("outroDuration") ?? 0;
            HasPanZoom = (bool?)root.Attribute("panZoom") ?? false;
            HasIntroText = (bool?)root.Attribute("introText") ?? false;
            HasOutroText = (bool?)root.Attribute("outroText") ?? false;
            string music = (string)root.Attribute("music");
            MusicPath = string.IsNullOrEmpty(music) ? null : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), music);
            IsPanZoomEnabled = HasPanZoom;
            ThemeMusicVolume = 100;
            ClipMusicVolume = 100;
        }

        public INeMWTemplateMetaInfo MetaInfo
        {
            get { return this; }
        }

        public long IntroDuration { get; private set; }

        public long OutroDuration { get; private set; }

        public bool HasPanZoom { get; private set; }

        public bool IsPanZoomEnabled { get; set; }

        public bool HasIntroText { get; private set; }

        public string IntroText { get; set; }

        public bool HasOutroText { get; private set; }

        public string OutroText { get; set; }

        public int ThemeMusicVolume { get; set; }

        public int ClipMusicVolume { get; set; }

        internal string MusicPath { get; private set; }
    }
}
