/*
 * Carries the outcome of one upload to listeners: the local path, the online File and whether it
 * failed, all fixed at construction.
 */
using System;

namespace Elnolin.Sdk.Helper.BackItUp
{
    public class FileUploadedEventArgs : EventArgs
    {
        public string Path { get; private set; }

        public File File { get; private set; }

        public bool Failed { get; private set; }

        public FileUploadedEventArgs(string path, File file, bool failed)
        {
            Path = path;
            this.File = file;
            Failed = failed;
        }
    }
}
