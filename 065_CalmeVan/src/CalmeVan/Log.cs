/*
 * Gives a component a tagged logger whose methods each forward to LogHelper.Write at a fixed
 * level: information, error, warning or fatal. A logger built with isEnable false drops every call
 * before LogHelper is reached. Level filtering and output are left to LogHelper.
 */
using CalmeVan;
using System;

namespace CalmeVan
{
        public class Log
        {
            private String _tag = string.Empty;
            /// <summary>
            /// Set only by the constructor, so a logger cannot be switched on or off after it is
            /// created.
            /// </summary>
            private bool _isEnable = true;

            public Log(string tag, bool isEnable=true)
            {
                _tag = tag;
                _isEnable = isEnable;
            }

            //information log
            public void I(String format, params object[] args)
            {
                if (!_isEnable)
                {
                    return;
                }
                LogHelper.Write(_tag, LogLevels.Info, format, args);
            }

            //error log
            public void E(String format, params object[] args)
            {
                if (!_isEnable)
                {
                    return;
                }
                LogHelper.Write(_tag, LogLevels.Error, format, args);
            }

            //error log
            public void E(Exception ex)
            {
                if (!_isEnable)
                {
                    return;
                }
                // The exception's full ToString text, with message and stack trace, is logged at
                // error level.
                LogHelper.Write(_tag, LogLevels.Error, ex.ToString());
            }

            //warning log
            public void W(String format, params object[] args)
            {
                if (!_isEnable)
                {
                    return;
                }
                LogHelper.Write(_tag, LogLevels.Warn, format, args);
            }

            //fatal log
            public void F(String format, params object[] args)
            {
                if (!_isEnable)
                {
                    return;
                }
                LogHelper.Write(_tag, LogLevels.Fatal, format, args);
            }
        }
}
