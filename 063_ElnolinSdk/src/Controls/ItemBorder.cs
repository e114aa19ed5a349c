/*
 * Restyles a Border in three steps as the shared main view model's ThumbnailSize grows, rechecking
 * each time the border's own size changes. On every SizeChanged it reads ThumbnailSize from a
 * static view model that is resolved once from the composition container, and picks a band from
 * it. It then sets thickness, corner radius and margin only when that band differs from the last
 * one applied.
 */
using Ellemex.Library.Extensions;
using System.Windows;
using System.Windows.Controls;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Controls
{
    public class ItemBorder : Border
    {
        /// <summary>
        /// Last band applied: 0 before any, then 1, 2 or 3. SetProperties uses it to skip
        /// reassigning values that are already set.
        /// </summary>
        private int changedFlag;
        /// <summary>
        /// Width of each size band. With 79 the cut points are 179 and 258, so a ThumbnailSize of
        /// 200 falls in band 2.
        /// </summary>
        private int changeStep;

        public ItemBorder()
        {
            changedFlag = 0; //default
            changeStep = 79; //will be affect to spacing between resizing points
            SizeChanged += ItemBorder_SizeChanged;
        }

        private void ItemBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetProperties();
        }

        private void SetProperties()
        {
            //adjust properties below 179 thumbnail size
            if (mainViewModel.ThumbnailSize < 100 + changeStep)
            {
                if (changedFlag == 1)
                {
                    return;
                }

                changedFlag = 1;

                BorderThickness = new System.Windows.Thickness(2);
                CornerRadius = new CornerRadius(1);
                Margin = new System.Windows.Thickness(1, 3, 1, 1);
            }
            //adjust properties between 179-257 thumbnail size
            else if (mainViewModel.ThumbnailSize < 100 + (2 * changeStep))
            {
                if (changedFlag == 2)
                {
                    return;
                }

                changedFlag = 2;
                BorderThickness = new System.Windows.Thickness(3);
                CornerRadius = new CornerRadius(2);
                Margin = new System.Windows.Thickness(1, 3, 2, 2);
            }
            //adjust properties for 258+ thumbnail size
            else
            {
                if (changedFlag == 3)
                {
                    return;
                }

                changedFlag = 3;
                BorderThickness = new System.Windows.Thickness(4);
                CornerRadius = new CornerRadius(3);
                Margin = new System.Windows.Thickness(2, 3, 3, 3);
            }
        }

        /// <summary>
        /// Resolved once when the class is first used and shared by every instance. Within this
        /// class a change to ThumbnailSize alone restyles nothing; only a later SizeChanged rereads
        /// it.
        /// </summary>
        private static readonly IMainViewModel mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
    }
}
