/*
 * Win32 CSIDL shell folder identifiers with their numeric values. Numbers are not contiguous,
 * since 12, 15 and others are absent, and CSIDL_MYDOCUMENTS shares 5 with CSIDL_PERSONAL, so both
 * names compare equal and ToString of that value may print either name.
 */
namespace DorleRex
{
    public enum SpecialFolder
    {
        CSIDL_DESKTOP = 0,
        CSIDL_INTERNET = 1,
        CSIDL_PROGRAMS = 2,
        CSIDL_CONTROLS = 3,
        CSIDL_PRINTERS = 4,
        CSIDL_PERSONAL = 5,
        CSIDL_FAVORITES = 6,
        CSIDL_STARTUP = 7,
        CSIDL_RECENT = 8,
        CSIDL_SENDTO = 9,
        CSIDL_BITBUCKET = 10,
        CSIDL_STARTMENU = 11,
        CSIDL_MYDOCUMENTS = 5,
        CSIDL_MYMUSIC = 13,
        CSIDL_MYVIDEO = 14,
        CSIDL_DESKTOPDIRECTORY = 16,
        CSIDL_DRIVES = 17,
        CSIDL_NETWORK = 18,
        CSIDL_NETHOOD = 19,
        CSIDL_FONTS = 20,
        CSIDL_TEMPLATES = 21,
        CSIDL_COMMON_STARTMENU = 22,
        CSIDL_COMMON_PROGRAMS = 23,
        CSIDL_COMMON_STARTUP = 24,
        CSIDL_COMMON_DESKTOPDIRECTORY = 25,
        CSIDL_APPDATA = 26,
        CSIDL_PRINTHOOD = 27,
        CSIDL_LOCAL_APPDATA = 28,
        CSIDL_COMMON_DOCUMENTS = 46,
        CSIDL_COMMON_MUSIC = 53,
        CSIDL_COMMON_PICTURES = 54,
        CSIDL_COMMON_VIDEO = 55
    }
}
