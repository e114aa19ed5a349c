namespace BIUCore.Event
{
    /// <summary>
    /// Whether a running job tells the user something or asks a question.
    /// </summary>
    public enum ActionType
    {
        SENDNOTIFICATION,
        SENDQUESTION
    }
}
