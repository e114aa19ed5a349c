/*
 * Broadcast TV standards, with Unknown at 0 and a Custom entry.
 */
namespace SelleVan.Editing
{
    public enum TVFormat
    {
        Unknown,
        NTSC,
        PAL,
        SECAM,
        Custom,
    }
}
