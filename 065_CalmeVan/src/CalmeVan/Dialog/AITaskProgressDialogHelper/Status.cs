namespace CalmeVan.Dialog.AITaskProgressDialogHelper
{
    /// <summary>
    /// States of the AI task progress dialog; NotStart is the value before the dialog loads, End
    /// closes it.
    /// </summary>
    public enum Status
    {
        NotStart,
        Prepare,
        ConvertImageFormat,
        ConfirmCompression,
        Compression,
        RunningAIExecuter,
        AIExecuterFailed,
        UploadFailed,
        DownloadFailed,
        Failed,
        Successful,
        NoEnoughCredits,
        Unauthorized,
        WaitingForLogin,
        APIDeprecated,
        ServerBusyPaid,
        End
    }
}
