namespace Ellemex.Framework.Burn.ViewModel
{
    /// <summary>
    /// The disc in a drive: its type and capacity.
    /// </summary>
    public class OpticalMedia
    {
        public MediaType MediaType { get; set; }

        public MediaCapacity Capacity { get; set; }
    }
}
