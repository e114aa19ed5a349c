namespace BackItUp.Infrastructure.Models
{
    /// <summary>
    /// A feedback message the user wrote; kept by FeedbackHelper when it could not be sent.
    /// </summary>
    public class Feedback
    {
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Description { get; set; }
        public bool IsLogAttached { get; set; }
    }
}
