/*
 * Frame-stepping directions, kept internal, and public error codes in which NoError is zero.
 */
namespace Elnolin.ViewModels
{
    internal enum FrameStep
    {
        None,
        Forward,
        Backward,
    }

    public enum CDErrorCode
    {
        NoError,
        GeneralError,
        /// <summary>
        /// 连接失败
        /// </summary>
        ConnectingFailed,
    }
}
