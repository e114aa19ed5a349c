/*
 * Pairs total and free capacity as two public DataSize fields, each a byte count.
 */
namespace Ellemex.Framework.Burn.ViewModel
{
    public class MediaCapacity
    {
        public DataSize totalCapacity;
        public DataSize freeCapacity;
    }
}
