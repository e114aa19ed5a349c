namespace Ellemex.License
{
    /// <summary>
    /// Company texts (copyright, address, descriptions) of the licence data.
    /// </summary>
    public interface ICompanyData
    {
        string GetCompanyRelatedString(EllemexCompanyStringID id);
    }
}
