namespace Elnolin.Sdk.Panels
{
    /// <summary>
    /// Checks of layout values.
    /// </summary>
    internal static class DoubleExtensions
    {
        public static bool IsInfinityOrNaN(double value)
        {
            return double.IsInfinity(value) || double.IsNaN(value);
        }
    }
}
