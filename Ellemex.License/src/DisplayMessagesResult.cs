namespace Ellemex.License
{
    /// <summary>What the user did with the messages of an advertising session. adver_retry is another caller's name for DisplayMessagesResult_Retry.</summary>
    public enum DisplayMessagesResult
    {
        DisplayMessagesResult_NoMessage = 0,
        DisplayMessagesResultClosed = 1,
        DisplayMessagesResult_Retry = 2,
        adver_retry = DisplayMessagesResult_Retry,
        DISPLAY_MESSAGES_RET_USER_ACTIVATION = 3,
        DMR_ADVERTISING = 4,
        adver_nolimit = 5,
    }
}
