/*
 * Event data for runner start and end, pairing the underlying job event with the RestoreData the
 * runner restores.
 */
using System;

using BIUCore.Models;

namespace LocalFileRestore.Runner
{
    public class RestoreStatusChangedEventArgs : EventArgs
    {
        public RestoreStatusChangedEventArgs(JobStatusChangedEventArgs e, RestoreData data)
        {
            Data = data;
            JobEvt = e;
        }

        public RestoreData Data { get; private set; }
        public JobStatusChangedEventArgs JobEvt { get; private set; }
    }
}
