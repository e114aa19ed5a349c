using System;

namespace NBService
{
    /// <summary>
    /// Log of the service and of the file service it hosts.
    /// </summary>
    public interface IServiceLog
    {
        bool IsEnabled { get; }

        void Debug(object message);

        void Debug(object message, Exception exception);

        void DebugFormat(string format, params object[] args);
    }
}
