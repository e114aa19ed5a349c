using System;

namespace DTTextEdit
{
    /// <summary>
    /// Names the render resource that changed (the spelling is the one ChangedRenderResourceEventHandler uses).
    /// </summary>
    internal class ChangedRenderRsourceEventArgs : EventArgs
    {
        public ChangedRenderRsourceEventArgs(ResourceType type)
        {
            this.Type = type;
        }

        public ResourceType Type { get; private set; }
    }
}
