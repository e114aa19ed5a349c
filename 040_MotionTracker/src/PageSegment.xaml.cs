using System.Windows;
using System.Windows.Controls;

namespace MotionTracker
{
	/// <summary>
	/// The main window's page of this tracking mode: its editing view.
	/// </summary>
	public partial class PageSegment : UserControl
	{
		public PageSegment()
		{
			InitializeComponent();
		}
	}
}
