namespace BackItUp.Infrastructure.EllemexAPIWrapper
{
    /// <summary>The second level of an in-product tracking context (the page within the area); 0 is none.</summary>
    public enum OperationLevelTwoType
    {
        Home_MobilePhone = 1
    }
}
