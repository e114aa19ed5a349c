/*
 * Hands out event arguments from a fixed ring of ten reused instances, instead of allocating one
 * per frame.
 */
using System;
using System.Collections.Generic;

namespace SelleVan.Common
{
    public class PresentImageArgs : EventArgs
    {
        private static List<PresentImageArgs> _args;
        private static int _index;

        /// <summary>
        /// Each call overwrites the next slot and advances the index, wrapping from 9 back to 0.
        /// The eleventh call therefore returns the same object as the first, so a handler should
        /// copy Pts and Position instead of keeping the instance.
        /// </summary>
        public static PresentImageArgs Create(long pts, long position)
        {
            if (_args == null)
            {
                _args = new List<PresentImageArgs>(10);
                for (int i = 0; i < 10; i++)
                {
                    _args.Add(new PresentImageArgs(0, 0));
                }
            }
            PresentImageArgs arg = _args[_index];
            arg.Pts = pts;
            arg.Position = position;
            _index++;
            if (_index >= 10)
            {
                _index = 0;
            }
            return arg;
        }

        private PresentImageArgs(long pts, long position)
        {
            this.Pts = pts;
            this.Position = position;
        }

        public long Pts
        {
            get;
            set;
        }

        public long Position
        {
            get;
            set;
        }
    }
}
