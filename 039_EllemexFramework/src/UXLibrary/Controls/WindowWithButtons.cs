/*
 * Window that shows a row of buttons built from two sources: the caller's Buttons and buttons
 * generated from PredefinedButtons ids. UpdateInternalButtons rebuilds the combined
 * InternalButtons list whenever Buttons is replaced or edited, or when PredefinedButtons or
 * DefaultPredefinedButton changes. InternalHasButtons says whether the list has any buttons. A
 * click on any button tagged with a PredefinedButtonId raises PredefinedButtonClick, records the
 * id in DialogResultPredefined, and closes the window.
 */
using Ellemex.Framework.UXLibrary.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ellemex.Framework.UXLibrary.Controls
{
    [TemplatePart(Name = "PART_ButtonBar", Type = typeof(Panel))]
    public class WindowWithButtons : Window
    {
        public static readonly DependencyProperty HintTextProperty =
            DependencyProperty.Register("HintText", typeof(object), typeof(WindowWithButtons), new UIPropertyMetadata());

        /// <summary>
        /// Set once in the constructor, since the setter is private. The property callback rebuilds
        /// the list when it is assigned.
        /// </summary>
        public static readonly DependencyProperty ButtonsProperty =
            DependencyProperty.Register("Buttons", typeof(ObservableCollection<ButtonBase>), typeof(WindowWithButtons), new UIPropertyMetadata(OnButtonsChanged));

        public static readonly DependencyProperty PredefinedButtonsProperty =
            DependencyProperty.Register("PredefinedButtons", typeof(PredefinedButtonId[]), typeof(WindowWithButtons), new UIPropertyMetadata(OnButtonsChanged));

        /// <summary>
        /// Combined list. UpdateInternalButtons clears and refills it on every change.
        /// </summary>
        internal static readonly DependencyProperty InternalButtonsProperty =
            DependencyProperty.Register("InternalButtons", typeof(ObservableCollection<ButtonBase>), typeof(WindowWithButtons));

        /// <summary>
        /// The setter is public, but every rebuild overwrites the value with whether
        /// InternalButtons has any buttons.
        /// </summary>
        public static readonly DependencyProperty InternalHasButtonsProperty =
            DependencyProperty.Register("InternalHasButtons", typeof(bool), typeof(WindowWithButtons));

        /// <summary>
        /// The values are resource keys, not display text. An id missing from this table makes
        /// CreateDefaultButtons throw KeyNotFoundException when it builds that button.
        /// </summary>
        private static readonly Dictionary<PredefinedButtonId, string> defaultButtonTexts = new Dictionary<PredefinedButtonId, string>()
        {
            {PredefinedButtonId.Ok, "Ellemex.Framework.UXLibrary.OK"},
            {PredefinedButtonId.Cancel, "Ellemex.Framework.UXLibrary.Cancel"},
            {PredefinedButtonId.Retry, "Ellemex.Framework.UXLibrary.Retry"},
            {PredefinedButtonId.Yes, "Ellemex.Framework.UXLibrary.Yes"},
            {PredefinedButtonId.No, "Ellemex.Framework.UXLibrary.No"},
            {PredefinedButtonId.Abort, "Ellemex.Framework.UXLibrary.Abort"},
            {PredefinedButtonId.TryAgain, "Ellemex.Framework.UXLibrary.TryAgain"},
            {PredefinedButtonId.Continue, "Ellemex.Framework.UXLibrary.Continue"}
        };

        /// <summary>
        /// Raised with the window as source, and carries the clicked id.
        /// </summary>
        public static readonly RoutedEvent PredefinedButtonClickEvent =
        EventManager.RegisterRoutedEvent("PredefinedButtonClick", RoutingStrategy.Bubble, typeof(PredefinedButtonClickEventHandler), typeof(WindowWithButtons));

        public WindowWithButtons()
        {
            // InternalButtons must exist before Buttons is set, because assigning Buttons fires
            // OnButtonsChanged, and UpdateInternalButtons then clears InternalButtons.
            InternalButtons = new ObservableCollection<ButtonBase>();
            Buttons = new ObservableCollection<ButtonBase>();

            Buttons.CollectionChanged += ButtonCollectionChanged;
        }

        public object HintText
        {
            get { return (object)GetValue(HintTextProperty); }
            set { SetValue(HintTextProperty, value); }
        }

        public ObservableCollection<ButtonBase> Buttons
        {
            get { return (ObservableCollection<ButtonBase>)GetValue(ButtonsProperty); }
            private set { SetValue(ButtonsProperty, value); }
        }

        [TypeConverter(typeof(Converters.PredefinedButtonsConverter))]
        public PredefinedButtonId[] PredefinedButtons
        {
            get { return (PredefinedButtonId[])GetValue(PredefinedButtonsProperty); }
            set { SetValue(PredefinedButtonsProperty, value); }
        }

        private PredefinedButtonId? defaultPredefinedButton;

        public PredefinedButtonId? DefaultPredefinedButton
        {
            get { return defaultPredefinedButton; }
            set
            {
                // Every set rebuilds the list, even if the value is unchanged, so that IsDefault
                // moves to the matching generated button.
                defaultPredefinedButton = value;
                UpdateInternalButtons();
            }
        }

        private static void OnButtonsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WindowWithButtons obj = (WindowWithButtons)d;
            obj.UpdateInternalButtons();
        }

        private void ButtonCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateInternalButtons();
        }

        /// <summary>
        /// Example: one custom button with PredefinedButtons {Ok, Cancel} yields three entries,
        /// custom first, and InternalHasButtons true. Generated buttons are new objects on each
        /// rebuild.
        /// </summary>
        private void UpdateInternalButtons()
        {
            InternalButtons.Clear();
            if (Buttons != null)
            {
                foreach (var item in Buttons)
                {
                    if (item.Tag is PredefinedButtonId)
                    {
                        // Removing the handler before adding it keeps exactly one subscription on
                        // a custom button across repeated rebuilds.
                        item.Click -= OnPredefinedButtonClick;
                        item.Click += OnPredefinedButtonClick;
                    }
                    InternalButtons.Add(item);
                }
            }

            // CreateDefaultButtons is lazy, so its body runs during this loop with the current
            // PredefinedButtons and DefaultPredefinedButton.
            foreach (var item in CreateDefaultButtons())
            {
                InternalButtons.Add(item);
            }

            InternalHasButtons = InternalButtons.Count > 0;
        }

        internal ObservableCollection<ButtonBase> InternalButtons
        {
            get { return (ObservableCollection<ButtonBase>)GetValue(InternalButtonsProperty); }
            private set { SetValue(InternalButtonsProperty, value); }
        }

        public bool InternalHasButtons
        {
            get { return (bool)GetValue(InternalHasButtonsProperty); }
            set { SetValue(InternalHasButtonsProperty, value); }
        }

        private IEnumerable<ButtonBase> CreateDefaultButtons()
        {
            if (PredefinedButtons == null)
                yield break;

            foreach (var buttonid in PredefinedButtons)
            {
                // DefaultPredefinedButton is read at creation; setting it rebuilds the buttons.
                var button = new Button { Tag = buttonid, IsDefault = (buttonid == DefaultPredefinedButton), IsCancel = (buttonid == PredefinedButtonId.Cancel) };
                button.Click += OnPredefinedButtonClick;
                // A resource reference makes the button's content follow whatever the window's
                // resources hold for that key.
                button.SetResourceReference(ContentProperty, defaultButtonTexts[buttonid]);
                yield return button;
            }
        }

        /// <summary>
        /// Stays null until a tagged button is clicked.
        /// </summary>
        public PredefinedButtonId? DialogResultPredefined
        {
            get;
            protected set;
        }

        private void OnPredefinedButtonClick(object sender, RoutedEventArgs e)
        {
            // Source is expected to be a ButtonBase whose Tag holds the id, which holds for every
            // button given this handler.
            var button = (ButtonBase)e.Source;
            var result = (PredefinedButtonId)button.Tag;
            // The event is raised before the result is stored, so PredefinedButtonClick handlers
            // still see the previous DialogResultPredefined.
            RaisePredefinedButtonClickEvent(result);

            DialogResultPredefined = result;

            Close();
        }

        /// <summary>
        /// raised when a user clicked a predefined, constructed button in the 'ButtonBar'
        /// </summary>
        public event PredefinedButtonClickEventHandler PredefinedButtonClick
        {
            add { AddHandler(PredefinedButtonClickEvent, value); }
            remove { RemoveHandler(PredefinedButtonClickEvent, value); }
        }

        /// <summary>
        /// raises a click event for a predefined button within the dedicated 'ButtonBar'
        /// </summary>
        /// <param name="id"></param>
        private void RaisePredefinedButtonClickEvent(PredefinedButtonId id)
        {
            RaiseEvent(new PredefinedButtonClickEventArgs(PredefinedButtonClickEvent, this) { Button = id });
        }
    }
}
