using System;
using System.Collections.Generic;
using GracenoteLib;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The information got for an audio CD: its disc records, and the CD's table of contents, which
    /// ties them to the disc.
    /// </summary>
    public class CDGotEventArgs : MetadataGotEventArgs
    {
        public CDGotEventArgs(IList<NDisc> discs)
        {
            if (discs == null)
            {
                throw new ArgumentNullException(nameof(discs));
            }

            this.Discs = discs;
        }

        public IList<NDisc> Discs { get; private set; }

        public string TOC { get; set; }
    }
}
