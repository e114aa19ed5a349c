namespace Elnolin.Features.Update
{
	/// <summary>
	/// The user's update mode. Disabled turns the update contexts off (UpdateContextBase.IsEnabled).
	/// </summary>
	public enum UpdateMode
	{
		Disabled
	}
}
