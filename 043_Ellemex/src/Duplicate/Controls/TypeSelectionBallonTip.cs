/*
 * Shows this balloon tip only while the IsShowTypeSelectionBallonTip user setting is true. Closing
 * the tip sets that setting to false.
 */
using Ellemex.Duplicate.Properties;

namespace Ellemex.Duplicate.Controls
{
    public class TypeSelectionBallonTip : BalloonTip
    {
        protected override bool IsShowBalloonTip()
        {
            return Settings.Default.IsShowTypeSelectionBallonTip;
        }

        public override void CloseBalloonTip()
        {
            Settings.Default.IsShowTypeSelectionBallonTip = false;
        }
    }
}
