/*
 * Code-behind that only builds the page's content defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace MotionTracker
{
	/// <summary>
	/// PageZone.xaml 的代码隐藏类
	/// </summary>
	public partial class PageZone : UserControl
	{
		public PageZone()
		{
			InitializeComponent();
		}
	}
}
