/*
 * Named drop-target kinds, numbered explicitly from 0 to 6.
 */
namespace BackItUp.Infrastructure.DND
{
	public enum TargetType
	{
		None = 0,
		Simple = 1,
		Scrollable = 2,
		ShowPosition = 3,
		ShowContent = 4,
		Explicit = 5,
		External = 6,
	}
}
