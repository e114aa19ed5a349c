namespace Ellemex.License
{
    /// <summary>Product group of a licence or serial; callers only store and print it.</summary>
    public enum EllemexProductGroupId
    {
    }
}
