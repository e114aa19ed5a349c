namespace Ellemex.License
{
    /// <summary>Features checked against an application's licence; a feature is a limitation id.</summary>
    public enum EllemexFeatureId
    {
        KnowHow_WEB = LicenseLimitationId.LT_AppCore_UseWeblinks,
    }
}
