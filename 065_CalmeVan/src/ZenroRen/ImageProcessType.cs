/*
 * Enumerates filter types. NONE is explicitly 0 and the rest are numbered consecutively, so
 * ONE_CLICK is 1 and BRIGHT is 25; inserting or reordering members shifts later values.
 */
namespace ZenroRen
{
    public enum ImageProcessType
    {
        NONE = 0,
        ONE_CLICK,
        TONER,
        SMOOTH,
        FRECKLE_REMOVAL,
        DEHAZE,
        COOL,
        FRESH,
        SAPPHIRE,
        GREEN_LENS,
        AUTUMN,
        SUNSET,
        BURNING,
        SEPIA,
        SPLIT_TONE,
        CROSS_PROCESS,
        CHALK,
        PENCIL,
        B_W_NORMAL,
        B_W_RED,
        B_W_GREEN,
        B_W_BLUE,
        SISI,
        SECRET,
        INK,
        BRIGHT
    };
}
