/*
 * Provides an in-place name editor that suggests person names as the user types, drawn from a
 * static cache of face-keyed entries shared by every instance. Each keystroke bumps a counter and
 * then either filters the cache at once or, when a library change has marked the cache stale,
 * rebuilds it on the library's queue and filters back on the UI thread, where results carrying an
 * old counter are dropped. Setting IsEditing to true copies Text into the box, starts a
 * window-wide left-click monitor and focuses the box. Return, Tab or a click outside the box and
 * list raise TextConfirmed, and leaving editing stops the monitor and clears the popup and search
 * state.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Helper;
using Ellemex.MediaLibrary;
using Elnolin.Plugins.FaceRecognition.Helpers;
using Elnolin.Plugins.FaceRecognition.ViewModels;

namespace Elnolin.Plugins.FaceRecognition.Controls
{
  public partial class AutoCompleteTextBox : UserControl
  {
    /// <summary>
    /// Per-instance flag that keeps the monitor start/stop and the click handler add/remove paired,
    /// so neither happens twice.
    /// </summary>
    bool isMonitorEventStarted;

    /// <summary>
    /// Starts true so the first search always builds the cache; the library change handlers set it,
    /// and QueryResults clears it after a rebuild.
    /// </summary>
    static bool isPersonChanged = true;

    /// <summary>
    /// Keyed by each person's key face and shared by all instances; QueryResults replaces it as a
    /// whole rather than editing it.
    /// </summary>
    static Dictionary<long, FaceItemViewModel> persons = new Dictionary<long, FaceItemViewModel>();

    static readonly DependencyProperty TextProperty;

    public static readonly DependencyProperty IsEditingProperty;

    public static readonly DependencyProperty IsMonitorWindowEventProperty;

    #region ctor

    static AutoCompleteTextBox()
    {
      TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(AutoCompleteTextBox), new UIPropertyMetadata(string.Empty));

      // Two-way with a PropertyChanged trigger, so when the control sets IsEditing to false itself
      // (after an outside click, or when it has no window) the bound source sees the change at
      // once.
      IsEditingProperty = DependencyProperty.Register("IsEditing", typeof(bool), typeof(AutoCompleteTextBox),
                                                      new FrameworkPropertyMetadata(IsEditing_Changed)
                                                        {
                                                            BindsTwoWayByDefault = true,
                                                            DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                                        });

      // Defaults to true, so an instance watches for outside clicks unless this is turned off.
      IsMonitorWindowEventProperty = DependencyProperty.Register("IsMonitorWindowEvent", typeof(bool), typeof(AutoCompleteTextBox), new FrameworkPropertyMetadata(true));

      // Subscribed once for the type in the static constructor rather than per instance; these
      // handlers only touch the static cache state.
      Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.Person2Changed += LocalLibrary_PersonChanged;
      Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.Face2Changed += LocalLibrary_FaceChanged;
      Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.MediaLibraryUnloading += LocalLibrary_MediaLibraryUnloading;
    }

    /// <summary>
    /// Upper-cased copy of the current input; an empty value means no search is active, and the
    /// async callback uses that to discard its result.
    /// </summary>
    private string searchingText = string.Empty;

    /// <summary>
    /// Initializes a new instance of the AutoCompleteTextBox class.
    /// </summary>
    public AutoCompleteTextBox()
    {
      InitializeComponent();

      Loaded += self_Loaded;
      Unloaded += self_Unloaded;
    }

    void self_Loaded(object sender, RoutedEventArgs e)
    {
      // TextChanged is hooked here and unhooked on Unloaded, so an unloaded instance stops
      // reacting to edits.
      inputTextBox.TextChanged += inputTextBox_TextChanged;
    }

    static void LocalLibrary_MediaLibraryUnloading(object sender, EventArgs e)
    {
      Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.Person2Changed -= LocalLibrary_PersonChanged;
      Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.Face2Changed -= LocalLibrary_FaceChanged;
      Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.MediaLibraryUnloading -= LocalLibrary_MediaLibraryUnloading;
    }

    static void LocalLibrary_FaceChanged(object sender, Face2ChangedEventArgs e)
    {
      //如果人物Person类中没有改变，则只有人脸Face类中改变，只有当界面上的某个人脸被修改才触发。
      if (persons.Any())
      {
        // Only faces whose key is already in the cache mark it stale; once true the flag stays
        // true until a rebuild. With an empty cache this check is skipped.
        isPersonChanged = isPersonChanged ||
                          e.Added.Any(f => persons.ContainsKey(f.PKFace)) ||
                          e.Deleted.Any(f => persons.ContainsKey(f.PKFace)) ||
                          e.Modified.Any(f => persons.ContainsKey(f.Entity.PKFace));

      }
    }

    static void LocalLibrary_PersonChanged(object sender, Person2ChangedEventArgs e)
    {
      // Any modified person marks the cache stale, but added or deleted persons count only when
      // they have a name, since unnamed entries never match a prefix search.
      isPersonChanged = isPersonChanged ||
                        e.Added.Any(p => !string.IsNullOrEmpty(p.PersonName)) ||
                        e.Modified.Any() ||
                        e.Deleted.Any(p => !string.IsNullOrEmpty(p.PersonName));
    }

    void self_Unloaded(object sender, RoutedEventArgs e)
    {
      // Clearing the search makes any async result that arrives later land on an empty search and
      // be dropped.
      searchingText = string.Empty;
      inputTextBox.TextChanged -= inputTextBox_TextChanged;

      if (isMonitorEventStarted)
      {
        isMonitorEventStarted = false;

        WindowEventHelper.Instance.StopMonitorEvent();
        WindowEventHelper.Instance.PreviewMouseLeftButtonDown -= WindowEventHelper_PreviewMouseLeftButtonDown;
      }
    }

    #endregion

    #region Dependency Property

    /// <summary>
    /// Text
    /// </summary>
    public string Text
    {
      get { return (string) GetValue(TextProperty); }
      set { SetValue(TextProperty, value); }
    }

    /// <summary>
    /// IsEditing
    /// </summary>
    public bool IsEditing
    {
      get { return (bool) GetValue(IsEditingProperty); }
      set { SetValue(IsEditingProperty, value); }
    }

    /// <summary>
    /// IsMonitorWindowEvent
    /// </summary>
    public bool IsMonitorWindowEvent
    {
      get { return (bool) GetValue(IsMonitorWindowEventProperty); }
      set { SetValue(IsMonitorWindowEventProperty, value); }
    }

    static void IsEditing_Changed(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Forwards only real value changes to the instance overload.
      if (!e.NewValue.Equals(e.OldValue))
        (sender as AutoCompleteTextBox).IsEditing_Changed((bool) e.NewValue);
    }

    void IsEditing_Changed(bool newValue)
    {
      if (newValue)
      {
        inputTextBox.Text = Text;

        //判断自己是否已处于Load状态，如果还在Loading过程中就调用该方法就结果出错，所以在这里判断一下
        if (Window.GetWindow(this) == null)
        {
          // Setting IsEditing back to false re-enters this method with false, which closes the
          // popup and clears the search state.
          IsEditing = false;
          return;
        }

        // The monitor is started at most once per editing session, even if IsEditing turns true
        // again.
        if (IsMonitorWindowEvent && !isMonitorEventStarted)
        {
          isMonitorEventStarted = true;
          WindowEventHelper.Instance.PreviewMouseLeftButtonDown += WindowEventHelper_PreviewMouseLeftButtonDown;
          WindowEventHelper.Instance.StartMonitorEvent();
        }

        SetInputTextboxFocus();
      }
      else
      {
        if (isMonitorEventStarted)
        {
          isMonitorEventStarted = false;

          WindowEventHelper.Instance.StopMonitorEvent();
          WindowEventHelper.Instance.PreviewMouseLeftButtonDown -= WindowEventHelper_PreviewMouseLeftButtonDown;
        }

        InternalClosePopup();
        searchingText = string.Empty;
        listBox.ItemsSource = null;

      }
    }

    #endregion DepedencyProperty

    private void inputTextBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      if (IsEditing)
        inputTextBox.SelectAll();

      // The double-click is swallowed even when not editing.
      e.Handled = true;
    }

    void QueryResults(int queryCounter)
    {
      // The rebuild runs through the library's BeginInvoke with access to its entities; filtering
      // is then posted to this control's Dispatcher because it touches listBox and the popup.
      Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
        {
          if (isPersonChanged)
          {
            // Pairs each person with every face and keeps the pairs where the face is the person's
            // key face and belongs to that person, giving one entry per such person keyed by the
            // key face; ToDictionary throws if two entries share a key.
            persons = mediaLibrary.Entities.Person2.SelectMany(person => mediaLibrary.Entities.Face2, (person, face) => new { person, face })
                                  .Where(pair => pair.person.FKKeyFace == pair.face.PKFace &&
                                                 pair.person.PKPerson == pair.face.FKPerson)
                                  .Select(pair => new FaceItemViewModel
                                                    {
                                                        FaceKey = pair.person.FKKeyFace,
                                                        PersonName = pair.person.PersonName,
                                                        FaceGuid = pair.face.Guid,
                                                        FaceLocation = pair.face.Location,
                                                    }
                                       )
                                  .ToDictionary(item => item.FaceKey);

            // Later keystrokes filter this cache directly until another library change marks it
            // stale.
            isPersonChanged = false;
          }

          Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                              // If the box was cleared or editing ended while the
                                              // query ran, nothing is shown.
                                              if (string.IsNullOrEmpty(searchingText))
                                                return;

                                              RefreshResults(queryCounter);
                                            }));
        });
    }

    /// <summary>
    /// Example: typing "a", "an", "ann" quickly gives counters 1, 2 and 3; callbacks carrying 1 and
    /// 2 that arrive after the counter reached 3 return early, and only 3 fills the list.
    /// </summary>
    void RefreshResults(int queryCounter)
    {
      // 该方法在对listBox要做任何操作时要调用，主要作用是判断搜索是否有变化，以保证迅速点击时候不会每一个都做搜索，而是从后向前，忽略搜索结果，只取最终输入结果；
      if (queryCounter < currentSearchCounter)
        return;

      // Prefix match with case ignored, so the upper-cased search text still matches mixed-case
      // names; "AN" matches both "Anna" and "andrew", and null names are skipped.
      var filtered = persons.Select(p => p.Value)
                            .Where(p => p.PersonName != null && p.PersonName.StartsWith(searchingText, StringComparison.CurrentCultureIgnoreCase)).ToList();

      if (filtered.Any())
      {
        listBox.ItemsSource = filtered;
        InternalOpenPopup();
      }
      else
      {
        listBox.ItemsSource = null;
        InternalClosePopup();
      }
    }


    /// <summary>
    /// Incremented on every text change, even when not editing or when the text is blank, and never
    /// reset.
    /// </summary>
    int currentSearchCounter;

    void inputTextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
      // 每次文本修改和发生都把时间戳，queryCounter上的计数加一，第一次queryCounter=1
      currentSearchCounter++;

      if (IsEditing && !String.IsNullOrWhiteSpace(inputTextBox.Text))
      {
        searchingText = inputTextBox.Text.ToUpperInvariant();

        // While the cache is stale the list is emptied and closed at once, then refilled when the
        // async rebuild finishes.
        if (isPersonChanged)
        {
          QueryResults(currentSearchCounter);
          listBox.ItemsSource = null;
          InternalClosePopup();
        }
        else
        {
          RefreshResults(currentSearchCounter);
        }
      }
      else
      {
        // Blank input, or any input while not editing, counts as no search.
        searchingText = string.Empty;
        listBox.ItemsSource = null;
        InternalClosePopup();
      }
    }

    public event EventHandler<TextConfirmedEventArgs> TextConfirmed;

    void inputTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Down and PageDown both move one item; changing the selection fires
        // listBox_SelectionChanged, which copies the name into the box without starting a new
        // search.
        if (e.Key == Key.Down || e.Key == Key.Next)
        {
          if (listBox != null && listBox.SelectedIndex < listBox.Items.Count)
            listBox.SelectedIndex++;

          e.Handled = true;
        }
        else if (e.Key == Key.Up || e.Key == Key.Prior)
        {
          if (listBox != null && listBox.SelectedIndex > -1)
            listBox.SelectedIndex--;

          e.Handled = true;
        }
        else if (e.Key == Key.Return || e.Key == Key.Tab)
        {
          // The text is captured before the search ends; the event has a null sender and carries
          // the key so handlers can tell Return from Tab.
          var text = Text;
          searchingText = string.Empty;
          InternalClosePopup();

          EventHandler<TextConfirmedEventArgs> temp = TextConfirmed;
          if (temp != null)
            temp(null, new TextConfirmedEventArgs() { Text = text, InputKey = e.Key });

          e.Handled = true; // Prevent other action
        }
        else if (e.Key == Key.Escape)
        {
          // Escape is handled only when the popup is open; otherwise it passes on to other
          // handlers.
          if (popup != null && popup.IsOpen)
          {
            listBox.ItemsSource = null;
            searchingText = string.Empty;
            InternalClosePopup();

            e.Handled = true;
          }
        }

    }

    /// <summary>
    /// Static, so subscribers hear outside clicks from every instance; setting Handled vetoes the
    /// close-and-confirm below.
    /// </summary>
    public static event EventHandler<MouseButtonEventArgs> PreviewWindowMouseLeftButtonDown;

    void WindowEventHelper_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Clicks inside the text box or the list keep editing going.
      if (inputTextBox == null || IsMouseOverElement(e, inputTextBox))
        return;
      if (listBox == null || IsMouseOverElement(e, listBox))
        return;

      EventHandler<MouseButtonEventArgs> temp = PreviewWindowMouseLeftButtonDown;
      if (temp != null)
      {
        // According to the design, if click on popup list, the edit box will not lose focus
        temp(this, e);
        // Handled is reset so the veto only stops this control's reaction, not the click reaching
        // its real target.
        if (e.Handled)
        {
          e.Handled = false;
          return;
        }
      }

      searchingText = string.Empty;
      InternalClosePopup();

      var text = Text;

      // Unlike Return or Tab, an outside click confirms only non-blank text and sends no key;
      // editing ends either way.
      if (!String.IsNullOrWhiteSpace(text))
      {
        EventHandler<TextConfirmedEventArgs> temp2 = TextConfirmed;
        if (temp2 != null)
          temp2(null, new TextConfirmedEventArgs() { Text = text });
      }

      IsEditing = false;
    }

    /// <summary>
    /// Hit test in the element's own coordinates with edges included; a hidden element never
    /// counts. For a 200x24 box, (0,24) is inside and (-3,10) is outside.
    /// </summary>
    static bool IsMouseOverElement(MouseButtonEventArgs e, FrameworkElement element)
    {
      if (element.IsVisible == false)
        return false;

      var position = e.GetPosition(element);
      if (position.X >= 0 && position.X <= element.ActualWidth && position.Y >= 0 && position.Y <= element.ActualHeight)
        return true;

      return false;
    }

    #region ListBox Event

    void listBox_MouseUp(object sender, MouseButtonEventArgs e)
    {
      // A mouse-up on the list commits the selected name and returns focus to the text box.
      SaveSelectedListBoxItemText(true);
    }

    void listBox_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return || e.Key == Key.Return)  // Should check return only.
      {
        SaveSelectedListBoxItemText(true);
      }
    }

    void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Arrow-key selection previews the name in the box while the popup and the search stay open.
      if (listBox != null && listBox.ItemsSource != null && listBox.SelectedIndex > -1)
      {
        SaveSelectedListBoxItemText(false);
      }
    }
    #endregion ListBox Event

    #region other method

    public void ForceClosePopup()
    {
      InternalClosePopup();
    }

    void InternalOpenPopup()
    {
      // The selection resets to -1 only when the popup opens, so the first Down press selects
      // index 0.
      if (!popup.IsOpen)
      {
        popup.IsOpen = true;
        if (listBox != null)
          listBox.SelectedIndex = -1;
      }
    }

    void InternalClosePopup()
    {
      if (popup != null)
      {
        popup.IsOpen = false;
      }
    }

    /// <summary>
    /// 从后台线程设置前台线程的Focus，避免第二层循环的错误
    /// </summary>
    void SetInputTextboxFocus()
    {
      // 放到线程池执行上层方法，这里打开100ms再执行设置Focus的操作，为了防止不同步的执行顺序，确保上面语句完成
      CustomThreadPool.QueueUserWorkItem(() =>
        {
          Thread.Sleep(100);
          Dispatcher.BeginInvoke(new Action(() =>
            {
              if (!IsEditing)
              {
                // 如果不是在编辑状态就不执行下面语句
                return;
              }
              if (!inputTextBox.Focus())
              {
                //sometimes, the first time Focus() may not took effect
                SetInputTextboxFocus();
                return;
              }
              inputTextBox.SelectAll();
            }));
      })
      ;
    }

    void SaveSelectedListBoxItemText(bool isFocusInputTextBox)
    {
      // TextChanged is detached while the chosen name is written, so the assignment neither starts
      // a search nor bumps the counter.
      inputTextBox.TextChanged -= inputTextBox_TextChanged;
      if (listBox.SelectedItem != null)
      {
        inputTextBox.Text = ((FaceItemViewModel) listBox.SelectedItem).PersonName;
      }
      inputTextBox.TextChanged += inputTextBox_TextChanged;

      inputTextBox.CaretIndex = inputTextBox.Text.Length;
      if (isFocusInputTextBox)
      {
        // On a commit, as opposed to a preview, the search ends, the popup closes and focus
        // returns to the box with its text selected.
        searchingText = string.Empty;
        InternalClosePopup();

        SetInputTextboxFocus();
      }
    }

    #endregion other method
  }
}
