/*
 * Defines two enums: log severities from Info (0) to Fatal (3) and message-box button sets.
 */
using System.Windows;

namespace CalmeVan
{
    public enum LogLevels
    {
        Info,
        Warn,
        Error,
        Fatal,
    }

    public enum MessageBoxButtons
    {
        None,
        YesNo,
        YesNoCancel         
    }
}
