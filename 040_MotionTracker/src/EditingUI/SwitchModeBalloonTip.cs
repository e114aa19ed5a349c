/*
 * A balloon tip that appears at most once per instance, and never after the saved setting records
 * it as shown. Closing it with the Close command sets that setting and saves the configuration.
 */
using System.Windows.Markup;
using SelleVan.Common;

namespace MotionTracker.EditingUI
{
    [ContentProperty("Content")]
    public class SwitchModeBalloonTip : BalloonTip
    {
        private bool _showed = false;

        protected override void AfterBalloonVisibleChange()
        {
            _showed = true;
        }

        public override void AfterCloseBalloon()
        {
            AppSolution.Configuration.Editing.IsSwitchModeTipShowed = true;

            AppSolution.Configuration.Save();
        }

        protected override bool CanShowTip()
        {
            return !AppSolution.Configuration.Editing.IsSwitchModeTipShowed && !_showed;
        }
    }
}
