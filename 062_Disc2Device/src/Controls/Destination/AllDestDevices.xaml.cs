/*
 * Handles input on the full destination list. Presses, releases and Return select a device into
 * the view model and clear the recent-list selection. A press on an item whose content is a
 * D2DTarget2 with AppType Recode instead hands the disc source to an external application. For
 * that, MouseLeftButtonDown picks an application path from a fixed fallback order of ids and logs
 * tracking events. It then calls CreateInfoAndLaunch, which writes a launch XML file built by
 * CreateLaunchRecodeInfo to the temp folder, starts the process with it and shuts this application
 * down. The DataContext must be a Disc2DeviceVM.
 */
namespace Disc2Device.Controls.Destination
{
  #region Using directives
  using System;
  using System.Drawing;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Xml.Linq;
  using Disc2Device.Helper;
  using D2DCOM;
  using System.IO;
  using System.Diagnostics;
  using System.Threading;
  #endregion

  public partial class AllDestDevices : UserControl
  {
    public AllDestDevices()
    {
      InitializeComponent();

      // Subscribing to container generation lets the selected item get focus once its ListBoxItem
      // actually exists, which it does not yet right after InitializeComponent.
      AllDestDeviceList.ItemContainerGenerator.StatusChanged += new EventHandler(ItemContainerGenerator_StatusChanged);
    }

    private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
    {
      // ContainerFromIndex returns null until containers are generated, so focus moves only on
      // ContainersGenerated; with no selection SelectedIndex is -1 and nothing is focused.
      if (AllDestDeviceList.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
      {
        int index = AllDestDeviceList.SelectedIndex;
        if (index >= 0)
        {
          ListBoxItem item = AllDestDeviceList.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
          if (item != null)
          {
            item.Focus();
            Keyboard.Focus(item);
          }
        }
      }
    }

    /// <summary>
    /// Return commits the highlighted item as the target device. Setting SelectedRecentDeviceIndex
    /// to -1 and raising its change notification clears the recent list's selection, so only one of
    /// the two lists shows a selection.
    /// </summary>
    private void AllDestDeviceList_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == System.Windows.Input.Key.Return)
      {
        (this.DataContext as Disc2Device.Disc2DeviceVM).SelectedTargetDevice = AllDestDeviceList.SelectedItem as D2DTarget;
        (this.DataContext as Disc2Device.Disc2DeviceVM).SelectedRecentDeviceIndex = -1;
        (this.DataContext as Disc2Device.Disc2DeviceVM).ReportPropertyChanged("SelectedRecentDeviceIndex");
      }
    }

    /// <summary>
    /// Makes the list the focused element in this control's focus scope once it has loaded.
    /// </summary>
    private void AllDestDeviceList_Loaded(object sender, RoutedEventArgs e)
    {
      System.Windows.Input.FocusManager.SetFocusedElement(this, AllDestDeviceList);
    }

