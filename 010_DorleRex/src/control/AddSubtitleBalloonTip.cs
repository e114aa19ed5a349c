/*
 * A balloon tip shown while the add-subtitle flag in the shared settings is on; closing it turns
 * the flag off and saves the settings.
 */
using System.Windows.Controls.Primitives;

namespace DorleRex.control
{
    public class AddSubtitleBalloonTip: BalloonTip
    {
        protected override bool IsShowBalloonTip()
        {
            return CommonSettings.Instance.IsShowAddSubtitleToolTip;
        }

        public override void CloseBalloonTip()
        {
            // Set before Save, so the saved settings hold the cleared flag.
            CommonSettings.Instance.IsShowAddSubtitleToolTip = false;
            CommonSettings.Instance.Save();
        }
    }
}
