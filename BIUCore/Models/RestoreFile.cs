using System.Xml.Serialization;

namespace BIUCore.Models
{
    /// <summary>
    /// An item chosen for restore, by its original path.
    /// </summary>
    public class RestoreFile
    {
        public string FilePath { get; set; }

        /// <summary>Whether the user keeps the item chosen where a restore offers it.</summary>
        [XmlIgnore]
        public bool IsChecked { get; set; }
    }
}
