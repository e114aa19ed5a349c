/*
 * Result codes matched against the result field of device replies.
 */
namespace AirLinkService
{
    public enum CommandResult
    {
        Succeed = 0,
        Failed = 1
    }
}
