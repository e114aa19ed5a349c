/*
 * Holds every option group of the program and stores them together as one XML file. Save builds a
 * RecodeOptions root with one child element per group, and each group writes itself through
 * XmlSerialize. Load reads the file back and hands each group the element of the same name. The
 * element names in Load and Save must stay paired, or a group loses its stored values at the next
 * start. The groups are created once in the constructor and never replaced, so references to them
 * stay valid across Load.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Ellemex.Recode.Helper.SubOptions
{
    /// <summary>
    /// All options of the program, stored as one XML file in the user's application data folder.
    /// </summary>
    public class RecodeOptions
    {
        public RecodeOptions()
        {
            GeneralOptions = new RecodeOptionsGeneral();
            ImportOptions = new RecodeOptionsImport();
            OutputOptions = new RecodeOptionsOutput();
            Pathes = new RecodeOptionsPathes();
            PerformanceOptions = new RecodeOptionsPerformance();
            ViewPrefs = new RecodeOptionsViewPrefs();
            DiscOptions = new RecodeOptionsDisc();
            Warnings = new RecodeOptionsWarnings();
            DiscRipping = new RecodeOptionsDiscRipping();
            Playback = new RecodeOptionsPlayback();
            DevicesAndProfilesOptions = new RecodeOptionsDevicesAndProfiles();
            DeviceProfileManager = new RecodeDeviceProfileManager();
            // The default path resolves to the user's application data folder plus
            // "Ellemex\Recode\Options.xml". FilePath can be set to another file before Load or
            // Save.
            FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ellemex", "Recode", "Options.xml");
        }

        public string FilePath { get; set; }

        public RecodeOptionsGeneral GeneralOptions { get; private set; }
        public RecodeOptionsImport ImportOptions { get; private set; }
        public RecodeOptionsOutput OutputOptions { get; private set; }
        public RecodeOptionsPathes Pathes { get; private set; }
        public RecodeOptionsPerformance PerformanceOptions { get; private set; }
        public RecodeOptionsViewPrefs ViewPrefs { get; private set; }
        public RecodeOptionsDisc DiscOptions { get; private set; }
        public RecodeOptionsWarnings Warnings { get; private set; }
        public RecodeOptionsDiscRipping DiscRipping { get; private set; }
        public RecodeOptionsPlayback Playback { get; private set; }
        public RecodeOptionsDevicesAndProfiles DevicesAndProfilesOptions { get; private set; }
        public RecodeDeviceProfileManager DeviceProfileManager { get; private set; }

        /// <summary>
        /// Reads the options file; false (and the defaults kept) when there is none or it can't be read.
        /// </summary>
        public bool Load()
        {
            XElement root;
            try
            {
                // A missing file is the normal first start: Load returns false and the
                // constructor's defaults stay.
                if (!File.Exists(FilePath))
                    return false;
                root = XElement.Load(FilePath);
            }
            catch (Exception e)
            {
                // Only I/O, malformed-XML and access errors count as unreadable; any other
                // exception goes on to the caller.
                if (e is IOException || e is XmlException || e is UnauthorizedAccessException)
                    return false;
                throw;
            }
            // Element returns null for a missing group. RecodeOptionsDevicesAndProfiles and
            // RecodeOptionsDiscRipping keep their current values when given null.
            GeneralOptions.XmlDeserialize(root.Element("General"));
            ImportOptions.XmlDeserialize(root.Element("Import"));
            OutputOptions.XmlDeserialize(root.Element("Output"));
            Pathes.XmlDeserialize(root.Element("Pathes"));
            PerformanceOptions.XmlDeserialize(root.Element("Performance"));
            ViewPrefs.XmlDeserialize(root.Element("ViewPrefs"));
            DiscOptions.XmlDeserialize(root.Element("Disc"));
            Warnings.XmlDeserialize(root.Element("Warnings"));
            DiscRipping.XmlDeserialize(root.Element("DiscRipping"));
            Playback.XmlDeserialize(root.Element("Playback"));
            DevicesAndProfilesOptions.XmlDeserialize(root.Element("DevicesAndProfiles"));
            DeviceProfileManager.XmlDeserialize(root.Element("DeviceProfileManager"));
            return true;
        }

        public void Save()
        {
            var root = new XElement("RecodeOptions",
                                    GeneralOptions.XmlSerialize("General"),
                                    ImportOptions.XmlSerialize("Import"),
                                    OutputOptions.XmlSerialize("Output"),
                                    Pathes.XmlSerialize("Pathes"),
                                    PerformanceOptions.XmlSerialize("Performance"),
                                    ViewPrefs.XmlSerialize("ViewPrefs"),
                                    DiscOptions.XmlSerialize("Disc"),
                                    Warnings.XmlSerialize("Warnings"),
                                    DiscRipping.XmlSerialize("DiscRipping"),
                                    Playback.XmlSerialize("Playback"),
                                    DevicesAndProfilesOptions.XmlSerialize("DevicesAndProfiles"),
                                    DeviceProfileManager.XmlSerialize("DeviceProfileManager"));
            // The folder is created first because it may not exist at the first save;
            // CreateDirectory does nothing when it already exists. Save then replaces any earlier
            // file.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            root.Save(FilePath);
        }
    }
}
