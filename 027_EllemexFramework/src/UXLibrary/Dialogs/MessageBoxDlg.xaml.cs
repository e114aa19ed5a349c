using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ellemex.Framework.UXLibrary.Controls;

namespace Ellemex.Framework.UXLibrary.Dialogs
{
    /// <summary>
    /// Control dialog for the standard MessageBox
    /// </summary>
    public partial class MessageBoxDlg : ToolWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoxDlg"/> class.
        /// </summary>
        public MessageBoxDlg() : this("", "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoxDlg"/> class.
        /// </summary>
        /// <param name="title">Title of the dialog window</param>
        /// <param name="message">Message to show</param>
        public MessageBoxDlg(string title, string message)
            : this(title, message, UseButtons.Ok, PredefinedButtonId.Ok)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoxDlg"/> class.
        /// </summary>
        /// <param name="title">Title of the dialog window</param>
        /// <param name="message">Message to show</param>
        /// <param name="buttons">The displayed buttons</param>
        /// <param name="defaultButton">The default button</param>
        public MessageBoxDlg(string title, string message, PredefinedButtonId[] buttons,
            PredefinedButtonId defaultButton)
        {
            // Initialize calls InitializeComponent, so the named elements exist before the message
            // is added to them.
            Initialize(title, message, defaultButton);
            PredefinedButtons = buttons;
        }

        /// <summary>
        /// Null title and message leave the window title alone and add no TextBlock, so the caller
        /// fills ContentContainer itself.
        /// </summary>
        internal MessageBoxDlg(PredefinedButtonId[] buttons, PredefinedButtonId defaultButton)
        {
            Initialize(null, null, defaultButton);
            PredefinedButtons = buttons;
        }

        /// <summary>
        /// Gets the the result of the dialog
        /// </summary>
        /// <value>The result.</value>
        public PredefinedButtonId Result { get; protected set; }

        /// <summary>
        /// Gets or sets the icon image of the dialog
        /// </summary>
        public ImageSource MessageIcon
        {
            get
            {
                return IconElement.Source;
            }
            set
            {
                IconElement.Source = value;
                // Column 0 is Auto-sized, so a collapsed icon takes no width and the content takes
                // the whole row.
                if (null != value)
                {
                    IconElement.Visibility = Visibility.Visible;
                }
                else
                {
                    IconElement.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Gets the content container.
        /// </summary>
        /// <value>The content container.</value>
        public Grid ContentContainer
        {
            // Children added here share the grid's single cell, so they overlap any message
            // TextBlock already added by Initialize.
            get { return ContentContainerInternal; }
        }

        /// <summary>
        /// Initializes the specified title.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="defaultButton">The default button.</param>
        private void Initialize(string title, string message,
            PredefinedButtonId defaultButton)
        {
            // Result changes only in the button-click handler, so closing the window without
            // clicking a predefined button reports Cancel.
            Result = PredefinedButtonId.Cancel;
            DefaultPredefinedButton = defaultButton;

            InitializeComponent();

            if (null != title)
            {
                Title = title;
            }

            // Set message
            if (null != message)
            {
                // An empty message still adds an empty TextBlock; only null skips it.
                this.ContentContainer.Children.Add(new TextBlock() { Text = message });
            }

            // attach Result evaluator
            this.PredefinedButtonClick += (s, e) =>
            {
                // Each click overwrites Result, so the last predefined button clicked wins.
                Result = e.Button;
            };
        }
    }
}
