namespace BackItUp.Infrastructure.EllemexAPIWrapper
{
    /// <summary>The screens that in-product tracking names; 0 is none.</summary>
    public enum ScreenName
    {
        ConnectMobile = 1
    }
}
