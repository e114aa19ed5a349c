/*
 * Static service hub for the application. It provides settings and a logger that are created on
 * first use, and a set of named background dispatchers, each running on its own thread and created
 * on first read through CreateDispatcher. It also moves the main window's single content slot
 * between views, keeping a back stack. setMainView pushes the shown view before replacing it;
 * goBackView pops one level and disposes the view it leaves; goBackBegining empties the stack and
 * shows the first view pushed. All the navigation methods assume Application.Current.MainWindow is
 * a MainWindow.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;
using Ellemex.Duplicate;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Automation.Peers;
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Views;
using Microsoft.VisualBasic;

namespace Ellemex.Duplicate
{
    public sealed class Locator
	{
		/// <summary>
		/// Set by the first read of Options and kept for the rest of the process.
		/// </summary>
		private static Options options;
		private static Logger logger;

        private static Dispatcher licenseCheckDispatcher;
		
        private static Dispatcher thumbnailDispatcher;
        private static Dispatcher videoThumbnailDispatcher;

        private static Dispatcher folderDetectDispatcher;

        private static Dispatcher exifDispatcher;
        private static Dispatcher engineDispatcher;
        private static Dispatcher metaDataDispatcher;
        private static Dispatcher uiDispatcher;

        /// <summary>
        /// Plain static flag with no locking; readers and writers share it across threads as is.
        /// </summary>
        public static bool IsDeletingInProgressing = false;

		/// <summary>
		/// The first read loads the config file, or creates and saves defaults; later reads return
		/// that same instance.
		/// </summary>
		public static Options Options
		{
			get
			{
				if (options == null)
				{
					options = Options.Load();
				}
				return options;
			}
		}

		public static Logger Logger
		{
			get
			{
				if (logger == null)
				{
					logger = new Logger();
				}
				return logger;
			}
		}

        /// <summary>
        /// The first read starts a dedicated background thread for this dispatcher. The setter lets
        /// a caller swap the dispatcher, and assigning null makes the next read create a new
        /// thread.
        /// </summary>
        public static Dispatcher LicenseCheckDispatcher
        {
            get
            {
                if (licenseCheckDispatcher == null)
                    licenseCheckDispatcher = CreateDispatcher("LicenseCheckDispatcher");
                return licenseCheckDispatcher;
            }
            set { licenseCheckDispatcher = value; }
        }
		
        /// <summary>
        /// Same lazy pattern as the other dispatcher properties, with its own thread so slow
        /// thumbnail work does not hold up the other queues.
        /// </summary>
        public static Dispatcher ThumbnailDispatcher
        {
            get
            {
                if (thumbnailDispatcher == null)
                    thumbnailDispatcher = CreateDispatcher("ThumbnailDispatcher");
                return thumbnailDispatcher;
            }
            set { thumbnailDispatcher = value; }
        }

        /// <summary>
        /// Video thumbnail dispatcher.
        /// Note: All dispatchers should be unique to avoid blocking each other.
        /// </summary>
        public static Dispatcher VideoThumbnailDispatcher
        {
            get
            {
                if (videoThumbnailDispatcher == null)
                    videoThumbnailDispatcher = CreateDispatcher("VideoThumbnailDispatcher");
                return videoThumbnailDispatcher;
            }
            set { videoThumbnailDispatcher = value; }
        }

        public static Dispatcher FolderDetectDispatcher
        {
            get
            {
                if (folderDetectDispatcher == null)
                    folderDetectDispatcher = CreateDispatcher("FolderDetectDispatcher");
                return folderDetectDispatcher;
            }
            set { folderDetectDispatcher = value; }
        }

        public static Dispatcher ExifDispatcher  
        {
            get
            {
                if (exifDispatcher == null)
                    exifDispatcher = CreateDispatcher("ExifDispatcher");
                return exifDispatcher;
            }
            set { exifDispatcher = value; }
        }

        public static Dispatcher EngineDispatcher
        {
            get
            {
                if (engineDispatcher == null)
                    engineDispatcher = CreateDispatcher("EngineDispatcher");
                return engineDispatcher;
            }
            set { engineDispatcher = value; }
        }

        public static Dispatcher MetaDataDispatcher
        {
            get
            {
                if (metaDataDispatcher == null)
                    metaDataDispatcher = CreateDispatcher("MetaDataDispatcher");
                return metaDataDispatcher;
            }
            set { metaDataDispatcher = value; }
        }

        /// <summary>
        /// Re-read from Application.Current on every access. When no application exists, it returns
        /// the last dispatcher it cached, or null if it never saw one.
        /// </summary>
        public static Dispatcher UIDispatcher
        {
            get
            {
                var app = System.Windows.Application.Current;
                if (app != null)
                    uiDispatcher = app.Dispatcher;
                return uiDispatcher;
            }
        }
        /// <summary>
        /// Views replaced by setMainView, with the most recently replaced view on top.
        /// </summary>
        private static Stack<UIElement> viewStack = new Stack<UIElement>();
        /// <summary>
        /// Stays empty until GetLocalizedString sets its Source on first use.
        /// </summary>
        private static ResourceDictionary _resources = new ResourceDictionary();

        /// <summary>
        /// Copies each flag onto the matching MainWindow property; there is no null check if the
        /// main window is of another type.
        /// </summary>
        public static void SetTitleBar(bool isShow,string title, bool isShowBack,bool isShowRefreshButton, bool isZoomVisible, bool isZooming,int thumbnailSize,bool isShowOption, bool isShowSimilarSettingCombox, bool isShowViewTypeChangeButton)
        {
            MainWindow win = System.Windows.Application.Current.MainWindow as MainWindow;
            win.ViewTitle = title;
            win.IsShowTitleBar = isShow;
            win.IsShowBackButton = isShowBack;
            win.IsShowRefreshButton = isShowRefreshButton;
            win.IsZoomVisible = isZoomVisible;
            win.IsZooming = isZooming;
            win.IsShowOptionButton = isShowOption;
            win.IsShowSimilarSettingCombox = isShowSimilarSettingCombox;
            win.IsShowViewTypeChangeButton = isShowViewTypeChangeButton;
        }

        public static Views.ViewType CurrentViewType { get; set; }
        /// <summary>
        /// The view on screen, if any, is pushed so goBackView can return to it. FolderDetailView
        /// gets a minimum thumbnail size of 101, and every other view gets 190. CurrentViewType
        /// changes only when the new view implements IViewCommon; otherwise it keeps its old value.
        /// </summary>
        public static void setMainView(UIElement view)
        {
            MainWindow win = System.Windows.Application.Current.MainWindow as MainWindow;
            if (win.mainViewBorder.Child != null)
            {
                viewStack.Push(win.mainViewBorder.Child);
            }
            win.mainViewBorder.Child = view;

            if (view is FolderDetailView)
            {
                win.MinThumbnailSize = 101;
            }
            else
            {
                win.MinThumbnailSize = 190;
            }

            IViewCommon viewCommon = view as IViewCommon;
            if (viewCommon != null)
            {
                CurrentViewType = viewCommon.CurrentViewType;
            }
        }

        public static UIElement GetCurrentView()
        {
            MainWindow win = System.Windows.Application.Current.MainWindow as MainWindow;
            return win.mainViewBorder.Child;
        }

        /// <summary>
        /// A Stack enumerates from the top, so this finds the most recently pushed HomeView. The
        /// view on screen is not on the stack and is not checked. It returns null if no HomeView
        /// was pushed.
        /// </summary>
        public static HomeView GetHomeView()
        {
            UIElement homeView = viewStack.FirstOrDefault(view => view is HomeView);
            if (homeView != null)
            {
                return homeView as HomeView;
            }
            return null;
        }

        /// <summary>
        /// Peeks at the view goBackView would show, without popping it; returns null on an empty
        /// stack.
        /// </summary>
        public static UIElement GetPreviousView()
        {
            return viewStack.FirstOrDefault();
        }

        /// <summary>
        /// Does nothing on an empty stack. The view being left is disposed before the swap. The
        /// IViewCommon check runs only after the popped view is already on screen, so an exception
        /// leaves that view displayed.
        /// </summary>
        public static void goBackView()
        {
            if (viewStack.Count > 0)
            {
                MainWindow win = System.Windows.Application.Current.MainWindow as MainWindow;

                UIElement popEL = viewStack.Pop();
                UIElement currentEl = win.mainViewBorder.Child;
                if (currentEl is IDisposable)
                {
                    (currentEl as IDisposable).Dispose();
                }
                win.mainViewBorder.Child = popEL;

                IViewCommon viewcommon = popEL as IViewCommon;
                if (!(popEL is IViewCommon))
                {
                    throw new Exception("view must implementation IViewCommon");
                }
                CurrentViewType = viewcommon.CurrentViewType;
            }
        }

        /// <summary>
        /// Pops every entry and shows only the last one popped, which is the first view ever
        /// pushed. Example: with Home at the bottom, then List, then Detail, it pops Detail, List
        /// and Home, and shows Home. Neither the views in between nor the view on screen is
        /// disposed. A non-IViewCommon entry throws partway through, leaving the stack partly
        /// emptied. An empty stack returns without changing the screen.
        /// </summary>
        public static void goBackBegining()
        {
            UIElement view = null;
            IViewCommon viewCommon = null;
            while (viewStack.Count > 0)
            {
                view = null;
                viewCommon = null;
                view = viewStack.Pop();
                viewCommon = view as IViewCommon;
                if (viewCommon == null)
                {
                    throw new Exception("view must implementation IViewCommon");
                }

                // While more entries remain, clear the locals, so after the loop they hold only
                // the bottom entry.
                if (viewStack.Count > 0)
                {
                    view = null;
                    viewCommon = null;
                }
            }
            if (view == null || viewCommon == null)
            {
                return;
            }
            MainWindow win = System.Windows.Application.Current.MainWindow as MainWindow;
            win.mainViewBorder.Child = view;

            IViewCommon viewcommon = view as IViewCommon;
            if (viewcommon != null)
            {
                CurrentViewType = viewcommon.CurrentViewType;
            }
        }

        /// <summary>
        /// Loads the string dictionary on the first call. A missing key is logged and the key
        /// itself is returned, so the UI shows the key rather than nothing. A resource that is not
        /// a string gives null.
        /// </summary>
        public static String GetLocalizedString(String key)
        {
            if (_resources.Source == null)
            {
                _resources.Source = new Uri("pack://application:,,,/Duplicate;component/Resources/NDMStrings.xaml");
            }
            Object o = _resources[key];
            if (o != null)
            {
                return o as String;
            }
            Logger.WriteLine("Invalid resource key: " + key);
            return key; 		 
        }

        /// <summary>
        /// Starts a background MTA thread that runs its own dispatcher loop. Reading
        /// Dispatcher.CurrentDispatcher on that thread creates the dispatcher. Invoke from the
        /// owning thread runs inline and signals the event, so the caller blocks until the
        /// dispatcher exists. Because the thread is a background thread, it does not keep the
        /// process alive.
        /// </summary>
        public static Dispatcher CreateDispatcher(string name)
        {
            var reset = new ManualResetEvent(false);
            Thread thread = new Thread(delegate()
            {
                Dispatcher.CurrentDispatcher.UnhandledException += Dispatcher_UnhandledException;
                Dispatcher.CurrentDispatcher.Invoke(new Action(() => { reset.Set(); }));
                try
                {
                    Dispatcher.Run();
                }
                catch (Exception ex)
                {
                    // An exception that escapes the dispatcher loop itself is logged and rethrown,
                    // which ends the thread.
                    Logger.WriteException(ex);
                    throw ex;
                }
            })
            {
                Name = name,
                IsBackground = true
            };
            thread.SetApartmentState(ApartmentState.MTA);
            thread.Start();
            // Without this wait, Dispatcher.FromThread could run before the new thread has created
            // its dispatcher.
            reset.WaitOne();
            return Dispatcher.FromThread(thread);
        }

        /// <summary>
        /// Marking the exception handled logs a failed work item and keeps the dispatcher loop
        /// running for later work.
        /// </summary>
        static void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.WriteException(e.Exception);
            e.Handled = true;
        }
	}
}
