/*
 * Edits one semicolon-separated string as a list of entries. Text holds the joined string, and
 * every change to it is split into Items, skipping empty segments. Entries typed into addTextBox
 * are appended to Text on Enter or when the box loses focus, and RemoveCommand deletes the first
 * whole entry matching its parameter. After each add or remove, LiveGuideHelper.Select is called
 * with movie or TV show metadata, chosen by the current context screen, and with LiveGuideMessage
 * as the message.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.Sdk.Helper;
using MediaLibraryBrowsing = Elnolin.Sdk.Helper.MediaLibraryBrowsing;
namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// Multi-line text box in the form of list 
    /// of items separated by ';' delimiter
    /// </summary>
    public partial class TVShowsItemsControl
    {
        #region Properties

        /// <summary>
        /// Passed as the message argument of every LiveGuideHelper.Select call.
        /// </summary>
        public static readonly DependencyProperty LiveGuideMessageProperty = DependencyProperty.Register(@"LiveGuideMessage",
            typeof(string), typeof(TVShowsItemsControl));

        public string LiveGuideMessage
        {
            get
            {
                return (string)GetValue(LiveGuideMessageProperty);
            }
            set
            {
                SetValue(LiveGuideMessageProperty, value);
            }
        }

        public static readonly DependencyProperty InstructionProperty = DependencyProperty.Register(@"Instruction",
            typeof(string), typeof(TVShowsItemsControl));

        public string Instruction
        {
            get
            {
                return (string)GetValue(InstructionProperty);
            }
            set
            {
                SetValue(InstructionProperty, value);
            }
        }

        public static readonly DependencyProperty EditingTextProperty = DependencyProperty.Register(@"EditingText",
            typeof(string), typeof(TVShowsItemsControl));
        
        public string EditingText
        {
            get
            {
                return (string)GetValue(EditingTextProperty);
            }
            set
            {
                SetValue(EditingTextProperty, value);
            }
        }
        
        /// <summary>
        /// The change callback keeps Items in step with Text, and Items is rewritten only there.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(@"Text",
            typeof(string), typeof(TVShowsItemsControl), new UIPropertyMetadata(OnTextChanged));

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }


        public static readonly DependencyProperty CanEditProperty = DependencyProperty.Register(@"CanEdit",
            typeof(bool), typeof(TVShowsItemsControl), new UIPropertyMetadata(true));

        /// <summary>
        /// The bool dependency property is exposed as a string. The getter yields "True" or
        /// "False", and the setter's bool.Parse throws for any text other than true or false in any
        /// letter case.
        /// </summary>
        public string CanEdit
        {
            get
            {
                return GetValue(CanEditProperty).ToString();
            }
            set
            {
                SetValue(CanEditProperty, bool.Parse(value));
            }
        }

        public ICommand RemoveCommand
        {
            get
            {
                // A new command is built on every read, and CanExecute is always true.
                return new GenericCommand
                {
                    CanExecuteCallback = delegate(object commandParameter)
                    {
                        return true;
                    },

                    ExecuteCallback = delegate(object parameter)
                    {
                        // A parameter that is not a string throws InvalidCastException here.
                        string item = (string) parameter;
                        string newText = Text;
                        if (!(string.IsNullOrEmpty(newText) || string.IsNullOrEmpty(item)))
                        {
                            // find a match
                            int pos = newText.IndexOf(item, System.StringComparison.OrdinalIgnoreCase);
                            bool isAtEnd = false;
                            // A match counts only when it starts the text or follows ';', and ends
                            // the text or is followed by ';'. Example: removing "Ab" from "Abc;Ab"
                            // skips position 0 because 'c' follows it, and accepts position 4,
                            // which ends the text.
                            while (pos >= 0)
                            {
                                isAtEnd = ((pos + item.Length) == newText.Length);
                                if (((0 == pos) || (';' == newText[pos - 1])) && (isAtEnd || (';' == newText[pos + item.Length])))
                                    break;
                                pos = newText.IndexOf(item, pos + item.Length, System.StringComparison.OrdinalIgnoreCase);
                            }
                            if (pos >= 0)
                            {
                                // Removes the entry and the ';' after it, so removing "B" from
                                // "A;B;C" leaves "A;C". Removing "B" from "A;B" drops only "B" and
                                // leaves "A;", and its empty last segment is skipped by
                                // OnTextChanged, so Items holds just "A".
                                newText = newText.Remove(pos, item.Length + (isAtEnd ? 0 : 1));
                            }
                            // Text is written back, and the Select call below runs, even when no
                            // match was found.
                            Text = newText;
                            addTextBox.Text = string.Empty;

                            var context = LiveGuideHelper.GetContextScreen();
                            // Movie metadata is the default, and TV show metadata is used only on
                            // the TV shows screen.
                            var levelThree = Helper.MediaLibraryBrowsing.LevelThree.UpdateMovieMetadata;

                            if (context == Helper.MediaLibraryBrowsing.ContextScreen.TVShowsScreen)
                            {
                                levelThree = Helper.MediaLibraryBrowsing.LevelThree.UpdateTVShowMetadata;
                            }

                            LiveGuideHelper.Instance.Select(
                                (int)Helper.MediaLibraryBrowsing.LevelOne.ObjectProperty,
                                (int)Helper.MediaLibraryBrowsing.LevelTwo.MetaData,
                                (int)levelThree,
                                0,
                                (int)context,
                                0,
                                LiveGuideMessage,
                                "");
                        }
                    }
                };
            }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TVShowsItemsControl me = (TVShowsItemsControl)d;
            // Items is cleared first, so null or empty text leaves it empty. Example: "a;;b"
            // yields the two entries "a" and "b".
            me.items.Clear();
            string newText = (string)e.NewValue;
            if (!string.IsNullOrEmpty(newText))
            {
                string[] strings = newText.Split(';');
                foreach (string s in strings)
                {
                    if (!string.IsNullOrEmpty(s))
                        me.items.Add(s);
                }
            }
        }

        public ObservableCollection<string> Items
        {
            // Always returns the same collection instance, which is only cleared and refilled.
            get { return items; }
        }

        private ObservableCollection<string> items = new ObservableCollection<string>();

        #endregion Properties

        #region Constructor
        public TVShowsItemsControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers

        private void addTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // we can get this event for any key including modifiers,
            // so filter to just the Enter key
            if (e.Key == Key.Return)
            {
                // Update does nothing when the box is empty, so a LostFocus that follows Enter
                // adds nothing twice.
                Update();
            }
        }

        private void addTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Prevent user from adding empty or duplicate items e.g. by just pressing Return twice,
            // because a subsequent Return would cause a validation error.
            // Instead of erroring, treat it as a cancel.
            if (!string.IsNullOrEmpty(addTextBox.Text) && !items.Contains(addTextBox.Text))
                Update();
            else
                addTextBox.Text = string.Empty;
        }

        /// <summary>
        /// Appends ';' only when Text already has content, so adding "B" to "A" gives "A;B" and
        /// adding it to empty text gives "B". The duplicate check through items.Contains is
        /// case-sensitive, unlike the case-insensitive search in RemoveCommand. Typed text
        /// containing ';' becomes several entries once Text is split.
        /// </summary>
        private void Update()
        {
            // Re-check as the text might have changed, but we're only interested in a valid entry --
            // again, don't add empty or duplicate items.
            if (!string.IsNullOrEmpty(addTextBox.Text) && !items.Contains(addTextBox.Text))
            {
                string builder = Text;
                if (!string.IsNullOrEmpty(builder))
                    builder += ";";
                builder += addTextBox.Text;
                // Setting Text runs OnTextChanged, which adds the new entry to Items.
                Text = builder;
                addTextBox.Text = string.Empty;


                // Sends the same LiveGuideHelper.Select call as RemoveCommand does after a
                // removal.
                var context = LiveGuideHelper.GetContextScreen();
                var levelThree = Helper.MediaLibraryBrowsing.LevelThree.UpdateMovieMetadata;

                if (context == Helper.MediaLibraryBrowsing.ContextScreen.TVShowsScreen)
                    {
                    levelThree = Helper.MediaLibraryBrowsing.LevelThree.UpdateTVShowMetadata;
                    }

                LiveGuideHelper.Instance.Select(
                     (int)Helper.MediaLibraryBrowsing.LevelOne.ObjectProperty,
                     (int)Helper.MediaLibraryBrowsing.LevelTwo.MetaData,
                     (int)levelThree,
                     0,
                     (int)context,
                     0,
                     LiveGuideMessage,
                     "");
            }
        }
        #endregion Event Handlers
    }
}
