/*
 * Hands out one lazily created PlayToErrorDisplay, held in a static field, so every factory
 * instance returns the same display.
 */
using System.ComponentModel.Composition;

namespace Elnolin.Helper.PlayTo
{
    [Export(typeof(PlayToErrorDisplayFactory))]
    internal class PlayToErrorDisplayFactory
    {
        private static PlayToErrorDisplay instance;

        internal PlayToErrorDisplay Get()
        {
            if (instance == null)
            {
                instance = new PlayToErrorDisplay();
            }
            return instance;
        }
    }
}