    /// <summary>
    /// Only releases over a ListBoxItem count, since ContainerFromElement gives null for empty
    /// space or other parts of the list. SelectedItem is read here after MouseLeftButtonDown has
    /// set it for non-Recode items.
    /// </summary>
    private void AllDestDeviceList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      if (System.Windows.Controls.ItemsControl.ContainerFromElement(sender as ItemsControl, e.OriginalSource as DependencyObject) as ListBoxItem is ListBoxItem)
      {
        (this.DataContext as Disc2Device.Disc2DeviceVM).SelectedTargetDevice = AllDestDeviceList.SelectedItem as D2DTarget;
        (this.DataContext as Disc2Device.Disc2DeviceVM).SelectedRecentDeviceIndex = -1;
        (this.DataContext as Disc2Device.Disc2DeviceVM).ReportPropertyChanged("SelectedRecentDeviceIndex");
      }
    }

    /// <summary>
    /// Builds the launch file's root: an xsi namespace declaration plus Version "1", Type and
    /// SourcePath attributes. Type comes from SourceType.ToString(), so SourceType.DVD is written
    /// as "DVD".
    /// </summary>
    static XElement CreateLaunchRecodeInfo(string sourceType, string sourceDir)
    {
      XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
      return new XElement("LaunchRecodeInfo",
          new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"),
          new XAttribute("Version", "1"),
          new XAttribute("Type", sourceType),
          new XAttribute("SourcePath", sourceDir));
    }

    private void CreateInfoAndLaunch(string appPath, SourceType type, string sourcePath)
    {
      var doc = new Disc2Device.Helper.XmlDoc(CreateLaunchRecodeInfo(type.ToString(), sourcePath));
      if (doc != null)
      {
        // The file name is a fresh GUID plus ".launchinfo.xml" in the temp folder, so each launch
        // writes its own file.
        var newXmlPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString() + ".launchinfo.xml");
        doc.Save(newXmlPath, true);
        // Quoting the path keeps a temp folder containing spaces as a single argument.
        Process.Start(appPath, string.Format("\"{0}\"", newXmlPath));
        (this.DataContext as Disc2Device.Disc2DeviceVM).SetIsShutDownAppValue(true);

        GAnalyticsHelper.Instance.HideMainWindow();

        // Polls every 100 ms until the tracking helper reports no pending items, with the main
        // window already hidden. A further fixed one-second pause comes before Shutdown.
        while (GAnalyticsHelper.Instance.GetTrackingItemCount() > 0)
        {
         Thread.Sleep(100); 
        }

        Thread.Sleep(1000);
        
        App.Current.Shutdown();
      }
    }

    /// <summary>
    /// Presses outside an item, or outside its rendered bounds, are ignored. A D2DTarget2 with
    /// AppType Recode starts the external hand-off. Any other item content is selected directly and
    /// the recent-list selection is cleared.
    /// </summary>
    private void AllDestDeviceList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      ListBoxItem item = System.Windows.Controls.ItemsControl.ContainerFromElement(sender as ItemsControl, e.OriginalSource as DependencyObject) as ListBoxItem;
      if (item != null)
      {
        // Position is taken relative to the item and truncated to whole pixels, then tested
        // against a rectangle at (0,0) with the item's truncated size. Example: a 200.6 x 40.4
        // item gives a 200 x 40 rectangle. A press at (150.7, 39.9) becomes (150, 39) and is
        // inside. A press at x = 200.3 becomes 200 and is outside, because Rectangle.Contains
        // excludes the right and bottom edges.
        var mousePos = new System.Drawing.Point((int)Mouse.GetPosition(item).X, (int)Mouse.GetPosition(item).Y);
        var rect = new System.Drawing.Rectangle(0, 0, (int)item.ActualWidth, (int)item.ActualHeight);
        if (rect.Contains(mousePos))
        {
          if (item.Content is D2DTarget2)
          {
            if ((item.Content as D2DTarget2).AppType == Disc2Device.Controls.Destination.EllemexAppType.Recode)
            {
              var vm = this.DataContext as Disc2Device.Disc2DeviceVM;
              // Audio sources are refused with a message before any application lookup.
              if (vm.SourceType == SourceType.Audio)
              {
                D2DMessageBox.ShowClose(StringLoader.LoadString("idsErrRecodeNotSupportAudio"), false);
                return;
              }
              
              // With an Unknown source type the press does nothing.
              if (vm.SourceType != SourceType.Unknown)
              {
                // recodeVisible is overwritten by each probe, so after the chain it reflects only
                // the last id checked. recodePath stays empty until a visible id also yields a
                // path.
                string recodePath = string.Empty;
                bool recodeVisible = false;

                // Without an application object, recodeVisible stays false and the press ends
                // silently.
                var ellemexApp = App.Current.EllemexApplication;
                if (ellemexApp != null)
                {
                  // Probes ids in a fixed order: 10, 9, 8, 7, 2017, 2016, 2015, 2014, 2018, 2013,
                  // 2012, then the two VISION ids. The first one that is visible and yields a
                  // non-empty path wins. Example: if only the 2016 id is visible, the five earlier
                  // probes leave the path empty, the 2016 probe fills it, and every later block is
                  // skipped.
                  recodeVisible = ellemexApp.IsApplicationVisible(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_10);
                  if (recodeVisible)
                  {
                    recodePath = Utils.GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_10);
                  }

                  if (string.IsNullOrEmpty(recodePath))
                  {
                    recodeVisible = ellemexApp.IsApplicationVisible(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_9);
                    if (recodeVisible)
                    {
                      recodePath = Utils.GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_9);
                    }
                  }

                  if (string.IsNullOrEmpty(recodePath))
                  {
                    recodeVisible = ellemexApp.IsApplicationVisible(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_8);
                    if (recodeVisible)
                    {
                      recodePath = Utils.GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_8);
                    }
                  }

                  if (string.IsNullOrEmpty(recodePath))
                  {
                    recodeVisible = ellemexApp.IsApplicationVisible(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_7);
                    if (recodeVisible)
                    {
                      recodePath = Utils.GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_7);
                    }
                  }

                  if (string.IsNullOrEmpty(recodePath))
                  {
                    recodeVisible = ellemexApp.IsApplicationVisible(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_2017);
                    if (recodeVisible)
                    {
                      recodePath = Utils.GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_2017);
                    }
                  }

                  if (string.IsNullOrEmpty(recodePath))
                  {
                    recodeVisible = ellemexApp.IsApplicationVisible(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_2016);
                    if (recodeVisible)
                    {
                      recodePath = Utils.GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_2016);
                    }
                  }

                  if (string.IsNullOrEmpty(recodePath))
                  {
                    recodeVisible = ellemexApp.IsApplicationVisible(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_2015);
                    if (recodeVisible)
                    {
                      recodePath = Utils.GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_2015);
                    }
                  }
                  
                  if (string.IsNullOrEmpty(recodePath))
                  {
                    recodeVisible = ellemexApp.IsApplicationVisible(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_2014);
                    if (recodeVisible)
                    {
                      recodePath = Utils.GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_2014);
                    }
                  }

                  if (string.IsNullOrEmpty(recodePath))
                  {
                    recodeVisible = ellemexApp.IsApplicationVisible(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_2018);
                    if (recodeVisible)
                    {
                      recodePath = Utils.GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_2018);
                    }
                  }

                  if (string.IsNullOrEmpty(recodePath))
                  {
                    recodeVisible = ellemexApp.IsApplicationVisible(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_2013);
                    if (recodeVisible)
                    {
                      recodePath = Utils.GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_2013);
                    }
                  }

                  if (string.IsNullOrEmpty(recodePath))
                  {
                    recodeVisible = ellemexApp.IsApplicationVisible(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_2012);
                    if (recodeVisible)
                    {
                      recodePath = Utils.GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE_2012);
                    }
                  }

                  if (string.IsNullOrEmpty(recodePath))
                  {
                    recodeVisible = ellemexApp.IsApplicationVisible(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_VISION_8);
                    if (recodeVisible)
                    {
                      recodePath = Utils.GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_VISION_8);
                    }
                  }

                  if (string.IsNullOrEmpty(recodePath))
                  {
                    recodeVisible = ellemexApp.IsApplicationVisible(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_VISION_7);
                    if (recodeVisible)
                    {
                      recodePath = Utils.GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_VISION_7);
                    }
                  }

                  if (string.IsNullOrEmpty(recodePath))
                  {
                    // As a last resort, CheckAndDisplayApplication is given the main window
                    // handle, unlike the earlier probes. Its result decides whether the generic
                    // id's path is looked up.
                    recodeVisible = ellemexApp.CheckAndDisplayApplication(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE, App.Current.MainWindowHandle);
                    if (recodeVisible)
                    {
                      recodePath = Utils.GetEllemexApplicationPath(Ellemex.License.EllemexApplicationId.ELLEMEX_APPLICATION_RECODE);
                    }
                  }
                }

                // Nothing happens unless the last probe reported visible. If it did but no path
                // was found, the not-installed message is shown instead of a launch.
                if (recodeVisible)
                {
                  if (string.IsNullOrEmpty(recodePath))
                  {
                    D2DMessageBox.ShowClose(StringLoader.LoadString("idsErrRecodeNotInstall"), false);
                    return;
                  }

                  // Tracking events form a three-level hierarchy: each call's third argument
                  // repeats its parent level's second argument, e.g. Level 2 "Rip from BD" sits
                  // under Level 1 "Rip from video disc".
                  if (vm.SourceType == SourceType.Audio)
                  {
                    GAnalyticsHelper.Instance.TrackEvent("Level 1", "Rip from Audio CD", "General", "Start screen");
                  }

                  if (vm.SourceType == SourceType.HDVD)
                  {
                    GAnalyticsHelper.Instance.TrackEvent("Level 1", "Rip from video disc", "General", "Start screen");
                    GAnalyticsHelper.Instance.TrackEvent("Level 2", "Rip from AVCHD", "Rip from video disc", "Start screen");
                  }

                  if (vm.SourceType == SourceType.BD)
                  {
                    GAnalyticsHelper.Instance.TrackEvent("Level 1", "Rip from video disc", "General", "Start screen");
                    GAnalyticsHelper.Instance.TrackEvent("Level 2", "Rip from BD", "Rip from video disc", "Start screen");
                  }

                  if (vm.SourceType == SourceType.DVD)
                  {
                    GAnalyticsHelper.Instance.TrackEvent("Level 1", "Rip from video disc", "General", "Start screen");
                    GAnalyticsHelper.Instance.TrackEvent("Level 2", "Rip from DVD-Video", "Rip from video disc", "Start screen");
                  }

                  // These two events are sent for every source type that reaches the launch.
                  GAnalyticsHelper.Instance.TrackEvent("Level 1", "Rip disc to", "General", "Start screen");
                  GAnalyticsHelper.Instance.TrackEvent("Level 2", "Rip disc to Ellemex Recode", "Rip disc to", "Start screen");

                  if (vm.SourceType == SourceType.Audio)
                  {
                    GAnalyticsHelper.Instance.TrackEvent("Level 3", "Rip disc to audio to Ellemex Recode", "Rip disc to Ellemex Recode", "Start screen");
                  }
                  else
                  {
                    GAnalyticsHelper.Instance.TrackEvent("Level 3", "Rip disc to video to Ellemex Recode", "Rip disc to Ellemex Recode", "Start screen");
                  }

                  // Launching ends with this application being shut down, so no selection update
                  // follows.
                  CreateInfoAndLaunch(recodePath, vm.SourceType, vm.SourceDir);
                }
              }
            }
          }
          else
          {
            // Non-Recode items are selected here on press, and MouseLeftButtonUp then copies that
            // selection into the view model.
            this.AllDestDeviceList.SelectedItem = item.Content;
            (this.DataContext as Disc2Device.Disc2DeviceVM).SelectedRecentDeviceIndex = -1;
            (this.DataContext as Disc2Device.Disc2DeviceVM).ReportPropertyChanged("SelectedRecentDeviceIndex");
          }
        }
      }
    }
  }
}
