namespace BIUCore.Core
{
    /// <summary>
    /// One run's backup set of a job, which a restore can start from.
    /// </summary>
    public class RestorePoint
    {
    }
}
