namespace BackItUp.Infrastructure.EllemexAPIWrapper
{
    /// <summary>The first level of an in-product tracking context (the area of the program); 0 is none.</summary>
    public enum OperationLevelOneType
    {
        Home = 1
    }
}
