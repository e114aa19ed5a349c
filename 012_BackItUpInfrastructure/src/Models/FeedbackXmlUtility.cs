using System.Xml.Serialization;

namespace BackItUp.Infrastructure.Models
{
    /// <summary>
    /// Root element of Feedback.xml: the file version and the one unsent feedback.
    /// </summary>
    public class FeedbackXmlUtility
    {
        [XmlAttribute]
        public string Version { get; set; }
        public FailedFeedback FailedFeedback { get; set; }
    }
}
