/*
 * Holds the output preferences: the preferred audio format, the quality distribution, whether the
 * original quality is kept, and the languages to preselect for audio and subtitle tracks. The two
 * language lists are ObservableCollections of named items and are stored in the XML as plain name
 * lists through WriteItemsList and ReadItemsList. The constructor seeds both lists from the
 * installed UI culture, and XmlDeserialize replaces them with whatever the settings hold.
 */
using System.Linq;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using System.Globalization;

using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Utilities;
using Ellemex.Recode.ViewModels;
using Ellemex.Recode.Utilities.ExtensionMethods;
using Ellemex.Recode.Encoding.PTT.Helpers;

namespace Ellemex.Recode.Helper.SubOptions
{
    public class RecodeOptionsOutput : NotifyPropertyBase
    {
        public bool PreselectFollowingLanguagesForAudio { get; set; }
        public AudioFormat PreferedAudioFormat { get; set; }
        public bool PreselectFollowingLanguagesForSubtitle { get; set; }
        public bool KeepOriginalQuality { get; set; }

        public ObservableCollection<StringListItemWithDeleteButton> ListOfPreselectedLanguagesForSubtitle { get; set; }
        public ObservableCollection<StringListItemWithDeleteButton> ListOfPreselectedLanguagesForAudio { get; set; }

        private QualityDistribution _qualityOption = QualityDistribution.Normal;
        /// <summary>
        /// Raises a change notice only when the value actually changes; the value starts at Normal.
        /// </summary>
        public QualityDistribution QualityOption
        {
            get { return _qualityOption; }
            set
            {
                if (_qualityOption != value)
                {
                    _qualityOption = value;
                    ReportPropertyChanged("QualityOption");
                }
            }
        }

        /// <summary>
        /// Only each item's Name is written for the two language lists, so nothing else on an item
        /// is saved.
        /// </summary>
        public XElement XmlSerialize(string name)
        {
            return new XElement(name, 
                                new XAttribute("PreselectFollowingLanguagesForAudio", PreselectFollowingLanguagesForAudio),
                                new XAttribute("PreselectFollowingLanguagesForSubtitle", PreselectFollowingLanguagesForSubtitle),
                                new XAttribute("KeepOriginalQuality", KeepOriginalQuality),
                                new XAttribute("PreferedAudioFormat", PreferedAudioFormat),
                                new XAttribute("QualityOption", QualityOption),
                                ListOfPreselectedLanguagesForAudio.Select(o=>o.Name).WriteItemsList("ListOfPreselectedLanguagesForAudio"),
                                ListOfPreselectedLanguagesForSubtitle.Select(o => o.Name).WriteItemsList("ListOfPreselectedLanguagesForSubtitle"));
        }

        /// <summary>
        /// A null element leaves everything unchanged, including the language lists seeded by the
        /// constructor. With an element present, each list is rebuilt as a new collection from the
        /// stored names, replacing the seeded entries. The scalar values pass their current values
        /// as the fallback.
        /// </summary>
        public void XmlDeserialize(XElement xmlElement)
        {
            if (xmlElement != null)
            {
                PreselectFollowingLanguagesForAudio = xmlElement.GetBoolAttribute("PreselectFollowingLanguagesForAudio", PreselectFollowingLanguagesForAudio);
                PreselectFollowingLanguagesForSubtitle = xmlElement.GetBoolAttribute("PreselectFollowingLanguagesForSubtitle", PreselectFollowingLanguagesForSubtitle);
                KeepOriginalQuality = xmlElement.GetBoolAttribute("KeepOriginalQuality", KeepOriginalQuality);
                PreferedAudioFormat = xmlElement.GetEnumAttribute("PreferedAudioFormat", PreferedAudioFormat);
                QualityOption = xmlElement.GetEnumAttribute("QualityOption", QualityOption);
                ListOfPreselectedLanguagesForAudio = new ObservableCollection<StringListItemWithDeleteButton>(xmlElement.ReadItemsList("ListOfPreselectedLanguagesForAudio").Select(o => new StringListItemWithDeleteButton() { Name = o }));
                ListOfPreselectedLanguagesForSubtitle = new ObservableCollection<StringListItemWithDeleteButton>(xmlElement.ReadItemsList("ListOfPreselectedLanguagesForSubtitle").Select(o => new StringListItemWithDeleteButton() { Name = o }));
            }
        }

        /// <summary>
        /// AC3 is the starting audio format, and original quality starts off.
        /// </summary>
        public RecodeOptionsOutput()
        {
            PreferedAudioFormat = AudioFormat.AC3;
            ListOfPreselectedLanguagesForAudio = new ObservableCollection<StringListItemWithDeleteButton>();
            ListOfPreselectedLanguagesForSubtitle = new ObservableCollection<StringListItemWithDeleteButton>();
            KeepOriginalQuality = false;

            // The installed UI culture's two-letter code, for example "de", is looked up; when the
            // lookup gives null, both preselect flags stay false and both lists stay empty.
            var uiLang = LanguageHelper.LanguageFromTwoLetterCode(CultureInfo.InstalledUICulture.TwoLetterISOLanguageName);

            // For a known language, both preselect flags are turned on and its DisplayName is
            // added once to each list; the Any checks keep a name from being added twice.
            if (uiLang != null)
            {
                PreselectFollowingLanguagesForAudio = true;
                if (!ListOfPreselectedLanguagesForAudio.Any(o => o.Name == uiLang.DisplayName))
                    ListOfPreselectedLanguagesForAudio.Add(new StringListItemWithDeleteButton() { Name = uiLang.DisplayName });

                PreselectFollowingLanguagesForSubtitle = true;
                if (!ListOfPreselectedLanguagesForSubtitle.Any(o => o.Name == uiLang.DisplayName))
                    ListOfPreselectedLanguagesForSubtitle.Add(new StringListItemWithDeleteButton() { Name = uiLang.DisplayName });
            }
        }
    }
}
