namespace Ellemex.License
{
    /// <summary>What the user did with the messages of an advertising session. adver_nolimit and adver_retry are other callers' names.</summary>
    public enum DisplayMessagesResult
    {
        DisplayMessagesResult_NoMessage = 0,
        adver_nolimit = DisplayMessagesResult_NoMessage,
        DisplayMessagesResultClosed = 1,
        DisplayMessagesResult_Retry = 2,
        adver_retry = DisplayMessagesResult_Retry,
        DISPLAY_MESSAGES_RET_USER_ACTIVATION = 3,
        DMR_ADVERTISING = 4,
    }
}
