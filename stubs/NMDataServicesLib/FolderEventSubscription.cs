// Stand-in helper of NMDataServicesLib: a subscription to the changes below a local folder. A
// FileSystemWatcher reports them; each is pushed into the subscriber's queue as a device-file event
// (creation, deletion, modification, move) that carries the file's URI. Device roots (other schemas)
// need the device connector, which is not here: their subscription reports nothing.
using System;
using System.Collections.Generic;
using System.IO;
using DeviceConnectorLib;
using NMCoFoundationLib;

namespace NMDataServicesLib
{
    internal sealed class FolderEventSubscription : INMCFEventSubscription
    {
        private readonly INMCFEventQueue queue;
        private readonly Uri root;
        private FileSystemWatcher watcher;

        public FolderEventSubscription(INMCFEventQueue queue, Uri root, bool includeSubtree)
        {
            if (queue == null)
                throw new ArgumentNullException("queue");
            this.queue = queue;
            this.root = root;
            if (root.IsFile)
            {
                watcher = new FileSystemWatcher(root.LocalPath) { IncludeSubdirectories = includeSubtree };
                watcher.Created += (s, e) => Push(NMDevS_EVENT_TYPE.DeviceFileCreate, e.FullPath, null);
                watcher.Deleted += (s, e) => Push(NMDevS_EVENT_TYPE.DeviceFileDelete, e.FullPath, null);
                watcher.Changed += (s, e) => Push(NMDevS_EVENT_TYPE.DeviceFileModified, e.FullPath, null);
                watcher.Renamed += (s, e) => Push(NMDevS_EVENT_TYPE.DeviceFileMove, e.OldFullPath, e.FullPath);
                watcher.EnableRaisingEvents = true;
            }
        }

        private void Push(NMDevS_EVENT_TYPE type, string path, string newPath)
        {
            var parameters = new Dictionary<string, object>
            {
                { "NMDevS_EventContext_EventType", type },
                { "NMDevS_EventContext_Uri", root.AbsoluteUri },
                { "NMDevS_EventContext_Path", new Uri(path).AbsoluteUri },
            };
            if (newPath != null)
                parameters.Add("NMDevS_EventContext_NewPath", new Uri(newPath).AbsoluteUri);
            queue.PushEvent(new GenericEvent(parameters));
        }

        public void Unsubscribe()
        {
            if (watcher != null)
            {
                watcher.EnableRaisingEvents = false;
                watcher.Dispose();
                watcher = null;
            }
        }

        private sealed class GenericEvent : INMCFGenericEvent
        {
            private readonly IDictionary<string, object> parameters;

            public GenericEvent(IDictionary<string, object> parameters)
            {
                this.parameters = parameters;
            }

            public object GetParameter(string name)
            {
                object value;
                return parameters.TryGetValue(name, out value) ? value : null;
            }

            public void SetEventName(string name)
            {
                parameters["EventName"] = name;
            }

            public void SetContext(INMCFEventContext context)
            {
                parameters["Context"] = context;
            }
        }
    }
}
