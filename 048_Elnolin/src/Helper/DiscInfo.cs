namespace Elnolin.Helper
{
	/// <summary>
	/// What is in a disc drive: the medium and the disc's application format (DiscChangeEventArgs).
	/// </summary>
	public class DiscInfo
	{
		public DiscMediaType MediaType { get; set; }

		public ApplicationType ApplicationType { get; set; }
	}
}
