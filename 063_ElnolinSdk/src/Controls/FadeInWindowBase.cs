/*
 * Base window that builds two 500 ms storyboards animating Opacity, fading in to 1 and out to 0,
 * aimed at an element named fadeInRoot. It also lets the user drag the window with the left mouse
 * button.
 */
namespace Elnolin.Sdk.Controls
{
	using System;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Media.Animation;

	public class FadeInWindowBase : Window
	{
		public Storyboard FadeInStoryboard { get; set; }

		public Storyboard FadeoutStoryboard { get; set; }

		public FadeInWindowBase()
		{
			this.SetFadeInStoryboard();
		}

		private void SetFadeInStoryboard()
		{
			//fadein
			var daFadeIn = new DoubleAnimation { By = 1, To = 1, Duration = new Duration(TimeSpan.FromMilliseconds(500)) };

			this.FadeInStoryboard = new Storyboard();
			this.FadeInStoryboard.Children.Add(daFadeIn);
			Storyboard.SetTargetName(daFadeIn, "fadeInRoot");
			// The target name is resolved in the name scope of the object passed to Begin, so the
			// window's content must contain an element named fadeInRoot.
			Storyboard.SetTargetProperty(daFadeIn, new PropertyPath(OpacityProperty));

			//fadeout
			var daFadeOut = new DoubleAnimation
			{
				By = -1,
				To = 0,
				Duration = new Duration(TimeSpan.FromMilliseconds(500))
			};

			this.FadeoutStoryboard = new Storyboard();
			this.FadeoutStoryboard.Children.Add(daFadeOut);
			Storyboard.SetTargetName(daFadeOut, "fadeInRoot");
			Storyboard.SetTargetProperty(daFadeOut, new PropertyPath(OpacityProperty));
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			// Any left-button press that reaches this handler starts dragging the window.
			this.DragMove();
		}
	}
}
