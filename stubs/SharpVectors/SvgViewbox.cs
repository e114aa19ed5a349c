// Stand-in for SharpVectors.Converters.SvgViewbox (SharpVectors SVG library, not served by any
// registry). It holds the SVG Source its callers set and draws nothing: this stand-in has no SVG
// renderer, so the box stays blank at the size its layout gives it.
using System;
using System.Windows;
using System.Windows.Controls;

namespace SharpVectors.Converters
{
    public class SvgViewbox : Viewbox
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(Uri), typeof(SvgViewbox),
                new FrameworkPropertyMetadata(null, OnSourceChanged));

        public Uri Source
        {
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Nothing can be rendered from the SVG, so any drawing of an earlier source is dropped.
            ((SvgViewbox)d).Child = null;
        }
    }
}
