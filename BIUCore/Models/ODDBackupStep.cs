namespace BIUCore.Models
{
    /// <summary>
    /// The step of a backup to an optical disc: prepare the disc, add the files (copy, then
    /// compress), write them. The other spellings are the same step.
    /// </summary>
    public enum ODDBackupStep
    {
        InitialODD,
        AddToODD,
        Copying = AddToODD,
        STATE_COPY = AddToODD,
        Compressing,
        STATE_COMPRESS = Compressing,
        WriteToODD,
        Burning = WriteToODD,
        STATE_BURN = WriteToODD
    }
}
