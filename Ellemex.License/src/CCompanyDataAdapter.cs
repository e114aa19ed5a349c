using LicenseWrap;

namespace Ellemex.License
{
    /// <summary>
    /// ICompanyData over the licence engine.
    /// </summary>
    public class CCompanyDataAdapter : ICompanyData
    {
        public string GetCompanyRelatedString(EllemexCompanyStringID id)
        {
            return LicenseWrapApi.GetCompanyString((int)id) ?? string.Empty;
        }
    }
}
