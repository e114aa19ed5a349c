namespace Ellemex.License
{
    /// <summary>Company texts that the licence data holds.</summary>
    public enum EllemexCompanyStringID
    {
        COMPANY_STRING_COPYRIGHT = 0,
        COMPANY_STRING_COMPANY_ADDRESS = 1,
        COMPANY_STRING_APPLICATION_DESCRIPTION = 2,
        EllemexCompStr_TradeNames = 3,
    }
}
