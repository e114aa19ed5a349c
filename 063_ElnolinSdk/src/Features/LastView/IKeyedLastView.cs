namespace Elnolin.Sdk.Features.LastView
{
	/// <summary>
	/// Describes a generic key used for further processing control like entering a duplicate detection
	/// </summary>
	public interface IKeyedLastView : ILastView
	{
		/// <summary>
		/// A numeric key, used for example for duplicate detection.
		/// </summary>
		long Key { get; set; }
	}
}
