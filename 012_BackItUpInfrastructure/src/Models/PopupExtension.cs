/*
 * Popup dialog result codes; Cancel is an alias for Cancelled.
 */
namespace BackItUp.Infrastructure.Models
{
	public class PopupExtension
	{
		public enum ResultCode
		{
			Unknown,
			OK,
			Cancelled,
			Yes,
			No,
			Cancel = Cancelled
		}
	}
}
