namespace Ellemex.License
{
    /// <summary>Variant of an application in a licence. The STANDARD, Main and Application names are callers' names for the same variant.</summary>
    public enum EllemexApplicationVariant
    {
        ELLEMEX_APPLICATION_VARIANT_UNKNOWN = 0,
        ELLEMEX_APPLICATION_VARIANT_STANDARD = 1,
        EllemexAppVariant_Main = ELLEMEX_APPLICATION_VARIANT_STANDARD,
        NAV_Application = ELLEMEX_APPLICATION_VARIANT_STANDARD,
    }
}
