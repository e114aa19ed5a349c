using System.Windows;
using System.Windows.Controls;

namespace MotionTracker
{
	/// <summary>
	/// The main window's page of this tracking mode: its editing view.
	/// </summary>
	public partial class PageFace : UserControl
	{
		public PageFace()
		{
			InitializeComponent();
		}
	}
}
