/*
 * Defines a Prism event that publishes the result of a new-version check; the payload's values can
 * only be set in its constructor, so a publisher must supply all four at creation.
 */
namespace BackItUp.Infrastructure.Events
{
    using Microsoft.Practices.Prism.Events;
    using System;

    public class NewVersionEventArgs : EventArgs
    {
        public bool IsNewVersionExist { get; private set; }
        public string Version { get; private set; }
        public string ReleaseNote { get; private set; }
        public bool IsForceUpdate { get; private set; }

        /// <summary>
        /// Version and release note are stored exactly as passed, including null.
        /// </summary>
        public NewVersionEventArgs(bool isNewVersionExist, string version, string releaseNote, bool isForceUpdate)
        {
            this.IsNewVersionExist = isNewVersionExist;
            this.Version = version;
            this.ReleaseNote = releaseNote;
            this.IsForceUpdate = isForceUpdate;
        }
    }

    public class CheckNewVersionEvent : CompositePresentationEvent<NewVersionEventArgs> { }
}
