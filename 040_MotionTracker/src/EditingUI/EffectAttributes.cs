/*
 * Holds a snapshot of one preview item's layout and text settings so that they can be applied to
 * another item. copyAttributes reads the values from a source ItemPreviewViewModel, and
 * pasteAttributes writes them onto a target, optionally shifted by an offset. The getters give
 * callers the stored size and position so they can place the pasted item.
 */
using System;
using System.Windows.Media;
using SelleVan.Common;
using MotionTracker.EditingView;
using SelleVan.Editing;
using SelleVan.Movie.Interface;
using System.Windows;

namespace MotionTracker.EditingUI
{
    public class EffectAttributes
    {
        public Guid EffectGuid;
        public string ClipartUrl = "";
        private string _text = "";
        private double _itemWidth;
        private double _itemHeight;
        private double _rotationValue;
        private double _scaleX = 1.0;
        private double _scaleY = 1.0;
        private bool _cropOverscan;
        private double _positionX;
        private double _positionY;
        private int _flipX;
        private int _flipY;
        private string _fontFamily = "";
        private NEEPro.TLTextEngineParams _neTextEffectParams;

        public void copyAttributes(ItemPreviewViewModel copyItem)
        {
            EffectGuid = copyItem.Model.NeeGuid;
            ClipartUrl = copyItem.ClipArtUrl;
            _cropOverscan = copyItem.CropOverscan;
            _positionX = copyItem.PositionValueX;
            _positionY = copyItem.PositionValueY;
            _itemWidth = copyItem.EffectWidth;
            _itemHeight = copyItem.EffectHeight;
            _rotationValue = copyItem.RotationValue;
            _scaleX = copyItem.ScaleHorizontal;
            _scaleY = copyItem.ScaleVertical;
            _flipX = copyItem.FlipHorizontal;
            _flipY = copyItem.FlipVertical;
            // Text settings are read only from an item in text edit mode whose effect converts to
            // a text effect; otherwise the text fields keep their previous values.
            if (copyItem.IsTextEdit)
            {
                NEEPro.ITextEffect itext = copyItem.Model.NeEffectCom.AsTextEffect();
                if (itext != null)
                {
                    _neTextEffectParams = itext.Params;
                    _fontFamily = itext.GetFont();
                    _text = itext.GetText();
                }
            }
        }

        /// <summary>
        /// Makes the next paste use an unscaled size while keeping position, rotation and the other
        /// stored values.
        /// </summary>
        public void ResetScale()
        {
            _scaleX = 1.0;
            _scaleY = 1.0;
        }

        public void pasteAttributes(ItemPreviewViewModel pasteItem, double moveX = 0, double moveY = 0, bool isShortcutPaste = false)
        {
            pasteItem.RotationValue = _rotationValue;
            pasteItem.CropOverscan = _cropOverscan;
            pasteItem.SetPositionX(_positionX + moveX);
            pasteItem.SetPositionY(_positionY + moveY);
            // A shortcut paste advances the stored position by the offset, so repeated pastes
            // cascade: copied at (100, 50) and pasted twice with offset (10, 10), the items land
            // at (110, 60) and then (120, 70).
            if (isShortcutPaste)
            {
                _positionX = _positionX + moveX;
                _positionY = _positionY + moveY;
            }
            pasteItem.SetRoation(_rotationValue);

            pasteItem.SetScaleX(_scaleX);
            pasteItem.SetScaleY(_scaleY);

            // Flip is applied to every effect except the text effect; the text effect instead
            // receives the stored parameters, font and text, and its PropertyText is refreshed
            // from the effect.
            if (EffectGuid != SelleVan.AssetsManager.EffectGuids.TextEffect)
            {
                pasteItem.SetFlipX(_flipX);
                pasteItem.SetFlipY(_flipY);
            }
            else
            {
                NEEPro.ITextEffect itext = pasteItem.Model.NeEffectCom.AsTextEffect();
                if (itext != null)
                {
                    itext.Params = _neTextEffectParams;
                    itext.SetFont(_fontFamily);
                    itext.SetText(_text);
                    pasteItem.Model.PropertyText.FromTextEffect(itext);
                }
            }
        }

        public double GetItemWidth()
        {
            return _itemWidth;
        }

        public double GetItemHeight()
        {
            return _itemHeight;
        }

        public double GetPositionX()
        {
            return _positionX;
        }

        public double GetPositionY()
        {
            return _positionY;
        }
    }
}
