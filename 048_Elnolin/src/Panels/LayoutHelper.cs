using System;
using System.Linq;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Panels
{
    /// <summary>
    /// Helper class for layouting item in the sine panel
    /// 
    /// This class supports a static and an animated layout.
    /// 
    /// In in the static case Offset is always 0 (default). GetRectangle returns the rectangle for a specific element in the layout.
    /// 
    /// When aninmating Offset ranges from 0 to 1. GetRectangle returns the rectangle for a specific element in the center layout.
    /// In oder to obtain correct rectangles when Offset < 1 the parameter AnimatingDirection has to be set. Otherwise "holes" can
    /// occur when gravities are positive.
    /// </summary>
    internal class LayoutHelper
    {
        /// <summary>
        /// Fits as many elements as the sine profile allows. Items shrink toward the edges, so more
        /// than availableSize / elementSize can fit. The count is raised by two per pass until the
        /// space runs out, and the last layout that still fitted is returned.
        /// </summary>
        public static LayoutHelper ComputeLayout(double availableSize, double elementSize, double spacing, int index, int nElements)
        {
            // number of elements that can be drawn at most
            int maxElements    = (int)(availableSize / elementSize);

            // number of elements to display: center element + I drawn elements left and right , i.e. elements to display at most: 2*nElements - 1
            // max number of element to draw is: 2*nElements -1 
            int nElementsDraw = Math.Min(maxElements, 2 * nElements - 1); 

            // adjust number of elements to be odd
            if (nElementsDraw % 2 == 0)
                nElementsDraw--;

            // hAdj keeps the layout from the pass before. When a pass overflows (space <= 0), the
            // loop ends and that earlier layout is used.
            LayoutHelper h    = new LayoutHelper(elementSize); 
            LayoutHelper hAdj = h;
            double space = 1.0;

            // If maxElements is 0, the start count is -1 (or 2 * nElements - 1 when that is
            // smaller), and the branch below treats that like a single element.
            while (space > 0)
            {
                // store previous layout helper as default value
                hAdj = h;

                h = new LayoutHelper(elementSize);
                h.nLayouted = nElementsDraw;                

                // With five or more elements, the angles run from pi/6 to 5pi/6, which spreads the
                // 2pi/3 range evenly. For example, 5 elements give dphi = pi/6, so the factors are
                // sin(30°), sin(60°), sin(90°), sin(120°) and sin(150°), that is 0.5, 0.87, 1,
                // 0.87 and 0.5.
                if (nElementsDraw > 3)
                {
                    h.phi0 = Math.PI / 6;
                    h.dphi = (2 * Math.PI / 3) / (nElementsDraw-1);
                }
                else if (nElementsDraw > 1)
                {
                    // Three elements use 45°, 90° and 135°, giving factors 0.71, 1 and 0.71.
                    h.phi0 = Math.PI / 4;
                    h.dphi = Math.PI / 4;
                }
                else
                {
                    // A single element sits at the peak of the sine, so its factor is 1.
                    h.phi0 = (Math.PI / 2);
                    h.dphi = 0;
                }

                System.Diagnostics.Trace.Assert(h.dphi <= h.phi0, "Layout alogorithm expects dphi <= phi0");

                // Between element k and element k+1, the spacing is scaled by the factor at k +
                // 0.5. GetRectangle uses the same rule, so the measured width matches the drawn
                // width.
                double usedSpace = 0;
                for (int scale = 0; scale < nElementsDraw; scale++)
                {
                    usedSpace += elementSize * h.GetFactor(scale);
                    if (scale < nElementsDraw - 1)
                        usedSpace += spacing * h.GetFactor(scale + 0.5);
                }

                h.unusedSpace = space = availableSize - usedSpace;

                // do not exceed maximum number of elements (always display also partially elements)
                if (nElementsDraw == 2 * nElements - 1 && nElementsDraw < maxElements)
                {
                    hAdj = h;             
                    break;
                }

                // maintain odd-ness => increase by two
                nElementsDraw += 2;
            }

            // TotalWidth is the width the chosen layout really uses, not the width that was
            // available.
            hAdj.Initialize(spacing, index, availableSize - hAdj.unusedSpace, nElements);

            return hAdj;
        }

        public void Initialize(double itemSpacing, int currentIndex, double totalWidth, int nElements)
        {
            spacing    = itemSpacing;
            index      = currentIndex;
            TotalWidth = totalWidth;

            // get number of elements to skip left/right of center element
            // bounded buffer of size 'nLayouted' containing the elements to show
            // the last modified index has to be in the center of the bounded buffer, thus the (wrapping) index is: (index mod nLayouted)/2
            // left buffer part: (nLayouted-1)/2 - (index mod nLayouted)
            // also check out how this calculates the right buffer part [(n-1)/2 - ((index mod n)/2)] mod count ...
            nSkipLeft   = Math.Max(nLayouted / 2 - currentIndex, 0);
            // Near either end of the list, the slots with no element are skipped. For example,
            // nLayouted 5 and currentIndex 0 give nSkipLeft 2, so the displayed items start at
            // factor index 2, the peak.
            nSkipRight  = Math.Max(nLayouted / 2 - (nElements - currentIndex - 1), 0);
            displayCount = nLayouted - nSkipLeft - nSkipRight;           

            // Look-ahead starts at zero and is set only through AnimatingDirection, once an
            // animation starts.
            lookAheadLeft  = 0;
            lookAheadRight = 0;

            startIndex  = Math.Max(currentIndex - nLayouted / 2 - lookAheadLeft, 0);

            // One slot more than nLayouted, so that a right look-ahead element still has a cell
            // for its x position.
            xPositions = new double[nLayouted + 1];  
        }

        /// <summary>
        /// Setting the direction changes the look-ahead and moves startIndex. Initialize must run
        /// first, because the values depend on index and nLayouted.
        /// </summary>
        public Direction AnimatingDirection
        {
            get
            {
                return animatingDirection;
            }
            set
            {
                animatingDirection = value;               
                // A left look-ahead element is added only when an element exists past the left
                // edge, that is, when index > nLayouted / 2.
                lookAheadLeft      = (animatingDirection == Direction.Left  && index > (nLayouted / 2)) ? 1 : 0;
                lookAheadRight     = (AnimatingDirection == Direction.Right) ? 1 : 0;
                startIndex         = Math.Max(index - nLayouted / 2 - lookAheadLeft, 0);         
            }
        }

        public double Offset { get; set; }
        public double TotalWidth { get; set; }

        public LayoutHelper(double width)
        {
            phi0      = (Math.PI / 2);
            nLayouted = 1;
            nSkipLeft = nSkipRight = 0;
            AnimatingDirection = Direction.None;

            this.width = width;
        }

        public int StartIndex
        {
            get { return startIndex; }
        }

        public int EndIndex
        {
            get { return startIndex + nLayouted - 1; }
        }

        public int NumberLayouted
        {
            get { return nLayouted; }
        }

        /// <summary>
        /// The visible range includes the extra element entered by the animation on either side.
        /// </summary>
        public bool IsVisible(int i)
        {
            return i >= startIndex && i < (startIndex + displayCount + lookAheadRight + lookAheadLeft);
        }
       
        /// <summary>
        /// Calls must be made in increasing order of i, starting at startIndex. Each rectangle
        /// after the first starts at the x position stored by the call before it.
        /// </summary>
        public Rect GetRectangle(int i, double height)
        {           
            int k = i - startIndex;

            double scale = GetFactor(k + nSkipLeft);

            Point p;
           
            // compute x position
            if (k == 0)
            {
                p = new Point(this.X0, 0);

                // Skipped slots on the left still take up their scaled width, so the first shown
                // element moves right by that width.
                for (int n = 0; n < nSkipLeft; n++)
                {
                    p.X += width * GetFactor(n); 
                    p.X += spacing * GetFactor(n + 0.5);
                }
            }
            else
            {
                p = new Point(xPositions[k - 1], 0);             
            }      

            double gap = GetFactor(k + nSkipLeft + 0.5);
            xPositions[k] = p.X + width * scale + spacing * gap;
  
            // Smaller items are centred vertically within the row height.
            p.Y = height * (1 - scale) / 2;

            return new Rect(p, new Size(width*scale, height*scale));
        }

        public Size GetSize(int i, double height)
        {
            double scale = GetScalingFactor(i);
            return new Size(this.width * scale, height * scale);
        }

        /// <summary>
        /// Gets the factof by which item i is scaled
        /// </summary>
        /// <param name="i"></param>
        private double GetScalingFactor(int i)
        {
            int k = i - startIndex;
            return GetFactor(k + nSkipLeft);
        }

        /// <summary>
        /// Get scale factor for k-th element
        ///
        /// Value of k is -1: left element hidden
        ///             k=0 : left element visible
        ///             
        /// The scale factor lies in the range [0,1]. It uses a shifted and weighted sin function:
        /// - phi0 and dphi defined the maximum value interval of the sin function
        /// </summary>       
        private double GetFactor(double k)
        {
            // The Offset term shifts all phases by up to one dphi while animating. Negative sine
            // values are clamped to 0, so elements past the curve's range collapse to zero size.
            return Math.Max(Math.Sin(phi0 - Offset * dphi + (k-lookAheadLeft) * dphi), 0); // consider of the shift of kmod by the lookahead           
        }

        /// <summary>
        /// Get ZIndex
        /// </summary>
        /// <param name="i">Index of the element</param>
        /// <returns>Computed zindex</returns>
        public int GetZIndex(int i)
        {         
            // Items overlap only when the spacing is negative. Items nearer the centre then get a
            // higher z-index, so they are drawn on top.
            if (spacing < 0)
            {                
                int k = i - startIndex - lookAheadLeft;
                int n = nLayouted - Math.Abs(nLayouted/2 - (k + nSkipLeft));              
                return n;
            }

            return 1;         
        }

        private double X0
        {
            get
            {
                // As Offset goes from 0 to 1, the row slides by the width of one outer element
                // plus its gap, in the animation's direction.
                if (AnimatingDirection == Direction.Right)
                {
                    return (width * Math.Sin(phi0 - dphi) + spacing * Math.Sin(phi0 - dphi / 2)) * (-Offset);
                }
                else if (AnimatingDirection == Direction.Left)
                {
                    // With a left look-ahead element, the row begins one extra element further
                    // left, hence the factor (1 + Offset).
                    if (lookAheadLeft == 0)
                    {
                        return -(width * Math.Sin(phi0) + spacing * Math.Sin(phi0 + dphi / 2)) * Offset;
                    }
                    else
                        return -(width * Math.Sin(phi0 - dphi) + spacing * Math.Sin(phi0 - dphi / 2)) * (1 + Offset);                   
                }
                else
                {
                    return 0;
                }
            }
        }    

        int index;
        double width;
        double spacing;

        // number of elements which are layouted
        // the value must be an odd number
        int nLayouted;

        double phi0;
        double dphi;

        double unusedSpace;

        int nSkipLeft;
        int nSkipRight;

        // index of the first element which is rendered       
        int startIndex;

        // number of elements which are displayed
        int displayCount;

        int lookAheadLeft;
        int lookAheadRight;     
    
        double[] xPositions;

        private Direction animatingDirection;  

    }
}
