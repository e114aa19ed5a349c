/*
 * Groups a Tag entity with an integer TagOccurrence and a KeyList byte array.
 */
using Ellemex.Framework.MediaLibrary;

namespace Elnolin.Helper
{
    public class InternalTagInfo
    {
        public Tag TagEntity { get; set; }
        public int TagOccurrence { get; set; }
        public byte[] KeyList { get; set; }
    }
}
