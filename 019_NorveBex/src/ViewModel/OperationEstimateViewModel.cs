/*
 * Pairs a copy estimate and a verify estimate fed from the same collection, and forwards each
 * cycle call and count update to both, verify first and then copy.
 */
using GalaSoft.MvvmLight;

namespace NorveBex.ViewModel
{
	public class OperationEstimateViewModel : ViewModelBase
	{
		private TimeEstimateViewModel _copyEstimate;
		public TimeEstimateViewModel CopyEstimate
		{
			get => _copyEstimate;
			 set => this.Set(ref _copyEstimate, value);
		}

		private TimeEstimateViewModel _verifyEstimate;
		public TimeEstimateViewModel VerifyEstimate
		{
			get { return _verifyEstimate; }
			set { _verifyEstimate = value; }
		}

		/// <summary>
		/// Both estimates subscribe to the same collection, so any change to it updates the drive
		/// count in each.
		/// </summary>
		public OperationEstimateViewModel(System.Collections.Specialized.INotifyCollectionChanged collection)
		{
			this.CopyEstimate = new TimeEstimateViewModel(collection);
			this.VerifyEstimate = new TimeEstimateViewModel(collection);
		}

		public void CompleteCycle(int count)
		{
			this.VerifyEstimate.CompleteCycle(count);
			this.CopyEstimate.CompleteCycle(count);
		}

		public void StartCycle()
		{
			this.VerifyEstimate.StartCycle();
			this.CopyEstimate.StartCycle();
		}

		public void UpdateCount(int? usbCount, long? individualTotal)
		{
			this.VerifyEstimate.UpdateCount(usbCount, individualTotal);
			this.CopyEstimate.UpdateCount(usbCount, individualTotal);
		}
	}
}
