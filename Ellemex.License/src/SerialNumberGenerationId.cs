namespace Ellemex.License
{
    /// <summary>Product generation a serial was issued for; None: the serial names none.</summary>
    public enum SerialNumberGenerationId
    {
        None = 0,
    }
}
