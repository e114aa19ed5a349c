namespace BackItUp.NLogger
{
    /// <summary>
    /// The program's shared loggers: the user interface, the default (engine and jobs), the
    /// online storage and the device loggers.
    /// </summary>
    public static class LogHelper
    {
        public static readonly ILog UILogger = LogManager.GetLogger("UI");
        public static readonly ILog DefaultLogger = LogManager.GetLogger("Default");
        public static readonly ILog OnlineLogger = LogManager.GetLogger("Online");
        public static readonly ILog DeviceLogger = LogManager.GetLogger("Device");
    }
}
