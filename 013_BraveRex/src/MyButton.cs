/*
 * Button subclass adding two double dependency properties, Scale and Transform, so styles,
 * bindings and animations can target them; both default to 0.0 because no metadata is given.
 */
using System.Windows;
using System.Windows.Controls;

namespace BraveRex
{
    class MyButton : Button
    {
        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register("Scale", typeof(double), typeof(MyButton));

        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public static readonly DependencyProperty TransformProperty =
            DependencyProperty.Register("Transform", typeof(double), typeof(MyButton));

        public double Transform
        {
            get { return (double)GetValue(TransformProperty); }
            set { SetValue(TransformProperty, value); }
        }
    }
}
