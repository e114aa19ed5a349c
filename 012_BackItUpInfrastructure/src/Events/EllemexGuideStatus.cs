/*
 * Guide state, where Enabled is the zero default.
 */
namespace BackItUp.Infrastructure.Events
{
	public enum EllemexGuideStatus
	{
		Enabled = 0,
		Disabled = 1,
	}
}
