/*
 * Start page user control backed by a PageStartViewModel. Each time it loads, it copies the
 * recent-projects visibility setting into the view model and queues a play-button state query. If
 * no banner has been shown yet and the branding limitation allows it, a background worker fetches
 * a JSON settings document, downloads the banner image into the app data folder and keeps the link
 * URL. Switching to this page reads the original start-page type from the native page handler,
 * then picks the menu content and guide state from it. The recent-projects list hides any items
 * that do not fit its height.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using SelleVan.Common;
using SelleVan.EditingUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using SelleVan.NVResources;
using Ellemex.License;

namespace SelleVan
{
	/// <summary>
	/// Interaction logic for PageStart.xaml
	/// </summary>
	public partial class PageStart : UserControl
	{
		/// <summary>
		/// Set only after the image file and the link URL are both present, so every Loaded retries
		/// the download until one succeeds.
		/// </summary>
		bool _advImageDownloaded = false;
		/// <summary>
		/// Written by DoWork on the worker thread and read on the UI thread; while it is empty, no
		/// banner is shown and clicks do nothing.
		/// </summary>
		string _advURL = "";

		public PageStart()
		{
			InitializeComponent();
			AppSolution.GetEvent<NotifySwitchPageEvent>().Subscribe(OnSwitchPage);
			DataContext = new PageStartViewModel();

		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			(DataContext as PageStartViewModel).IsRecentProjectsVisible = AppSolution.Configuration.Projects.IsRecentProjectsVisible;
			
			// refresh play button state
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
				new Action(() =>
					{
						// Passes 1 here and 0 on unload; queued at ContextIdle so it runs after
						// the dispatcher's higher-priority pending work.
						AMCMethods.CommandHandler(AMCCommandId.CanExecuteQueryWithCurrentTimeline, (IntPtr)1, IntPtr.Zero);
					}));

			if( !_advImageDownloaded )
			{
				DownLoadStickImage();
			}
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			// refresh play button state
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
				new Action(() =>
					{
						AMCMethods.CommandHandler(AMCCommandId.CanExecuteQueryWithCurrentTimeline, (IntPtr)0, IntPtr.Zero);
					}));
		}

		public PageId PageId
		{
			get { return PageId.StartPage; }
		}

		void DownLoadStickImage()
		{
			// The download runs only when the limitation value is exactly 1; any other value
			// leaves the banner hidden.
			if( LicenseHelper.GetLimitation( LicenseLimitationId.OemBranding, false, false ) != 1 )
				return;

			// These handlers are detached again in RunWorkerCompleted once the run ends.
			BackgroundWorker worker = new BackgroundWorker();
			worker.RunWorkerCompleted += RunWorkerCompleted;
			worker.DoWork += DoWork;
			worker.RunWorkerAsync();
		}

		private void DoWork( object sender, DoWorkEventArgs e )
		{
			e.Result = false;
			try
			{
				// The old image is removed first, so the completion check only finds a file that
				// this run downloaded.
				if( File.Exists( StickImagePath() ) )
				{
					File.Delete( StickImagePath() );
				}

				ServicePointManager.Expect100Continue = true;
				// ServicePointManager settings apply to the whole process, not just this client.
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

				using( WebClient webClient = new WebClient() )
				{
					var json = webClient.DownloadString("https://login.vendor.example/api/setting/application");
					if( !string.IsNullOrEmpty( json ) )
					{
						var settings = new JsonSerializerSettings
						{
							DateParseHandling = DateParseHandling.None,
						};
						JObject j_obj = JsonConvert.DeserializeObject<JObject>( json, settings );
						// A missing key is traced; a key with an empty value skips the download
						// without a trace.
						if( j_obj["restick_image"] != null )
						{
							var imageUrl = j_obj["restick_image"].ToString();
							if( !string.IsNullOrEmpty( imageUrl ) )
							{
								webClient.DownloadFile( new System.Uri( imageUrl ), StickImagePath() );
							}
						}
						else
						{
							NVTrace.TraceOutput( "restick_image is null" );
						}

						if( j_obj["restick_url"] != null )
						{
							// A missing key leaves any URL kept from an earlier run in place.
							_advURL = j_obj["restick_url"].ToString();
						}
						else
						{
							NVTrace.TraceOutput( "restick_url is null" );
						}
					}
				}
			  
			}
			catch (Exception ex)
			{
				NVTrace.ExceptionOutput(ex);
				// Removes a partly written file so that RunWorkerCompleted does not show it.
				if( File.Exists( StickImagePath() ) )
				{
					File.Delete( StickImagePath() );
				}

				return;
			}

			e.Result = true;
		}
		private string StickImagePath()
		{
			return  System.IO.Path.Combine(AppData.AppDataFolder, "startpage_adv.png");
		}

		private void RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
				new Action(() =>
					{
						// The banner needs both the file and the URL; if either is missing, it
						// stays hidden and the flag stays false.
						if( File.Exists( StickImagePath() ) && !string.IsNullOrEmpty( _advURL ) )
						{
							_advImageDownloaded = true;
							stickImage.Visibility = Visibility.Visible;
							stickImage.Source = new BitmapImage( new System.Uri( StickImagePath() ) );
						}
					}
				) );

			BackgroundWorker backgroundWorker = sender as BackgroundWorker;
			if (backgroundWorker != null)
			{
				// Unhooks the handlers so the finished worker keeps no references to this control.
				backgroundWorker.RunWorkerCompleted -= RunWorkerCompleted;
				backgroundWorker.DoWork -= DoWork;
			}
		}
		private void OnSwitchPage(NotifySwitchPageEventArgs args)
		{
			if (args.NewPage == (int) PageId)
			{
				int none = 0;
				string empty = "";
				// The menu choice comes from the native handler's original type, not from the
				// event arguments.
				var originalType = (StartPageType)AMCMethods.PageHandler(AMCPageCmdId.GetOriginalStartPageType, IntPtr.Zero, IntPtr.Zero);
				SelectPageContent(originalType);

                // Only these two types select a guide state; the other types leave the guide
                // unchanged.
                if (originalType == StartPageType.EditContinueMenu)
				{
					EllemexGuideHelper.Instance.Select((int) EllemexGuideHelper.GuideSection.StartPage,
						none, none,
						none,
						(int) EllemexGuideHelper.StartPageScreenGuideState.ViewEditContinueWithProject,
						none, empty, empty);
				}
                else if(originalType == StartPageType.NormalMenu)
                {
					EllemexGuideHelper.Instance.Select((int) EllemexGuideHelper.GuideSection.StartPage,
						none, none,
						none,
						(int)EllemexGuideHelper.StartPageScreenGuideState.ViewStartPage,
						none, empty, empty);
                }

                // Only the normal menu clears the project flag and tells the view model the page
                // is active.
                if(originalType == StartPageType.NormalMenu)
                {
                    TimelineSetting.IsProject = false;
                    ((PageStartViewModel)DataContext).PageActived();
                }
			}
		}

		public void ResetStartMenu()
		{
			SelectPageContent(StartPageType.NormalMenu);
		}

		public void SetProjectName(string projectName)
		{
			(DataContext as PageStartViewModel).ProjectName = $"{Strings.PreProjectName} {projectName}";
			(DataContext as PageStartViewModel).UpdateMenuStatus();
		}
		private void SelectPageContent(StartPageType type)
		{
			// Index 1 is where the switch below adds a PageInBetween, so removing it first stops
			// panels from stacking on repeated calls.
			NormalMenuContainer.Visibility = Visibility.Hidden;
			if (MenuContainer.Children.Count > 1)
				MenuContainer.Children.RemoveAt(1);

			PageStartViewModel viewModel = DataContext as PageStartViewModel;
			viewModel.SetMenuState(type);

			// The four edit-new types show a PageInBetween that shares this view model; every
			// other type shows the normal menu.
			switch (type)
			{
				case StartPageType.EditNewMenu:
				case StartPageType.EditCaptureNewMenu:
				case StartPageType.EditExplorerMenu:
				case StartPageType.EditShootingNewMenu:
					MenuContainer.Children.Add(new PageInBetween { DataContext = viewModel });
					break;
				case StartPageType.EditContinueMenu:
				case StartPageType.NormalMenu:
				default:
					NormalMenuContainer.Visibility = Visibility.Visible;
					break;
			}
		}

		private void GetCompleteContentButton_Click(object sender, RoutedEventArgs e)
		{
			EllemexSolution.DownloadContent(WebLinkId.DownloadEllemexExpressContent);
		}

		private void RecentProjectButton_Click(object sender, RoutedEventArgs e)
		{
			IRecentProject recentProject = (sender as Control).DataContext as IRecentProject;
			if (recentProject == null)
				return;
			SingletonObject<RecentProjectsManager>.Instance.OpenProject(recentProject);
		}

		private void RemoveProjectButton_Click(object sender, RoutedEventArgs e)
		{
			IRecentProject recentProject = (sender as Control).DataContext as IRecentProject;
			if (recentProject == null)
				return;
			SingletonObject<RecentProjectsManager>.Instance.RemoveProject(recentProject);
		}

		private void Button_MouseEnter(object sender, MouseEventArgs e)
		{
			RecentProjectListBox.UnselectAll();
		}

		private void Page_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if ((DataContext as PageStartViewModel).IsRecentProjectsVisible)
				RecentProjectListBox.UnselectAll();
		}

		private void RecentProjectListBox_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			InvalidateRecentProjectListBox();
		}

		private void Projects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			InvalidateRecentProjectListBox();
		}

		private void InvalidateRecentProjectListBox()
		{
			// Deferred so that ActualHeight and the item containers reflect the latest layout.
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
			{
				var height = RecentProjectListBox.ActualHeight;
				int count = RecentProjectListBox.Items.Count;
				for (int i = 0; i < count; i++)
				{
					var itemContainer = RecentProjectListBox.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
					if (itemContainer != null)
					{
						// Example: a height of 200 with 60-pixel items keeps items 0 to 2 (bottoms
						// at 60, 120 and 180) visible, hides item 3 (240 > 200), and stops there,
						// leaving the later items as they were.
						if ((i + 1) * itemContainer.ActualHeight > height)
						{
							itemContainer.Visibility = Visibility.Hidden;
							break;
						}
						itemContainer.Visibility = Visibility.Visible;
					}
				}
			}));
		}

		private void RecentProjectListBox_Loaded(object sender, RoutedEventArgs e)
		{
			// Subscribed on load and removed on unload so the singleton's collection does not hold
			// this control.
			SingletonObject<RecentProjectsManager>.Instance.Projects.CollectionChanged += Projects_CollectionChanged;
			InvalidateRecentProjectListBox();
		}

		private void RecentProjectListBox_Unloaded(object sender, RoutedEventArgs e)
		{
			SingletonObject<RecentProjectsManager>.Instance.Projects.CollectionChanged -= Projects_CollectionChanged;
		}

		private void stickImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if( !string.IsNullOrEmpty( _advURL ) )
			{
				// The vlang suffix is added only when one is found; the URL opens only if it is an
				// absolute http or https address, but the tracking event fires either way.
				string vlang = VlangHelper.GetVLang(App.Current.UICulture.ToString());
				string ending_url = _advURL;
				if( !string.IsNullOrEmpty( vlang ) )
				{
					ending_url = ending_url + "/?vlang="+vlang;
				}
				Uri advUri;
				if( Uri.TryCreate( ending_url, UriKind.Absolute, out advUri ) && ( advUri.Scheme == Uri.UriSchemeHttp || advUri.Scheme == Uri.UriSchemeHttps ) )
				{
					Process.Start( ending_url );
				}
				GAnalyticsHelper.Instance.TrackEvent("Level 1", "Ellemex recode stick link click", "General", "Home screen");
			}
		}

		private void MoreTemplateButton_Click(object sender, RoutedEventArgs e)
		{
			// Only the major part is used, e.g. "5.2.1" gives "G5"; a malformed version string
			// makes the Version constructor throw.
			Version version = new Version(App.Current.Version);
			Process.Start("https://creative.vendor.example/video-template/?utm_source=videoapp&utm_medium=G" + version.Major.ToString());
		}
	}
}
