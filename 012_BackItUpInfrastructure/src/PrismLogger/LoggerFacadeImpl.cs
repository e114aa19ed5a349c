/*
 * Sends Prism's log messages to the application's NLogger logger named "Prism". Each Prism
 * category is mapped to the matching level, and the priority argument is ignored.
 */
using System.Diagnostics;

using Microsoft.Practices.Prism.Logging;
using BackItUp.NLogger;

namespace BackItUp.Infrastructure.PrismLogger
{
    public class LoggerFacadeImpl: ILoggerFacade
    {
        private ILog prismLogger;

        public LoggerFacadeImpl()
        {
            if (prismLogger == null)
            {
                // The logger is looked up once, when the instance is built, and reused for every
                // later Log call.
                prismLogger = NLogger.LogManager.GetLogger("Prism");
            }
        }

        public void Log(string message, Category category, Priority priority)
        {
            // Exception maps to Error, and Debug, Info and Warn map to their own levels. A
            // category value outside these four cases falls through the switch and is not logged.
            switch (category)
            {
                case Category.Exception:
                    if (this.prismLogger != null)
                    {
                        this.prismLogger.Error(message);
                    }
                    break;
                case Category.Debug:
                    if (this.prismLogger != null)
                    {
                        this.prismLogger.Debug(message);
                    }
                    break;
                case Category.Info:
                    if (this.prismLogger != null)
                    {
                        this.prismLogger.Info(message);
                    }
                    break;
                case Category.Warn:
                    if (this.prismLogger != null)
                    {
                        this.prismLogger.Warn(message);
                    }
                    break;
            }
        }
    }
}
