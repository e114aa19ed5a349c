/*
 * Dialog window whose button bar lists the buttons the caller puts in Buttons, followed by buttons
 * built from PredefinedButtons. Any change to either, or to DefaultPredefinedButton, rebuilds
 * InternalButtons from scratch, and InternalHasButtons says whether the bar has anything. A button
 * tagged with a PredefinedButtonId, whether built here or supplied, raises PredefinedButtonClick
 * when clicked, records the id in DialogResultPredefined and closes the window. Button captions
 * come from resource keys.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ellemex.Framework.UXLibrary.Converters;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// The bar panel the template is expected to supply.
    /// </summary>
    [TemplatePart(Name="PART_ButtonBar", Type=typeof(Panel))]
    public class WindowWithButtons:Window
    {
        /// <summary>
        /// InternalButtons must exist first: assigning Buttons fires OnButtonsChanged, which clears
        /// and refills InternalButtons. The collection handler is hooked afterwards, so that first
        /// rebuild sees an empty list.
        /// </summary>
        public WindowWithButtons()
        {
            InternalButtons = new ObservableCollection<ButtonBase>();
            Buttons = new ObservableCollection<ButtonBase>();
            Buttons.CollectionChanged += ButtonCollectionChanged;
        }

        #region Dependency Properties

        /// <summary>
        /// Free content shown by the template next to the buttons.
        /// </summary>
        public static readonly DependencyProperty HintTextProperty = DependencyProperty.Register(
            "HintText", typeof (object), typeof (WindowWithButtons), new UIPropertyMetadata());

        public object HintText
        {
            get { return GetValue(HintTextProperty); }
            set { SetValue(HintTextProperty, value); }
        }

        /// <summary>
        /// The setter is private, so the collection made in the constructor stays the one that is
        /// observed for item changes.
        /// </summary>
        public static readonly DependencyProperty ButtonsProperty = DependencyProperty.Register(
            "Buttons", typeof (ObservableCollection<ButtonBase>), typeof (WindowWithButtons),
            new UIPropertyMetadata(OnButtonsChanged)
            );

        public ObservableCollection<ButtonBase> Buttons
        {
            get { return (ObservableCollection<ButtonBase>) GetValue(ButtonsProperty); }
            private set { SetValue(ButtonsProperty, value); }
        }

        /// <summary>
        /// Shares the Buttons callback, so changing the array rebuilds the bar.
        /// </summary>
        public static readonly DependencyProperty PredefinedButtonsProperty = DependencyProperty.Register(
            "PredefinedButtons", typeof (PredefinedButtonId[]), typeof (WindowWithButtons),
            new UIPropertyMetadata(OnButtonsChanged)
            );

        [TypeConverter(typeof(PredefinedButtonsConverter))]
        public PredefinedButtonId[] PredefinedButtons
        {
            get { return (PredefinedButtonId[]) GetValue(PredefinedButtonsProperty); }
            set { SetValue(PredefinedButtonsProperty, value); }
        }

        /// <summary>
        /// A plain field, not a dependency property, so its setter triggers the rebuild itself.
        /// </summary>
        private PredefinedButtonId? defaultPredefinedButton;

        public PredefinedButtonId? DefaultPredefinedButton
        {
            get { return defaultPredefinedButton; }
            set
            {
                defaultPredefinedButton = value;
                UpdateInternalButtons();
            }
        }

        /// <summary>
        /// Shared by Buttons and PredefinedButtons.
        /// </summary>
        private static void OnButtonsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WindowWithButtons) d).UpdateInternalButtons();
        }

        /// <summary>
        /// Adding, removing or replacing items in Buttons rebuilds the whole bar.
        /// </summary>
        private void ButtonCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateInternalButtons();
        }

        /// <summary>
        /// Caller buttons go first, then predefined ones. The generated buttons are new objects on
        /// every rebuild, and the old ones are dropped by Clear.
        /// </summary>
        private void UpdateInternalButtons()
        {
            InternalButtons.Clear();

            if (Buttons != null)
            {
                foreach (var button in Buttons)
                {
                    // A supplied button tagged with a PredefinedButtonId gets the same click
                    // behaviour as a generated one.
                    if (button.Tag is PredefinedButtonId)
                    {
                        // The handler is detached first so that it stays hooked only once across
                        // rebuilds.
                        button.Click -= OnPredefinedButtonClick;
                        button.Click += OnPredefinedButtonClick;
                    }
                    InternalButtons.Add(button);
                }
            }

            foreach (var button in CreateDefaultButtons())
            {
                InternalButtons.Add(button);
            }

            // False only when both sources are empty, which lets the template hide the bar.
            InternalHasButtons = InternalButtons.Count > 0;
        }

        internal static readonly DependencyProperty InternalButtonsProperty = DependencyProperty.Register(
            "InternalButtons", typeof (ObservableCollection<ButtonBase>), typeof (WindowWithButtons));

        internal ObservableCollection<ButtonBase> InternalButtons
        {
            get { return (ObservableCollection<ButtonBase>) GetValue(InternalButtonsProperty); }
            private set { SetValue(InternalButtonsProperty, value); }
        }

        public static readonly DependencyProperty InternalHasButtonsProperty = DependencyProperty.Register(
            "InternalHasButtons", typeof (bool), typeof (WindowWithButtons));

        public bool InternalHasButtons
        {
            get { return (bool) GetValue(InternalHasButtonsProperty); }
            set { SetValue(InternalHasButtonsProperty, value); }
        }

        /// <summary>
        /// Resource keys for the captions; every id listed in PredefinedButtons needs an entry
        /// here, or the indexer throws KeyNotFoundException during a rebuild.
        /// </summary>
        private static readonly Dictionary<PredefinedButtonId, string> defaultButtonTexts =
            new Dictionary<PredefinedButtonId, string>
                {
                    {PredefinedButtonId.Ok, @"Ellemex.Framework.UXLibrary.OK"},
                    {PredefinedButtonId.Cancel, @"Ellemex.Framework.UXLibrary.Cancel"},
                    {PredefinedButtonId.Retry, @"Ellemex.Framework.UXLibrary.Retry"},
                    {PredefinedButtonId.Yes, @"Ellemex.Framework.UXLibrary.Yes"},
                    {PredefinedButtonId.No, @"Ellemex.Framework.UXLibrary.No"},
                    {PredefinedButtonId.Abort, @"Ellemex.Framework.UXLibrary.Abort"},
                    {PredefinedButtonId.TryAgain, @"Ellemex.Framework.UXLibrary.TryAgain"},
                    {PredefinedButtonId.Continue, @"Ellemex.Framework.UXLibrary.Continue"}
                };

        /// <summary>
        /// Yields one new Button per entry, in array order, with duplicates kept. IsDefault is set
        /// only for the id equal to DefaultPredefinedButton, none when that is null; IsCancel only
        /// for Cancel, so Esc triggers it.
        /// </summary>
        private IEnumerable<ButtonBase> CreateDefaultButtons()
        {
            if (PredefinedButtons == null) yield break;

            foreach (var button in PredefinedButtons)
            {
                var cb = new Button
                {
                    Tag = button,
                    IsDefault = (button == DefaultPredefinedButton),
                    IsCancel = (button == PredefinedButtonId.Cancel)
                };

                cb.Click += OnPredefinedButtonClick;
                // A resource reference, so the caption follows the resource and updates if the
                // resource changes.
                cb.SetResourceReference(ContentControl.ContentProperty, defaultButtonTexts[button]);
                yield return cb;
            }
        }

        /// <summary>
        /// e.Source is the clicked button and its Tag holds the id. The event is raised before
        /// DialogResultPredefined is set and before the window closes, so handlers still see the
        /// previous result.
        /// </summary>
        private void OnPredefinedButtonClick(object sender, RoutedEventArgs e)
        {
            var id = (PredefinedButtonId) ((ButtonBase) e.Source).Tag;

            RaisePredefinedButtonClickEvent(id);
            DialogResultPredefined = id;
            Close();
        }

        /// <summary>
        /// Null until a predefined button is clicked; derived windows may set it too.
        /// </summary>
        public PredefinedButtonId? DialogResultPredefined { get; protected set; }

        #endregion Dependency Properties

        #region Events

        /// <summary>
        /// Bubbles from the window, so handlers can be attached on the window or an ancestor.
        /// </summary>
        public static readonly RoutedEvent PredefinedButtonClickEvent = EventManager.RegisterRoutedEvent(
            "PredefinedButtonClick", RoutingStrategy.Bubble, typeof (PredefinedButtonClickEventHandler),
            typeof (WindowWithButtons));

        public event PredefinedButtonClickEventHandler PredefinedButtonClick
        {
            add { AddHandler(PredefinedButtonClickEvent, value); }
            remove { RemoveHandler(PredefinedButtonClickEvent, value); }
        }

        private void RaisePredefinedButtonClickEvent(PredefinedButtonId id)
        {
            // The window is the source, and Button carries the id that was clicked.
            RaiseEvent(new PredefinedButtonClickEventArgs(PredefinedButtonClickEvent, this) {Button = id});
        }

        #endregion Events
    }
}
