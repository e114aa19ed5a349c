using System.Xml.Serialization;

namespace BackItUp.Infrastructure.Models
{
    /// <summary>
    /// The unsent feedback as Feedback.xml holds it: name and e-mail as attributes, description and
    /// log flag as child elements (FeedbackHelper.GetFailedFeedback reads them so).
    /// </summary>
    public class FailedFeedback
    {
        [XmlAttribute]
        public string UserName { get; set; }
        [XmlAttribute]
        public string Email { get; set; }
        public string Description { get; set; }
        public bool IsLogAttached { get; set; }
    }
}
