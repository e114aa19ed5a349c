using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace SelleVan.Common
{
    /// <summary>
    /// A number editor that changes its value by dragging across it and by its commands; the text
    /// editor in its template (<see cref="StringEditor"/>) sends typed values through
    /// <see cref="ChangeValue"/>. Every new value goes through <see cref="AdjustValue"/>.
    /// </summary>
    public class ValueEditor : RangeBase
    {
        public static readonly RoutedCommand ChangeValue = new RoutedCommand("ChangeValue", typeof(ValueEditor));
        public static readonly RoutedCommand IncreaseLarge = new RoutedCommand("IncreaseLarge", typeof(ValueEditor));
        public static readonly RoutedCommand IncreaseSmall = new RoutedCommand("IncreaseSmall", typeof(ValueEditor));
        public static readonly RoutedCommand DecreaseLarge = new RoutedCommand("DecreaseLarge", typeof(ValueEditor));
        public static readonly RoutedCommand DecreaseSmall = new RoutedCommand("DecreaseSmall", typeof(ValueEditor));

        public static readonly RoutedEvent ValueTextInputEvent = EventManager.RegisterRoutedEvent(
            "ValueTextInput", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ValueEditor));

        // 040: an edit of the value begins; a drag of the value begins and ends.
        public static readonly RoutedEvent ValueEditStartEvent = EventManager.RegisterRoutedEvent(
            "ValueEditStart", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ValueEditor));
        public static readonly RoutedEvent ValueDragStartedEvent = EventManager.RegisterRoutedEvent(
            "ValueDragStarted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ValueEditor));
        public static readonly RoutedEvent ValueDragCompletedEvent = EventManager.RegisterRoutedEvent(
            "ValueDragCompleted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ValueEditor));
        private Point _dragStart;
        private double _dragStartValue;

        static ValueEditor()
        {
            CommandManager.RegisterClassCommandBinding(typeof(ValueEditor), new CommandBinding(ChangeValue,
                (s, e) => { var editor = (ValueEditor)s; editor.Value = editor.AdjustValue(Convert.ToDouble(e.Parameter)); }));
            CommandManager.RegisterClassCommandBinding(typeof(ValueEditor), new CommandBinding(IncreaseLarge,
                (s, e) => ((ValueEditor)s).ChangeBy(((ValueEditor)s).LargeChange)));
            CommandManager.RegisterClassCommandBinding(typeof(ValueEditor), new CommandBinding(IncreaseSmall,
                (s, e) => ((ValueEditor)s).ChangeBy(((ValueEditor)s).SmallChange)));
            CommandManager.RegisterClassCommandBinding(typeof(ValueEditor), new CommandBinding(DecreaseLarge,
                (s, e) => ((ValueEditor)s).ChangeBy(-((ValueEditor)s).LargeChange)));
            CommandManager.RegisterClassCommandBinding(typeof(ValueEditor), new CommandBinding(DecreaseSmall,
                (s, e) => ((ValueEditor)s).ChangeBy(-((ValueEditor)s).SmallChange)));
        }

        public event RoutedEventHandler ValueTextInput
        {
            add { AddHandler(ValueTextInputEvent, value); }
            remove { RemoveHandler(ValueTextInputEvent, value); }
        }

        public event RoutedEventHandler ValueEditStart
        {
            add { AddHandler(ValueEditStartEvent, value); }
            remove { RemoveHandler(ValueEditStartEvent, value); }
        }

        public event RoutedEventHandler ValueDragStarted
        {
            add { AddHandler(ValueDragStartedEvent, value); }
            remove { RemoveHandler(ValueDragStartedEvent, value); }
        }

        public event RoutedEventHandler ValueDragCompleted
        {
            add { AddHandler(ValueDragCompletedEvent, value); }
            remove { RemoveHandler(ValueDragCompletedEvent, value); }
        }

        /// <summary>
        /// Keeps a value inside Minimum..Maximum.
        /// </summary>
        public virtual double AdjustValue(double value)
        {
            return Math.Max(Minimum, Math.Min(Maximum, value));
        }

        /// <summary>
        /// The value after dragging <paramref name="distance"/> pixels from where the drag began.
        /// </summary>
        protected virtual double GetChangedValue(double distance, double startValue)
        {
            return AdjustValue(startValue + distance * GetDragSensitivity());
        }

        /// <summary>
        /// Change per dragged pixel: the whole range across the control's width.
        /// </summary>
        protected virtual double GetDragSensitivity()
        {
            return ActualWidth > 0 ? (Maximum - Minimum) / ActualWidth : SmallChange;
        }

        private void ChangeBy(double delta)
        {
            Value = AdjustValue(Value + delta);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _dragStart = e.GetPosition(this);
            _dragStartValue = Value;
            RaiseEvent(new RoutedEventArgs(ValueEditStartEvent, this));
            if (CaptureMouse())
                RaiseEvent(new RoutedEventArgs(ValueDragStartedEvent, this));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsMouseCaptured)
                Value = GetChangedValue(e.GetPosition(this).X - _dragStart.X, _dragStartValue);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
                RaiseEvent(new RoutedEventArgs(ValueDragCompletedEvent, this));
            }
        }
    }
}
