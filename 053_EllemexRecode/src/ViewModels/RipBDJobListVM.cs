using Ellemex.License;
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.ViewModels
{
	/// <summary>
	/// The job list that rips a Blu-ray disc.
	/// </summary>
	public sealed class RipBDJobListVM : RipDiscJobListVM
	{
		public RipBDJobListVM()
			: base(MediaSourceType.BDDisc, RecodeJobType.BDDiscRippingJob, MainViewMode.BDDiscRippingJobs)
		{
		}

		public override void StartImport(string[] paths, int insertIndex)
		{
			ImportMedia(paths, LicenseLimitationId.BDVideoRipping, MediaSourceType.BDDisc, insertIndex);
		}
	}
}
