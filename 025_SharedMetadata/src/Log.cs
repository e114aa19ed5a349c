/*
 * Appends one formatted line to a text file on each Info call, opening and closing the file every
 * time so no handle stays open between calls; a Log built with a null path ignores every call.
 */
using System;
using System.IO;

namespace SharedMetadata
{
    public class Log
    {
        private String path;

        public Log(String path)
        {
            this.path = path;
        }

        public void Info(String format, params String[] args)
        {
            if (this.path != null)
            {
                using (Stream stream = new FileStream(this.path, FileMode.Append, FileAccess.Write))
                {
                    using (StreamWriter streamWriter = new StreamWriter(stream))
                    {
                        streamWriter.WriteLine(String.Format(format, args));
                    }
                }
            }
        }
    }
}
