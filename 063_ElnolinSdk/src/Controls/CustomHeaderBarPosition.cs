/*
 * Names three header bar positions as strings prefixed with "Position".
 */
namespace Elnolin.Sdk.Controls
{
	public static class CustomHeaderBarPosition
	{
		public const string Right4 = "PositionRight4";
		public const string Right5 = "PositionRight5";
		public const string Right7 = "PositionRight7";
	}
}
