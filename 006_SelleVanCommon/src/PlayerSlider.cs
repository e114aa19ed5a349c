using System;
using System.Windows.Controls;

namespace SelleVan.Common
{
    /// <summary>
    /// The preview's position slider (040's EditPreview). A small step (arrow key or the slider's
    /// IncreaseSmall/DecreaseSmall command) is handed to the listeners, which step one frame; with no
    /// listener the slider steps by its SmallChange.
    /// </summary>
    public class PlayerSlider : Slider
    {
        public new event EventHandler IncreaseSmall;
        public new event EventHandler DecreaseSmall;

        protected override void OnIncreaseSmall()
        {
            EventHandler handler = IncreaseSmall;
            if (handler != null)
                handler(this, EventArgs.Empty);
            else
                base.OnIncreaseSmall();
        }

        protected override void OnDecreaseSmall()
        {
            EventHandler handler = DecreaseSmall;
            if (handler != null)
                handler(this, EventArgs.Empty);
            else
                base.OnDecreaseSmall();
        }
    }
}
