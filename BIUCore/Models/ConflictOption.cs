namespace BIUCore.Models
{
    /// <summary>
    /// What a restore does with a file that already exists at its target.
    /// </summary>
    public enum ConflictOption
    {
        Skip,
        Overwrite
    }
}
