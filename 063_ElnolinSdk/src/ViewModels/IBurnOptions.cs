/*
 * Exposes read-only burn settings: a BurnSpeed choice and a temporary folder path.
 */
namespace Elnolin.Sdk.ViewModels
{
    public interface IBurnOptions
    {
        BurnSpeed BurnSpeed { get; }

        string TempFolder { get; }
    }
}
