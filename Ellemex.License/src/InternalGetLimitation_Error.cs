/*
 * Result codes of InternalGetLimitation: success or an invalid serial.
 */
namespace Ellemex.License
{
    public enum InternalGetLimitation_Error
    {
        Success = 0,
        InvalidSerial = 1,
    }
}
