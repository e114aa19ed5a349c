namespace Ellemex.License
{
    /// <summary>Answer of the licence to an application start. ONAPPSTART_* and Ok/False/OkLangNotAllowed are other callers' names for the same values.</summary>
    public enum OnAppStart_Status
    {
        ONSTART_OK = 0,
        ONSTART_NOSTART_DENIED = 1,
        ONSTART_CHANGE_LANGUAGE = 2,
        ONAPPSTART_OK = ONSTART_OK,
        ONAPPSTART_ERROR = ONSTART_NOSTART_DENIED,
        ONAPPSTART_ERROR_LANGUAGE = ONSTART_CHANGE_LANGUAGE,
        Ok = ONSTART_OK,
        False = ONSTART_NOSTART_DENIED,
        OkLangNotAllowed = ONSTART_CHANGE_LANGUAGE,
    }
}
