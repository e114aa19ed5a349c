/*
 * Names the three view states of BackItUp, with Account as the zero default.
 */
namespace Elnolin.ViewModels
{
	public enum BackItUpViewMode
	{
		Account,
		Empty,
		Media,
	}
}
