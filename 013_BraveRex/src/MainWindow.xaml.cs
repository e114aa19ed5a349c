/*
 * Main window of a WPF photo-tagging tool. Folders and files come from the picker, the command
 * line or a named-pipe message. A thread-pool worker enumerates supported images, reader threads
 * open them into a shared bounded queue, and a detection loop drains that queue through the scene
 * and face engines and then the text engine, recording results per file path. When detection ends,
 * DetectFinish rebuilds the tag tree from template tags, attaches each file to its matching tags
 * and their ancestors, and switches to the tag view. In that view, checked tags can be copied to
 * folders, or written into or removed from JPEG keywords, on a background thread behind a polled
 * progress dialog. The queue is guarded by tagFileLock, and values bound to the UI are mostly set
 * through the dispatcher.
 */
using AITagMetadata;
using Microsoft.Win32;
using BraveRex.Helper;
using Ellemex.License;
using BraveRex.Controls;
using BraveRex.helper;
using BraveRex.Properties;
using BraveRex.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Xml;

namespace BraveRex;

public partial class MainWindow : Window, INotifyPropertyChanged
{
	/// <summary>
	/// Pairs a path with the engine handle returned by ImageScanner.OpenFile. Reader threads create
	/// these, the detection loops dequeue them, and the handle is released by FreeCurrentImage on
	/// the UI thread right after the image is drawn to the preview.
	/// </summary>
	public class DetectInfo
	{
		public string fileName { get; set; }

		public IntPtr fileHandle { get; set; }
	}

	private const int MAX_LIMITED_PHOTOS = 1000;

	private const int MAX_PATH = 260;

	private double lastPosition;

	/// <summary>
	/// Progress dialog shared by copy, save and remove. Each operation shows it modally, so only
	/// one is alive at a time; UpdateTimerProc, Dialog_Closing and the worker thread's cancel
	/// checks all read this same field.
	/// </summary>
	private ProgressDialog? dialog;

	/// <summary>
	/// Half-second timer that copies progress into the dialog's bar; Dialog_Closed stops it and
	/// drops the reference.
	/// </summary>
	private DispatcherTimer? updateTimer;

	/// <summary>
	/// Fraction from 0.0 to 1.0 written by the copy, save or remove thread as processed items
	/// divided by the total; when it reaches 1.0 the timer closes the dialog.
	/// </summary>
	private double progress;

	/// <summary>
	/// Set by UpdateTimerProc when progress reaches 1.0 so that Dialog_Closing no longer vetoes the
	/// close.
	/// </summary>
	private bool isFinished;

	private bool showPanel;

	/// <summary>
	/// Template tag tree loaded once at startup. Reset and DetectFinish rebuild the bound tags from
	/// it through SetAllTags, which creates new objects, so these templates never receive result
	/// files.
	/// </summary>
	private List<AITagBase> originalAITags = new List<AITagBase>();

	/// <summary>
	/// Number of reader threads started for the current pass. The detection loops and OnClosing
	/// compare it with finishThread to know when every reader has ended.
	/// </summary>
	private int threadCount;

	/// <summary>
	/// Incremented by each ReadImageThreadProc as its last step. A pass is over when the queue is
	/// empty and this equals threadCount; both are reset to zero at the start of each pass.
	/// </summary>
	private int finishThread;

	/// <summary>
	/// Hand-off queue between reader threads and the detection loop, kept to about 20 entries by
	/// the readers' back-pressure. Every enqueue, dequeue and count happens inside
	/// lock(tagFileLock).
	/// </summary>
	private Queue<DetectInfo> allFileHandles = new Queue<DetectInfo>();

	/// <summary>
	/// Wall-clock span of the scene and face pass measured from the start of Detect, so it also
	/// covers reader startup and engine initialisation; used only for the trace summary.
	/// </summary>
	private TimeSpan detectAITagTotalTime;

	private TimeSpan detectTextTotalTime;

	/// <summary>
	/// Time spent inside the scene engine call alone, summed over all images; detectFaceTime does
	/// the same for the face call.
	/// </summary>
	private TimeSpan detectTagTime;

	private TimeSpan detectFaceTime;

	/// <summary>
	/// True while the text pass is the one running. It selects the "1/2: " or "2/2: " prefix and
	/// the scene or text label in AnalyzingCurrentIndexString.
	/// </summary>
	private bool isDetectingText;

	/// <summary>
	/// Set when the user confirms closing the window during detection, so the finish steps that
	/// show the result dialog or save the XML result file are skipped.
	/// </summary>
	private bool isCloseApp;

	/// <summary>
	/// Images processed by the scene and face loop. It divides the time totals in the trace, which
	/// is why the averages are only logged when it is above zero; analyzeCountText plays the same
	/// role for the text pass.
	/// </summary>
	private int analyzeCount;

	private int analyzeCountText;

	/// <summary>
	/// True when the license check made before analysis fails; it turns on the photo-quota
	/// accounting shared with the image scanner.
	/// </summary>
	private bool isTrail;

	/// <summary>
	/// Remaining trial quota. It is passed by ref into the scanner while folders are enumerated,
	/// and afterwards 1000 minus this value is stored as the count of analyzed photos.
	/// </summary>
	private int leftPhotoNumbers;

	/// <summary>
	/// Per-user registry path that holds the last shown update version, the never-show flag for the
	/// save prompt and the trial photo counter.
	/// </summary>
	private const string AITagRegistryKey = "Software\\Ellemex\\BraveRex 2026\\";

	private const string KeyLastShowUpdateVersion = "LastShowUpdateVersion";

	/// <summary>
	/// Maps a file path to the engine's three best scene results, where Item1 is the match used for
	/// tagging. Only images whose top match passes the threshold are stored.
	/// </summary>
	private Dictionary<string, Tuple<Tag, Tag, Tag>> imageTags = new Dictionary<string, Tuple<Tag, Tag, Tag>>();

	/// <summary>
	/// Maps a file path to the text found in it; images where nothing was found are not stored.
	/// </summary>
	private Dictionary<string, List<TEXTRESULT>> imageTexts = new Dictionary<string, List<TEXTRESULT>>();

	/// <summary>
	/// Maps a file path to the number of faces found; only counts of one or more are stored.
	/// </summary>
	private Dictionary<string, int> faceTags = new Dictionary<string, int>();

	/// <summary>
	/// Bound tag tree shown in the view. Reset fills it with fresh template copies, and
	/// DetectFinish fills it with copies that carry the results.
	/// </summary>
	public ObservableCollection<AITagBase> tags = new ObservableCollection<AITagBase>();

	public ObservableCollection<AITag> textTags = new ObservableCollection<AITag>();

	private Screens screen = Screens.AddFolder;

	private bool fullScreen;

	/// <summary>
	/// Destination chosen in the last copy. The copy thread reads it to build one subfolder per
	/// tag.
	/// </summary>
	private string copyFileFolder = string.Empty;

	/// <summary>
	/// Becomes false after a detection that produced tags and true again after a save or remove.
	/// OnClosing offers to save while it is false.
	/// </summary>
	private bool isSaved = true;

	private bool detectFace;

	private bool detectText;

	private bool selectText;

	/// <summary>
	/// Face detector handle created on load and closed in OnClosed; it stays zero if the engine
	/// failed and load never reached its creation.
	/// </summary>
	private IntPtr faceFindHandle = IntPtr.Zero;

	/// <summary>
	/// Index passed to SetDetectLanguage for text detection; MainWindow_Loaded sets it to 0, 1 or 2
	/// from the default language.
	/// </summary>
	private int selectedLanguage;

	private ObservableCollection<ItemBase> selectedItems = new ObservableCollection<ItemBase>();

	private bool detectScene = true;

	/// <summary>
	/// Navigation deferred until the detection worker notices Abort, so the screen change and Reset
	/// run only after the worker stops using the shared lists. The worker calls it once and clears
	/// it.
	/// </summary>
	private Action? abortAction;

	private bool selectScene = true;

	private ObservableCollection<string> keys = new ObservableCollection<string>();

	private int analyzingCurrentIndex;

	private string? analyzingCurrentFile;

	private Tuple<Tag, Tag, Tag>? analyzingCurrentTag;

	private ImageSource? analyzingCurrentImage;

	private double analyzeProgress;

	private bool isScanningFiles;

	private AITagBase? selectedTag;

	/// <summary>
	/// Copy of the selection used by the launch button, kept because DetectFinish clears
	/// selectedItems.
	/// </summary>
	private List<ItemBase> foderForNMH = new List<ItemBase>();

	private bool isShowCheckBox;

	private bool isShowCheckBoxText;

	private bool isAllSelected;

	private bool isAllSelectedText;

	private bool isDetecting;

	private bool isShowCopyFilesButton;

	private bool isShowCopyFilesButtonText;

	private static readonly EllemexApplicationId EllemexAIPhotoTaggerAppId = EllemexApplicationId.EllemexApp_EllemexAIPhotoTagger2027;

	private bool isUpdateAvailable;

	/// <summary>
	/// False while a modal dialog opened by this window is up; ProcessArgs returns at once while it
	/// is false.
	/// </summary>
	private bool isOpenDialogFinish = true;

	/// <summary>
	/// License result cached once at first render and read through IsTransferToNMHLimited.
	/// </summary>
	private bool isTransferToNMHLimited;

	/// <summary>
	/// Background thread that runs ServerThread. Together with pipeServer it serves one request per
	/// connection and then starts a new listener.
	/// </summary>
	private Thread? serverPipe;

	private NamedPipeServerStream? pipeServer;

	/// <summary>
	/// True from the moment a client connects until the thread finishes. AbortServer only dials in
	/// to wake the waiting thread while it is false.
	/// </summary>
	private bool pipeConnected;

	private string sourcePath;

	private string desPath;

	private bool isShowDownload;

	private bool isShowUpdate;

	/// <summary>
	/// Cleared by AbortServer so the server thread does not start a new listener after the shutdown
	/// connection wakes it.
	/// </summary>
	private bool restartPipe = true;

	/// <summary>
	/// Paths found by enumeration, appended on the UI thread by AddImage. Detect later splits this
	/// list among the reader threads.
	/// </summary>
	private IList<string> allImages = new List<string>();

	private string indexImagesString = string.Empty;

	/// <summary>
	/// Lock for allFileHandles, shared with other code through TagFileLock.
	/// </summary>
	private object tagFileLock = new object();

	public IntPtr PreviewWindow { get; set; }

	/// <summary>
	/// Reports false in full screen even when the stored flag is true. The panel binding then
	/// hides, while the flag is kept for when full screen ends.
	/// </summary>
	public bool ShowPanel
	{
		get
		{
			return showPanel && !fullScreen;
		}
		set
		{
			if (showPanel != value)
			{
				showPanel = value;
				OnPropertyChanged("ShowPanel");
			}
		}
	}

	/// <summary>
	/// Moves the main content between spanning all three grid columns and sitting in the middle
	/// one. It then re-applies the stored panel flag, so the panel animates out when entering full
	/// screen and back when leaving it.
	/// </summary>
	public bool FullScreen
	{
		get
		{
			return fullScreen;
		}
		set
		{
			if (fullScreen != value)
			{
				fullScreen = value;
				if (fullScreen)
				{
					mainContet.SetValue(Grid.ColumnProperty, 0);
					mainContet.SetValue(Grid.ColumnSpanProperty, 3);
				}
				else
				{
					mainContet.SetValue(Grid.ColumnProperty, 1);
					mainContet.SetValue(Grid.ColumnSpanProperty, 1);
				}
				ShowTagPanel(showPanel);
				OnPropertyChanged("FullScreen", "SelectedTag");
			}
		}
	}

	public ObservableCollection<AITagBase> Tags => tags;

	public ObservableCollection<AITag> TextTags => textTags;

	/// <summary>
	/// Changing screen re-raises DetectBoth, SelectScene and SelectText, because their getters
	/// depend on whether the tag view is current. The folder, advertisement and second welcome
	/// screens also hide the tag panel.
	/// </summary>
	public Screens Screen
	{
		get
		{
			return screen;
		}
		set
		{
			if (screen != value)
			{
				screen = value;
				OnPropertyChanged("Screen", "DetectBoth", "SelectScene", "SelectText");
				if (screen == Screens.AddFolder || screen == Screens.B2BAdvertisement || screen == Screens.Welcome2)
				{
					ShowTagPanel(show: false);
				}
			}
		}
	}

	public ObservableCollection<ItemBase> SelectedItems
	{
		get
		{
			return selectedItems;
		}
		set
		{
			if (selectedItems != value)
			{
				selectedItems = value;
				OnPropertyChanged("SelectedItems", "HasSelectedItems");
			}
		}
	}

	public bool HasSelectedItems => selectedItems.Count > 0;

	public bool DetectBoth => false;

	/// <summary>
	/// After the change, if scene detection or text detection is still on, the view is reset to the
	/// scene list. If neither is on, the selection is left alone.
	/// </summary>
	public bool DetectScene
	{
		get
		{
			return detectScene;
		}
		set
		{
			if (detectScene != value)
			{
				detectScene = value;
				OnPropertyChanged("DetectScene", "DetectBoth");
				if (detectScene)
				{
					SelectScene = true;
					SelectText = false;
				}
				else if (detectText)
				{
					SelectScene = true;
					SelectText = false;
				}
			}
		}
	}

	/// <summary>
	/// Same view reset as DetectScene, keyed on face detection or text detection.
	/// </summary>
	public bool DetectFace
	{
		get
		{
			return detectFace;
		}
		set
		{
			if (detectFace != value)
			{
				detectFace = value;
				OnPropertyChanged("DetectFace", "DetectBoth");
				if (detectFace)
				{
					SelectScene = true;
					SelectText = false;
				}
				else if (detectText)
				{
					SelectScene = true;
					SelectText = false;
				}
			}
		}
	}

	/// <summary>
	/// Scene is checked before text, so turning text on or off resets the view to the scene list
	/// whenever either of the two remains enabled.
	/// </summary>
	public bool DetectText
	{
		get
		{
			return detectText;
		}
		set
		{
			if (detectText != value)
			{
				detectText = value;
				OnPropertyChanged("DetectText", "DetectBoth");
				if (detectScene)
				{
					SelectScene = true;
					SelectText = false;
				}
				else if (detectText)
				{
					SelectScene = true;
					SelectText = false;
				}
			}
		}
	}

	/// <summary>
	/// The getter is true on every screen except the tag view, where the stored flag decides.
	/// Setting it true, even when unchanged, selects the first tag that has a child with at least
	/// one file and marks that tag selected; with no tags it stops after the notification.
	/// </summary>
	public bool SelectScene
	{
		get
		{
			return selectScene || screen != Screens.TagsView;
		}
		set
		{
			if (selectScene != value)
			{
				selectScene = value;
				OnPropertyChanged("SelectScene", "IsShowCheckBox");
			}
			if (!selectScene || ThumbnailManage.IsNullOrEmpty(tags))
			{
				return;
			}
			SelectedTag = tags.FirstOrDefault((AITagBase tag) => tag.ChildTags.Any((AITag item) => item.Files.Count() > 0));
			if (SelectedTag != null)
			{
				SelectedTag.IsSelected = true;
			}
		}
	}

	/// <summary>
	/// The getter is true only in the tag view. Setting it true selects the first text tag when any
	/// text tags exist.
	/// </summary>
	public bool SelectText
	{
		get
		{
			return selectText && screen == Screens.TagsView;
		}
		set
		{
			if (selectText != value)
			{
				selectText = value;
				OnPropertyChanged("SelectText", "IsShowCheckBox");
			}
			if (selectText && !ThumbnailManage.IsNullOrEmpty(textTags))
			{
				SelectedTag = textTags.ElementAt(0);
			}
		}
	}

	public int SelectedLanguage
	{
		get
		{
			return selectedLanguage;
		}
		set
		{
			if (selectedLanguage != value)
			{
				selectedLanguage = value;
				OnPropertyChanged("SelectedLanguage");
			}
		}
	}

	public ObservableCollection<string> Keys => keys;

	public bool EnableBetaVersion => true;

	public List<ItemBase> FoderForNMH
	{
		get
		{
			return foderForNMH;
		}
		set
		{
			if (foderForNMH != value)
			{
				foderForNMH = value;
			}
		}
	}

	public bool Abort { get; set; }

	public int ImageCount => allImages.Count;

	public string IndexImagesString
	{
		get
		{
			return indexImagesString;
		}
		set
		{
			if (indexImagesString != value)
			{
				indexImagesString = value;
				OnPropertyChanged("IndexImagesString");
			}
		}
	}

	public int AnalyzingCurrentIndex
	{
		get
		{
			return analyzingCurrentIndex;
		}
		set
		{
			if (analyzingCurrentIndex != value)
			{
				analyzingCurrentIndex = value;
				OnPropertyChanged("AnalyzingCurrentIndex", "AnalyzingCurrentIndexString");
			}
		}
	}

	/// <summary>
	/// Builds the progress line from three parts. Example: scene and text both on, the text pass
	/// running, 5 of 40 images done gives "2/2: " plus the text-scanning label plus " 5/40". With a
	/// single mode the prefix is empty.
	/// </summary>
	public string AnalyzingCurrentIndexString
	{
		get
		{
			string stringFmt = ((detectScene && detectText) ? (isDetectingText ? "2/2: " : "1/2: ") : "");
			stringFmt += (isDetectingText ? Strings.IDS_SCANNING_TEXT_SUMMARY : Strings.IDS_SCANNING_SCENE_SUMMARY);
			stringFmt += " " + analyzingCurrentIndex + "/" + allImages.Count;
			return stringFmt;
		}
	}

	public string? AnalyzingCurrentFile
	{
		get
		{
			return analyzingCurrentFile;
		}
		set
		{
			if (analyzingCurrentFile != value)
			{
				analyzingCurrentFile = value;
				OnPropertyChanged("AnalyzingCurrentFile");
			}
		}
	}

	/// <summary>
	/// Write-only. Bindings read the formatted AnalyzingCurrentTagString instead, and the setter
	/// raises that name.
	/// </summary>
	public Tuple<Tag, Tag, Tag>? AnalyzingCurrentTag
	{
		set
		{
			if (analyzingCurrentTag != value)
			{
				analyzingCurrentTag = value;
				OnPropertyChanged("AnalyzingCurrentIndex", "AnalyzingCurrentTagString");
			}
		}
	}

	/// <summary>
	/// Fills the localized format with the display name and match score of all three results. It
	/// returns empty when no tag is set, as during the text pass.
	/// </summary>
	public string AnalyzingCurrentTagString
	{
		get
		{
			if (analyzingCurrentTag != null)
			{
				return string.Format(Strings.IDS_SCANNING_CURRENT, analyzingCurrentTag.Item1.DisplayName, analyzingCurrentTag.Item1.Match, analyzingCurrentTag.Item2.DisplayName, analyzingCurrentTag.Item2.Match, analyzingCurrentTag.Item3.DisplayName, analyzingCurrentTag.Item3.Match);
			}
			return "";
		}
	}

	public ImageSource? AnalyzingCurrentImage
	{
		get
		{
			return analyzingCurrentImage;
		}
		set
		{
			if (analyzingCurrentImage != value)
			{
				analyzingCurrentImage = value;
				OnPropertyChanged("AnalyzingCurrentImage");
			}
		}
	}

	public double AnalyzeProgress
	{
		get
		{
			return analyzeProgress;
		}
		set
		{
			if (analyzeProgress != value)
			{
				analyzeProgress = value;
				OnPropertyChanged("AnalyzeProgress");
			}
		}
	}

	public string CPUUsage { get; set; }

	public string CPUInformation { get; set; }

	public bool IsScanningFiles
	{
		get
		{
			return isScanningFiles;
		}
		set
		{
			if (isScanningFiles != value)
			{
				isScanningFiles = value;
				OnPropertyChanged("IsScanningFiles");
			}
		}
	}

	/// <summary>
	/// Each time a different tag is selected, its files are renumbered 1..n in their current order
	/// so the view can show positions. The method then notifies and sends an analytics event
	/// carrying the tag's name.
	/// </summary>
	public AITagBase? SelectedTag
	{
		get
		{
			return selectedTag;
		}
		set
		{
			if (selectedTag != value)
			{
				selectedTag = value;
				if (selectedTag != null)
				{
					int index = 1;
					if (selectedTag != null && selectedTag.Files != null)
					{
						foreach (TagFile file in selectedTag.Files)
						{
							file.Index = index++;
						}
					}
				}
				OnPropertyChanged("SelectedTag");
				if (selectedTag != null)
				{
					GAnalyticsHelper.TrackLevelOneEvent("View Tag screen", selectedTag.Name, "View tag");
				}
			}
		}
	}

	public object TagFileLock => tagFileLock;

	public string SelectAllButtonText
	{
		get
		{
			if (!IsAllSelected)
			{
				return Strings.IDS_SELECT_ALL;
			}
			return Strings.IDS_UNSELECT_ALL;
		}
	}

	public string SelectButtonText
	{
		get
		{
			if (!IsShowCheckBox)
			{
				return Strings.IDS_SELECT;
			}
			return Strings.IDS_CANCEL;
		}
	}

	/// <summary>
	/// Visible only when some scene, text or face result exists, no detection is running and
	/// checkboxes are shown. IsShowSelectButton makes the same test with the checkbox state
	/// inverted, so once results exist exactly one of the two buttons shows.
	/// </summary>
	public bool IsShowSelectAllButton
	{
		get
		{
			if (!ThumbnailManage.IsNullOrEmpty(imageTags) || !ThumbnailManage.IsNullOrEmpty(imageTexts) || !ThumbnailManage.IsNullOrEmpty(faceTags))
			{
				if (!isDetecting)
				{
					return IsShowCheckBox;
				}
				return false;
			}
			return false;
		}
	}

	public bool IsShowSelectButton
	{
		get
		{
			if (!ThumbnailManage.IsNullOrEmpty(imageTags) || !ThumbnailManage.IsNullOrEmpty(imageTexts) || !ThumbnailManage.IsNullOrEmpty(faceTags))
			{
				if (!isDetecting)
				{
					return !IsShowCheckBox;
				}
				return false;
			}
			return false;
		}
	}

	/// <summary>
	/// Keeps separate checkbox-mode flags for the scene list and the text list, and reads or writes
	/// whichever one SelectScene says is shown. Each branch raises its own set of dependent names.
	/// </summary>
	public bool IsShowCheckBox
	{
		get
		{
			if (SelectScene)
			{
				return isShowCheckBox;
			}
			return isShowCheckBoxText;
		}
		set
		{
			if (SelectScene)
			{
				if (isShowCheckBox != value)
				{
					isShowCheckBox = value;
					OnPropertyChanged("IsShowCheckBox", "IsShowSelectAllButton", "IsShowSelectButton", "SelectButtonText");
				}
			}
			else if (isShowCheckBoxText != value)
			{
				isShowCheckBoxText = value;
				OnPropertyChanged("IsShowCheckBox", "IsShowSelectAllButtonText", "IsShowSelectButtonText", "SelectButtonText2");
			}
		}
	}

	public bool IsAllSelected
	{
		get
		{
			return isAllSelected;
		}
		set
		{
			if (isAllSelected != value)
			{
				isAllSelected = value;
				OnPropertyChanged("IsAllSelected", "SelectAllButtonText");
			}
		}
	}

	public string SelectAllButtonText2
	{
		get
		{
			if (!IsAllSelectedText)
			{
				return Strings.IDS_SELECT_ALL;
			}
			return Strings.IDS_UNSELECT_ALL;
		}
	}

	public string SelectButtonText2
	{
		get
		{
			if (!IsShowCheckBox)
			{
				return Strings.IDS_SELECT;
			}
			return Strings.IDS_CANCEL;
		}
	}

	public bool IsShowSelectAllButtonText => !ThumbnailManage.IsNullOrEmpty(TextTags) && !isDetecting && IsShowCheckBox;

	public bool IsShowSelectButtonText => !ThumbnailManage.IsNullOrEmpty(TextTags) && !isDetecting && !IsShowCheckBox;

	public bool IsAllSelectedText
	{
		get
		{
			return isAllSelectedText;
		}
		set
		{
			if (isAllSelectedText != value)
			{
				isAllSelectedText = value;
				OnPropertyChanged("IsAllSelectedText", "SelectAllButtonText2");
			}
		}
	}

	/// <summary>
	/// Does not raise IsDetecting itself; it re-raises every button visibility and enable state
	/// that depends on it, for both lists.
	/// </summary>
	public bool IsDetecting
	{
		get
		{
			return isDetecting;
		}
		set
		{
			if (isDetecting != value)
			{
				isDetecting = value;
				OnPropertyChanged("IsShowSelectButton", "IsShowSelectAllButton", "ShowCopyFiles", "CanSaveTags");
				OnPropertyChanged("IsShowSelectButtonText", "IsShowSelectAllButtonText", "ShowCopyFilesText", "CanSaveTagsText");
			}
		}
	}

	/// <summary>
	/// True when no detection is running and at least one of the scene, text or face result maps is
	/// non-empty. CanSaveTags applies exactly the same test.
	/// </summary>
	public bool ShowCopyFiles
	{
		get
		{
			if (!IsDetecting)
			{
				if (ThumbnailManage.IsNullOrEmpty(imageTags) && ThumbnailManage.IsNullOrEmpty(imageTexts))
				{
					return !ThumbnailManage.IsNullOrEmpty(faceTags);
				}
				return true;
			}
			return false;
		}
	}

	public bool CanSaveTags
	{
		get
		{
			if (!IsDetecting)
			{
				if (ThumbnailManage.IsNullOrEmpty(imageTags) && ThumbnailManage.IsNullOrEmpty(imageTexts))
				{
					return !ThumbnailManage.IsNullOrEmpty(faceTags);
				}
				return true;
			}
			return false;
		}
	}

	public bool IsShowCopyFilesButton
	{
		get
		{
			return isShowCopyFilesButton;
		}
		set
		{
			if (isShowCopyFilesButton != value)
			{
				isShowCopyFilesButton = value;
				OnPropertyChanged("IsShowCopyFilesButton");
			}
		}
	}

	public bool ShowCopyFilesText => !IsDetecting && !ThumbnailManage.IsNullOrEmpty(textTags);

	public bool CanSaveTagsText => !IsDetecting && !ThumbnailManage.IsNullOrEmpty(textTags);

	public bool IsShowCopyFilesButtonText
	{
		get
		{
			return isShowCopyFilesButtonText;
		}
		set
		{
			if (isShowCopyFilesButtonText != value)
			{
				isShowCopyFilesButtonText = value;
				OnPropertyChanged("IsShowCopyFilesButtonText");
			}
		}
	}

	public bool IsZooming => false;

	/// <summary>
	/// Reports true only when an update was found and web links may be opened; IsShowDownload and
	/// IsShowUpdate gate their stored flags the same way.
	/// </summary>
	public bool IsUpdateAvailable
	{
		get
		{
			if (isUpdateAvailable)
			{
				return CanOpenExternalLink;
			}
			return false;
		}
		set
		{
			if (value != isUpdateAvailable)
			{
				isUpdateAvailable = value;
				OnPropertyChanged("IsUpdateAvailable");
			}
		}
	}

	public bool IsB2BAvailable => true;

	public bool CanOpenExternalLink => BraveRexHelper.CanOpenWebLink;

	/// <summary>
	/// Quoted argument string handed to the launcher when the user accepts an update; the numeric
	/// application id is inserted into it.
	/// </summary>
	private string EllemexStartArguments => "\"--ns-arguments={'type':'open', 'page':'update','appid':'" + (int)EllemexAIPhotoTaggerAppId + "'}\"";

	public string B2BStatus => Strings.IDS_B2B_OFF;

	public string B2BCode { get; set; }

	/// <summary>
	/// Evaluated on every read: true when the license check for this feature fails.
	/// IsCopyFolderLimited works the same way, while the transfer limit is cached once at first
	/// render.
	/// </summary>
	public bool IsSaveTagLimited => !TorsaLia.EllemexLicenseWrap.License_Check((int)EllemexAIPhotoTaggerAppId, 584);

	public bool IsCopyFolderLimited => !TorsaLia.EllemexLicenseWrap.License_Check((int)EllemexAIPhotoTaggerAppId, 585);

	public bool IsTransferToNMHLimited => isTransferToNMHLimited;

	public bool IsShowDownload
	{
		get
		{
			if (isShowDownload)
			{
				return CanOpenExternalLink;
			}
			return false;
		}
		set
		{
			if(isShowDownload != value)
			{
				isShowDownload = value;
			}
		}
	}

	public bool IsShowUpdate
	{
		get
		{
			if (isShowUpdate)
			{
				return CanOpenExternalLink;
			}
			return false;
		}
		set
		{
			if(isShowUpdate != value)
			{
				isShowUpdate = value;
			}
		}
	}

	public bool IsLicenseEnabled => true;

	public bool ShowSelectLanguage => false;

	public event PropertyChangedEventHandler? PropertyChanged;

	/// <summary>
	/// The window is its own data context, and every change reaches bindings through
	/// OnPropertyChanged. The title is the localized name, an optional branding string and the
	/// assembly version.
	/// </summary>
	public MainWindow()
	{
		DataContext = this;
		InitializeComponent();
		Loaded += MainWindow_Loaded;
		ThumbnailManage.ThumbnailExtracted += ThumbnailManage_ThumbnailExtracted;
		base.PreviewKeyDown += MainWindow_PreviewKeyDown;
		IsShowCopyFilesButton = IsShowCopyFiles();
		IsShowCopyFilesButtonText = IsShowCopyFiles();
		ContentRendered += MainWindow_ContentRendered;
		if (ThumbnailManage.IsNullOrEmpty(App.ApplicationBranding))
		{
			Title = Strings.IDS_APPLICATION_TITLE + "  " + Application.ResourceAssembly.GetName().Version.ToString();
		}
		else
		{
			Title = Strings.IDS_APPLICATION_TITLE + " " + App.ApplicationBranding + "  " + Application.ResourceAssembly.GetName().Version.ToString();
		}
	}

	/// <summary>
	/// Unsubscribes first so the check runs only on the first render. When web links are allowed,
	/// the app continues if the account is signed in and activated. If the account is not signed in
	/// but activated on a free or branded build, a sign-in dialog decides. Every other case shows
	/// the launcher message box and shuts down. Offline, only a missing activation shuts down. An
	/// app that survives these checks then runs a quiet update check.
	/// </summary>
	private void MainWindow_ContentRendered(object? sender, EventArgs e)
	{
		ContentRendered -= new EventHandler(MainWindow_ContentRendered);
		isTransferToNMHLimited = !TorsaLia.EllemexLicenseWrap.License_Check((int)EllemexAIPhotoTaggerAppId, 586);
		bool isActivated = TorsaLia.EllemexLicenseWrap.License_Check((int)EllemexAIPhotoTaggerAppId, -1);
		if (BraveRexHelper.CanOpenWebLink)
		{
			bool isFreeVersion = TorsaLia.EllemexLicenseWrap.License_IsFreeVersion((int)EllemexAIPhotoTaggerAppId);
			bool isEllemexIdSigned = TorsaLia.EllemexLicenseWrap.License_IsSignInEllemexAccount((int)EllemexAIPhotoTaggerAppId);
			bool brandingEnabled = false;
			// A branding check result of exactly 2 counts as branded; any other value leaves
			// branding off.
			if (TorsaLia.EllemexLicenseWrap.License_CheckBranding((int)EllemexAIPhotoTaggerAppId) == 2)
			{
				brandingEnabled = true;
			}
			if (!isEllemexIdSigned)
			{
				if (isActivated)
				{
					if (isFreeVersion || brandingEnabled)
					{
						// A true result from the sign-in dialog shuts the application down; any
						// other result lets startup continue to the update check.
						bool? dialogResult = new SignInFreeDialog(isFreeVersion, brandingEnabled){Owner = this}.ShowDialog();
						if (dialogResult == true)
						{
							Application.Current.Shutdown();
							return;
						}
					}
					else
					{
						new LaunchEllemexStartMessageBox{Owner = this}.ShowDialog();
						Application.Current.Shutdown();
						return;
					}
				}
				else
				{
					new LaunchEllemexStartMessageBox{Owner = this}.ShowDialog();
					Application.Current.Shutdown();
					return;
				}
			}
			else if (!isActivated)
			{
				new LaunchEllemexStartMessageBox{Owner = this}.ShowDialog();
				Application.Current.Shutdown();
				return;
			}
		}
		else if (!isActivated)
		{
			new LaunchEllemexStartMessageBox{Owner = this}.ShowDialog();
			Application.Current.Shutdown();
			return;
		}
		if (CanOpenExternalLink)
		{
			CheckAndShowNewVersionDetailInfoDialog(mustShowDialog: false);
		}
	}

	/// <summary>
	/// Queued on the license-check dispatcher so the window does not wait. The update check leaves
	/// its details in a temp XML file, which is read for the force flag, version and release note,
	/// then deleted. The dialog itself is created on the UI dispatcher.
	/// </summary>
	private void CheckAndShowNewVersionDetailInfoDialog(bool mustShowDialog)
	{
		BraveRexHelper.LicenseCheckDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
		{
			bool isMustUpdate = false;
			// isMustUpdate starts false and is only set later from the downloaded file's force
			// value, compared with "True" ignoring case.
			bool hasUpdate = TorsaLia.EllemexLicenseWrap.License_CheckUpdate((int)EllemexAIPhotoTaggerAppId, isMustUpdate);
			if (hasUpdate)
			{
				// Fixed path under the temp folder, built from the numeric application id. If the
				// file is absent, nothing else happens.
				string file = Path.Combine(Path.GetTempPath(), "Ellemex\\Update" + (int)EllemexAIPhotoTaggerAppId + "\\update.xml");
				if (File.Exists(file))
				{
					XMLFileHelper xmlFileHelper = new XMLFileHelper();
					xmlFileHelper.Load(file);
					string must = xmlFileHelper.ReadItemValue("force");
					if (!ThumbnailManage.IsNullOrEmpty(must))
					{
						isMustUpdate = string.Compare(must, bool.TrueString, StringComparison.OrdinalIgnoreCase) == 0;
					}
					string version = xmlFileHelper.ReadItemValue("version");
					string detailInfo = xmlFileHelper.ReadItemValue("releaseNote");
					bool isNeedUpdate = IsNeedUpdate(version, Application.ResourceAssembly.GetName().Version.ToString());
					if (hasUpdate && isNeedUpdate && !string.IsNullOrEmpty(version))
					{
						IsUpdateAvailable = true;
						bool showDialogNow = mustShowDialog | isMustUpdate;
						if (!showDialogNow)
						{
							string lastShowVersion = GetLastShowUpdateVersion();
							bool result = !version.Equals(lastShowVersion);
							if (result)
							{
								showDialogNow = result;
								SetLastShowUpdateVersion(version);
							}
						}
						if (showDialogNow)
						{
							// This code runs on the license dispatcher, so the dialog is posted to
							// the application's UI dispatcher. Accepting launches the updater with
							// the start arguments and shuts down.
							System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
							{
								NewVersionDetailInfoDialog newVersionDetailInfoDialog = new NewVersionDetailInfoDialog(version, detailInfo, isMustUpdate);
								bool? dialogResult = newVersionDetailInfoDialog.ShowDialog();
								if (dialogResult == true)
								{
									LaunchEllemexStartMessageBox.LaunchEllemexStart(EllemexStartArguments);
									System.Windows.Application.Current.Shutdown();
								}
							}));
						}
					}
					else
					{
						IsUpdateAvailable = false;
					}
					// The file is deleted once read, whether or not an update was found to be
					// newer.
					File.Delete(file);
				}
			}
		}));
	}

	/// <summary>
	/// Compares with System.Version, so each dotted part is compared as a number. Example: "2.10.0"
	/// against "2.9.5" is newer because 10 &gt; 9. An empty string on either side returns false.
	/// </summary>
	private bool IsNeedUpdate(string newVersion, string curVersion)
	{
		if (!ThumbnailManage.IsNullOrEmpty(newVersion) && !ThumbnailManage.IsNullOrEmpty(curVersion))
		{
			Version newVer = new Version(newVersion);
			Version curVer = new Version(curVersion);
			if (newVer > curVer)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// CreateSubKey opens or creates the key. A missing value gives null, which never equals a real
	/// version, so the first found version always counts as unseen. Any registry exception returns
	/// an empty string.
	/// </summary>
	public string GetLastShowUpdateVersion()
	{
		try
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AITagRegistryKey))
			{
				return key.GetValue(KeyLastShowUpdateVersion) as string;
			}
		}
		catch (Exception)
		{
		}
		return string.Empty;
	}

	/// <summary>
	/// Registry errors are swallowed; the next check then simply treats the version as not yet
	/// shown.
	/// </summary>
	public void SetLastShowUpdateVersion(string value)
	{
		try
		{
			using RegistryKey key = Registry.CurrentUser.CreateSubKey(AITagRegistryKey);
			key.SetValue(KeyLastShowUpdateVersion, value);
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Handles the launch command line: an exit request, an XML source/result pair handed to
	/// Analyze, or five arguments naming paths and a mode. It does nothing while a dialog from this
	/// window is open.
	/// </summary>
	private void ProcessArgs()
	{
		if (!isOpenDialogFinish)
		{
			return;
		}
		string[] args = Environment.GetCommandLineArgs();
		// Joined with '|', the separator the pipe message also uses, so both inputs are searched
		// the same way.
		string strArgs = string.Join("|", args);
		if (ThumbnailManage.IsNullOrEmpty(strArgs))
		{
			return;
		}
		if (strArgs.Contains("-exit"))
		{
			Application.Current.Shutdown();
			return;
		}
		int sourceIndex = strArgs.IndexOf("-source");
		int resultIndex = strArgs.IndexOf("-result");
		// The numbers count "-source" and "-result" (7 characters) plus one separator. Example:
		// "exe|-source|a.xml|-result|b.xml" has length 31 and resultIndex 18, so desPath starts at
		// 26 and is "b.xml". sourceIndex 4 gives a start of 12 and a length of 31-12-5-9 = 5,
		// which is "a.xml". The 9 is the length of "|-result|".
		if (sourceIndex >= 0 && resultIndex >= 0)
		{
			desPath = strArgs.Substring(resultIndex + 7 + 1, strArgs.Length - (resultIndex + 7 + 1));
			sourcePath = strArgs.Substring(sourceIndex + 7 + 1, strArgs.Length - (sourceIndex + 7 + 1) - desPath.Length - 9);
			XMLFileHelper xmlFileHelper = new XMLFileHelper();
			xmlFileHelper.Load(sourcePath);
			List<XMLNode> nodes = xmlFileHelper.ReadContent();
			if (!ThumbnailManage.IsNullOrEmpty(nodes))
			{
				// Thumbnail work is stopped and its provider released before analysis;
				// DetectFinish restarts it for the result files.
				ThumbnailManage.StopGetThumbnail = true;
				ThumbnailManage.CloseBuildThumbnailTask();
				ThumbnailManage.CloseBuildExifThumbnailTask();
				ThumbnailManage.CleanupThumbnialProvider();
				Analyze(nodes);
			}
			return;
		}
		// Otherwise exactly five arguments are expected: executable, "-path", the paths, "-mode"
		// and a mode digit; any other count ignores the command line.
		if (args.Count() != 5)
		{
			return;
		}
		bool isUnSupportedFile = false;
		List<string> items = new List<string>();
		if (string.Compare(args.ElementAt(1), "-path", StringComparison.OrdinalIgnoreCase) == 0)
		{
			string pathArg = args.ElementAt(2);
			if (!ThumbnailManage.IsNullOrEmpty(pathArg))
			{
				// Paths may be split by a real CRLF or by the literal four characters
				// backslash-r-backslash-n, so several can travel in one argument; empty entries
				// are dropped.
				string[] sepPath = new string[2] { "\r\n", "\\r\\n" };
				string[] paths = pathArg.Split(sepPath, StringSplitOptions.RemoveEmptyEntries);
				if (!ThumbnailManage.IsNullOrEmpty(paths))
				{
					foreach (string pathItem in paths)
					{
						// Existing files are kept only if the engine supports their type, and
						// existing folders are always kept. Paths that are neither are ignored
						// without a message.
						if (File.Exists(pathItem))
						{
							if (ImageScanner.Instance.IsSupported(pathItem))
							{
								items.Add(pathItem);
							}
							else
							{
								isUnSupportedFile = true;
							}
						}
						else if (Directory.Exists(pathItem))
						{
							items.Add(pathItem);
						}
					}
					// The unsupported-type message appears only when every given path was rejected
					// because of its type and no folder or supported file remained.
					if (items.Count() == 0 && isUnSupportedFile)
					{
						CommonMessageBox commonMessageBox = new CommonMessageBox(this, Strings.IDS_FILE_TYPE_NOT_SUPPORT, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
						commonMessageBox.ShowDialog();
						return;
					}
				}
				else
				{
					return;
				}
			}
		}
		else
		{
			return;
		}
		string mode = args.ElementAt(3);
		if (string.Compare(mode, "-mode", StringComparison.OrdinalIgnoreCase) == 0)
		{
			mode = args.ElementAt(4);
			// Mode 0 selects scene detection only and mode 1 text detection only; any other digit
			// ignores the command line.
			if (mode == "0")
			{
				DetectScene = true;
				DetectFace = false;
				DetectText = false;
			}
			else if (mode == "1")
			{
				DetectText = true;
				DetectFace = false;
				DetectScene = false;
			}
			else
			{
				return;
			}
		}
		else
		{
			return;
		}
		// Mode 0 adds the items and starts analysis at once, while mode 1 only fills the selection
		// and waits for the user.
		if (items.Count > 0)
		{
			if (mode == "0")
			{
				AddFolder(items);
				this.Select_Analyze(null, null);
			}
			else
			{
				AddFolder(items);
			}
		}
	}

	private void MainWindow_Loaded(object sender, RoutedEventArgs e)
	{
		// Centers on the primary screen and clamps to zero, so a window larger than the screen
		// keeps its top-left corner visible.
		base.Left = (SystemParameters.PrimaryScreenWidth - base.Width) / 2.0;
		if (base.Left < 0.0)
		{
			base.Left = 0.0;
		}
		base.Top = (SystemParameters.PrimaryScreenHeight - base.Height) / 2.0;
		if (base.Top < 0.0)
		{
			base.Top = 0.0;
		}
		WindowState = WindowState.Normal;
		// Maps the default language by its three-letter ISO name: ENG gives 0, DEU 1 and FRA 2.
		// Other languages leave the current value, and a null culture gives 0.
		CultureInfo nmhLang = RegistryHelper.GetDefaultEllemexLanguage();
		if (nmhLang != null)
		{
			if (string.Compare(nmhLang.ThreeLetterISOLanguageName, "ENG", StringComparison.OrdinalIgnoreCase) == 0)
			{
				SelectedLanguage = 0;
			}
			if (string.Compare(nmhLang.ThreeLetterISOLanguageName, "DEU", StringComparison.OrdinalIgnoreCase) == 0)
			{
				SelectedLanguage = 1;
			}
			if (string.Compare(nmhLang.ThreeLetterISOLanguageName, "FRA", StringComparison.OrdinalIgnoreCase) == 0)
			{
				SelectedLanguage = 2;
			}
		}
		else
		{
			SelectedLanguage = 0;
		}
		// Without a working engine nothing else can run, so a hardware message is shown and the
		// app shuts down before the pipe, tags or face detector are created.
		if (ImageScanner.Instance.CreateEngine())
		{
			StartAITagPipe();
			XMLFileHelper xmlFileHelper = new XMLFileHelper();
			xmlFileHelper.GetAllTags(originalAITags);
			foreach (AITagBase originalAITag in originalAITags)
			{
				AITagBase tag = SetAllTags(originalAITag);
				if (tag != null)
				{
					tags.Add(tag);
				}
			}
			OnPropertyChanged("Tags");
			faceFindHandle = FaceFind.FaceFindProxy.Face_Create();
			// Runs last because it may start an analysis that needs the engine, the pipe listener,
			// the tag list and the face handle prepared above.
			ProcessArgs();
		}
		else
		{
			HardwareMessageBox hardwareMessageBox = new HardwareMessageBox
			{
				Owner = this
			};
			hardwareMessageBox.ShowDialog();
			Application.Current.Shutdown();
		}
	}

	/// <summary>
	/// Deep-copies a template tag into new objects. A leaf becomes an AITag and a parent is copied
	/// recursively. isDetectedFinished marks every copy as a result tag. Any other tag type returns
	/// null, and callers skip it.
	/// </summary>
	private AITagBase SetAllTags(AITagBase tag, bool isDetectedFinished = false)
	{
		if (tag is AITag)
		{
			AITag newTag = new AITag();
			if (isDetectedFinished)
			{
				newTag.IsResult = true;
			}
			newTag.Name = tag.Name;
			newTag.DisplayName = tag.DisplayName;
			newTag.Level = tag.Level;
			string lang = tag.Name.ToUpper(CultureInfo.CurrentCulture);
			string displayName = newTag.DisplayName;
			// Display name fallback order: the template's display name, then the engine's text for
			// the upper-cased name, then the raw name.
			if (string.IsNullOrEmpty(displayName))
			{
				displayName = ImageScanner.Instance.GetTagByID(lang);
				if (string.IsNullOrEmpty(displayName))
				{
					displayName = tag.Name.ToString();
				}
			}
			newTag.DisplayName = displayName;
			return newTag;
		}
		if (tag is ParentAITag)
		{
			ParentAITag pTag = tag as ParentAITag;
			ParentAITag newPTag = new ParentAITag();
			if (isDetectedFinished)
			{
				newPTag.IsResult = true;
			}
			newPTag.Name = pTag.Name;
			newPTag.DisplayName = pTag.DisplayName;
			newPTag.Level = pTag.Level;
			string parentLang = pTag.Name.ToUpper(CultureInfo.CurrentCulture);
			string parentDisplayName = newPTag.DisplayName;
			if (string.IsNullOrEmpty(parentDisplayName))
			{
				parentDisplayName = ImageScanner.Instance.GetTagByID(parentLang);
				if (string.IsNullOrEmpty(parentDisplayName))
				{
					parentDisplayName = pTag.Name.ToString();
				}
			}
			newPTag.DisplayName = parentDisplayName;
			foreach (AITagBase pTagItem in pTag.ItemsCollection)
			{
				AITagBase childTag = SetAllTags(pTagItem, isDetectedFinished);
				if (childTag != null)
				{
					childTag.Parent = newPTag;
					newPTag.ItemsCollection.Add(childTag);
					// ChildTags is flattened. A parent lists its direct leaves and all leaves of
					// its sub-parents, so searches over ChildTags reach every leaf under a
					// top-level tag.
					if (childTag is AITag)
					{
						newPTag.ChildTags.Add(childTag as AITag);
					}
					else
					{
						newPTag.ChildTags.AddRange((childTag as ParentAITag).ChildTags);
					}
				}
			}
			// The top-level kind comes from the name, compared ignoring case. Any other name keeps
			// the default TagType.
			if (string.Compare(newPTag.Name, "Scenes", StringComparison.OrdinalIgnoreCase) == 0)
			{
				newPTag.TagType = TagType.Scene;
			}
			else if (string.Compare(newPTag.Name, "Faces", StringComparison.OrdinalIgnoreCase) == 0)
			{
				newPTag.TagType = TagType.Face;
			}
			else if (string.Compare(newPTag.Name, "Text", StringComparison.OrdinalIgnoreCase) == 0)
			{
				newPTag.TagType = TagType.Text;
			}
			// Non-face items are sorted by name. Face items keep template order because
			// DetectFinish picks the face children by position 0, 1 and 2.
			if (newPTag.TagType != TagType.Face)
			{
				newPTag.ItemsCollection = new ObservableCollection<AITagBase>(newPTag.ItemsCollection.OrderBy((AITagBase item) => item.Name));
			}
			return newPTag;
		}
		return null;
	}

	/// <summary>
	/// Stops thumbnail work, wakes and ends the pipe listener, destroys the engine and stops
	/// analytics before releasing the face handle.
	/// </summary>
	protected override void OnClosed(EventArgs e)
	{
		base.OnClosed(e);
		ThumbnailManage.StopGetThumbnail = true;
		ThumbnailManage.CloseBuildThumbnailTask();
		ThumbnailManage.CloseBuildExifThumbnailTask();
		ThumbnailManage.CleanupThumbnialProvider();
		AbortServer();
		ImageScanner.Instance.DestroyEngine();
		GAnalyticsHelper.StopGATrack();
		if (faceFindHandle != IntPtr.Zero)
		{
			FaceFind.FaceFindProxy.Face_Close(faceFindHandle);
		}
	}

	/// <summary>
	/// During detection, Yes sets Abort and isCloseApp and waits for the readers. No cancels the
	/// close. When not detecting and unsaved tags exist, a JPEG is affected and saving is allowed,
	/// the user is asked to save first.
	/// </summary>
	protected override void OnClosing(CancelEventArgs e)
	{
		if (IsDetecting)
		{
			CommonMessageBox commonMessageBox = new CommonMessageBox(this, Strings.IDS_CANCLE_ANALYZE, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.YesNo);
			commonMessageBox.ShowDialog();
			if (commonMessageBox.Result == MessageBoxButtons.Yes)
			{
				isCloseApp = true;
				Abort = true;
				// The loop checks up to six times with 500 ms sleeps, about 3 s in all, and stops
				// early once every reader has finished. If all readers had already finished, it
				// sleeps 2 s so the consumer loop can notice Abort.
				if (finishThread != threadCount)
				{
					int retryCount = 0;
					do
					{
						retryCount++;
						if (finishThread == threadCount)
						{
							break;
						}
						Thread.Sleep(500);
					}
					while (retryCount <= 5);
				}
				else
				{
					Thread.Sleep(2000);
				}
			}
			else
			{
				e.Cancel = true;
				return;
			}
		}
		else if (!isSaved && !IsSaveTagLimited && ShowSaveTagsMessage())
		{
			CommonMessageBox unsavedTagsMessageBox = new CommonMessageBox(this, Strings.IDS_SAVE_TAGS_MESSAGE, null, Strings.IDS_UNSAVE_TAGS, MessageBoxButtons.YesNo);
			unsavedTagsMessageBox.ShowDialog();
			if (unsavedTagsMessageBox.Result == MessageBoxButtons.Yes)
			{
				// After saving, the close is cancelled, so the window stays open and the user must
				// close again.
				SaveTags();
				e.Cancel = true;
				return;
			}
		}
		base.OnClosing(e);
	}

	private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
	{
		// Escape during detection asks for confirmation and then only raises Abort. Partial
		// results still reach DetectFinish because no abortAction is set.
		if (e.Key == Key.Escape && IsDetecting)
		{
			CommonMessageBox commonMessageBox = new CommonMessageBox(this, Strings.IDS_CANCLE_ANALYZE, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.YesNo);
			commonMessageBox.ShowDialog();
			if (commonMessageBox.Result == MessageBoxButtons.Yes)
			{
				StopDetecting();
			}
		}
	}

	/// <summary>
	/// Only raises the flag. Every worker loop polls Abort and stops at its next check.
	/// </summary>
	public void StopDetecting()
	{
		Abort = true;
	}

	/// <summary>
	/// The event may be raised off the UI thread, so the lookup and notification are posted to the
	/// dispatcher. Scene tags are searched first and text tags only if no scene tag holds the path,
	/// and just the first matching TagFile is notified.
	/// </summary>
	private void ThumbnailManage_ThumbnailExtracted(object? sender, ThumbnailExtractedEventArgs? e)
	{
		if (e == null || e.Path == null)
		{
			return;
		}
		Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
		{
			string filePath = e.Path;
			AITagBase tag = tags.FirstOrDefault((AITagBase t) => t.ChildTags.Any((AITag childTag) => childTag.Files.Any((TagFile file) => file.FilePath == filePath)));
			if (tag != null)
			{
				AITag matchedTag = tag.ChildTags.FirstOrDefault((AITag t) => t.Files.Any((TagFile item) => item.FilePath == filePath));
				if (matchedTag != null)
				{
					matchedTag.Files.FirstOrDefault((TagFile item) => item.FilePath == filePath).ReportThumbnailChanged();
				}
			}
			else
			{
				AITag textTag = TextTags.FirstOrDefault((AITag t) => t.Files.Any((TagFile file) => file.FilePath == filePath));
				if (textTag != null)
				{
					TagFile tagFile = textTag.Files.FirstOrDefault((TagFile item) => item.FilePath == filePath);
					if (tagFile != null)
					{
						tagFile.ReportThumbnailChanged();
					}
				}
			}
		}));
	}

	private void Dialog_Closing(object sender, CancelEventArgs e)
	{
		// While the operation runs, the close is vetoed only if the dialog's button is hidden. The
		// callers make it visible, so the user can still close early, and the worker checks
		// IsCanceled.
		if (!isFinished && dialog.button.Visibility != Visibility.Visible)
		{
			e.Cancel = true;
		}
	}

	/// <summary>
	/// Runs on the UI thread every half second. It copies the worker's progress into the bar and
	/// closes the dialog once progress reaches 1.0.
	/// </summary>
	private void UpdateTimerProc(object? sender, EventArgs e)
	{
		dialog.progressBar.Value = progress;
		if (progress >= 1.0)
		{
			isFinished = true;
			dialog.Close();
		}
	}

	private void Dialog_Closed(object sender, EventArgs e)
	{
		dialog.Closed -= Dialog_Closed;
		updateTimer?.Stop();
		updateTimer = null;
	}

	/// <summary>
	/// Clears all per-run results and rebuilds the tag tree from the templates. With reset true,
	/// Abort is left as is; navigation called from a pending abort uses this so the worker still
	/// sees the stop.
	/// </summary>
	private void Reset(bool reset = false)
	{
		if (!reset)
		{
			Abort = false;
		}
		isSaved = true;
		isShowCheckBox = false;
		isShowCheckBoxText = false;
		AnalyzeProgress = 0.0;
		IndexImagesString = string.Empty;
		AnalyzingCurrentIndex = 0;
		AnalyzingCurrentFile = string.Empty;
		AnalyzingCurrentImage = null;
		AnalyzingCurrentTag = null;
		allImages.Clear();
		imageTags.Clear();
		imageTexts.Clear();
		faceTags.Clear();
		tags.Clear();
		textTags.Clear();
		allFileHandles.Clear();
		IsAllSelected = false;
		CPUUsage = "";
		CPUInformation = "";
		analyzeCount = 0;
		analyzeCountText = 0;
		foreach (AITagBase originalAITag in originalAITags)
		{
			AITagBase tag = SetAllTags(originalAITag);
			if (tag != null)
			{
				tags.Add(tag);
			}
		}
		OnPropertyChanged("Tags", "IsShowSelectButton", "IsShowSelectAllButton", "ShowCopyFiles", "CanSaveTags");
		OnPropertyChanged("TextTags", "IsShowSelectAllButtonText", "ShowCopyFilesText", "CanSaveTagsText");
	}

	private void Home_Click(object sender, RoutedEventArgs e)
	{
		GoToHome();
	}

	/// <summary>
	/// Returns false without asking while files are still being enumerated in Scanning2, and also
	/// when the user declines. During detection, navigation is deferred through abortAction. In
	/// Scanning1 nothing changes, but true is returned.
	/// </summary>
	private bool GoToHome()
	{
		if (Screen == Screens.Scanning2 && IsScanningFiles)
		{
			return false;
		}
		bool needConfirm = false;
		// Confirmation is needed on the folder screen only when something is selected, on the tag
		// view only when tags exist, and on every other screen except the two welcome screens and
		// the advertisement.
		needConfirm = ((screen == Screens.AddFolder) ? (selectedItems.Count > 0) : ((screen == Screens.TagsView) ? (tags.Count() > 0) : (screen != Screens.Welcome && screen != Screens.Welcome2 && screen != Screens.B2BAdvertisement)));
		if (needConfirm)
		{
			CommonMessageBox commonMessageBox = new CommonMessageBox(this, Strings.IDS_GO_HOME_CONFIRM, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.YesNo);
			commonMessageBox.ShowDialog();
			if (commonMessageBox.Result != MessageBoxButtons.Yes)
			{
				return false;
			}
		}
		if (Screen == Screens.Scanning2)
		{
			abortAction = delegate
			{
				Dispatcher.BeginInvoke(new Action(delegate
				{
					selectedItems.Clear();
					OnPropertyChanged("HasSelectedItems");
					Screen = Screens.AddFolder;
					Reset(reset: true);
				}));
			};
			StopDetecting();
		}
		else if (Screen != Screens.Scanning1)
		{
			selectedItems.Clear();
			IsShowCheckBox = false;
			OnPropertyChanged("HasSelectedItems", "SelectButtonText");
			Screen = Screens.AddFolder;
			Reset(reset: true);
		}
		return true;
	}

	public void Select_Click(object sender, RoutedEventArgs e)
	{
		// Ignored during detection. isOpenDialogFinish is false while the folder picker is open,
		// so ProcessArgs returns early in that window.
		if (isDetecting)
		{
			return;
		}
		GAnalyticsHelper.TrackLevelOneEvent("Home screen", "General", "Select");
		isOpenDialogFinish = false;
		System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
		if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
		{
			AddFolder(new List<string> { dialog.SelectedPath });
		}
		isOpenDialogFinish = true;
	}

	/// <summary>
	/// Merges new paths into the selection while keeping it free of nesting. A path equal to or
	/// inside a selected folder is skipped with one warning. Selected entries inside a new folder
	/// are removed after an OK, or the new folder is skipped after a Cancel. Files are kept after
	/// all folders. Reset runs first, so any earlier results are discarded.
	/// </summary>
	public void AddFolder(List<string> folders)
	{
		Reset();
		OnPropertyChanged("IsShowSelectButton", "IsShowSelectAllButton", "ShowCopyFiles", "CanSaveTags");
		OnPropertyChanged("IsShowSelectButtonText", "IsShowSelectAllButtonText", "ShowCopyFilesText", "CanSaveTagsText");
		isOpenDialogFinish = true;
		bool hasAlarmed = false;
		bool unSelect = false;
		List<ItemBase> oldSelectedItems = selectedItems.ToList();
		foreach (string folder in folders)
		{
			bool skip = false;
			foreach (ItemBase selectedItem in selectedItems)
			{
				// The character after the prefix must be a backslash. So "C:\Photos\2020" is
				// inside "C:\Photos", while "C:\Photos2" only shares the prefix and is checked
				// against the next entry.
				if (folder.StartsWith(selectedItem.Path))
				{
					if (folder.Length > selectedItem.Path.Length)
					{
						if (folder[selectedItem.Path.Length] != '\\')
						{
							continue;
						}
						if (!hasAlarmed)
						{
							hasAlarmed = true;
							CommonMessageBox insideFolderMessageBox = new CommonMessageBox(this, Strings.IDS_ADD_FOLER_WARNING2, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
							insideFolderMessageBox.ShowDialog();
						}
						skip = true;
						break;
					}
					if (folder.Length == selectedItem.Path.Length)
					{
						if (!hasAlarmed)
						{
							hasAlarmed = true;
							CommonMessageBox sameFolderMessageBox = new CommonMessageBox(this, Strings.IDS_ADD_FOLER_WARNING2, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
							sameFolderMessageBox.ShowDialog();
						}
						skip = true;
						break;
					}
				}
			}
			List<ItemBase> selectedItemsForRemove = new List<ItemBase>();
			foreach (ItemBase childItem in selectedItems)
			{
				// The same backslash rule applies in reverse. Example: adding "C:\Photos" while
				// "C:\Photos\2020" is selected asks once; OK removes the inner entry and Cancel
				// keeps it and skips the new folder.
				if (childItem.Path.StartsWith(folder) && childItem.Path.Length > folder.Length && childItem.Path[folder.Length] == '\\')
				{
					if (!hasAlarmed)
					{
						hasAlarmed = true;
						CommonMessageBox innerFoldersMessageBox = new CommonMessageBox(this, Strings.IDS_ADD_FOLER_WARNING1, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.OkCancel);
						innerFoldersMessageBox.ShowDialog();
						if (innerFoldersMessageBox.Result == MessageBoxButtons.Cancel || innerFoldersMessageBox.Result == MessageBoxButtons.No)
						{
							unSelect = true;
						}
					}
					if (!unSelect)
					{
						selectedItemsForRemove.Add(childItem);
					}
					else
					{
						skip = true;
					}
				}
			}
			foreach (ItemBase item in selectedItemsForRemove)
			{
				oldSelectedItems.Remove(item);
			}
			if (skip)
			{
				continue;
			}
			if (File.Exists(folder))
			{
				oldSelectedItems.Add(new FileItem(folder));
			}
			else
			{
				oldSelectedItems.Add(new FolderItem(folder));
			}
		}
		// Folders are inserted before the first file entry and files are appended, so the view
		// lists all folders ahead of single files.
		foreach (ItemBase oldSelectedItem in oldSelectedItems)
		{
			if (!selectedItems.Contains(oldSelectedItem))
			{
				int index = selectedItems.FindIndex((ItemBase selectedItem) => selectedItem is FileItem);
				if (oldSelectedItem is FileItem)
				{
					selectedItems.Add(oldSelectedItem);
				}
				else if (index < 0)
				{
					selectedItems.Add(oldSelectedItem);
				}
				else
				{
					selectedItems.Insert(index, oldSelectedItem);
				}
			}
		}
		// Entries removed during the merge are taken out of the bound collection last, after the
		// additions.
		foreach (ItemBase removedItem in selectedItems.Where((ItemBase item) => !oldSelectedItems.Contains(item)).ToList())
		{
			selectedItems.Remove(removedItem);
		}
		foderForNMH.Clear();
		foderForNMH.AddRange(selectedItems);
		// Thumbnail generation is stopped for the old results, since the selection changed and
		// Reset already cleared them.
		ThumbnailManage.StopGetThumbnail = true;
		ThumbnailManage.CloseBuildThumbnailTask();
		ThumbnailManage.CloseBuildExifThumbnailTask();
		ThumbnailManage.CleanupThumbnialProvider();
		OnPropertyChanged("HasSelectedItems");
	}

	/// <summary>
	/// Starts an analysis of the current selection. Without a license the trial quota dialog may
	/// cancel the run. A thread-pool worker then enumerates images, runs Detect and finishes on the
	/// UI thread. The worker checks Abort between items and runs abortAction when navigation asked
	/// for the stop.
	/// </summary>
	public void Select_Analyze(object sender, RoutedEventArgs e)
	{
		isTrail = false;
		if (IsDetecting)
		{
			return;
		}
		if (selectedItems.Count <= 0)
		{
			isOpenDialogFinish = false;
			CommonMessageBox commonMessageBox = new CommonMessageBox(this, Strings.IDS_MESSAGE_SELECTFOLDER, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
			commonMessageBox.ShowDialog();
			isOpenDialogFinish = true;
		}
		else
		{
			// The quota is 1000 photos. Example: 940 already analyzed leaves 60, which the dialog
			// shows. With 0 or less left, the analyze button in the dialog is disabled, and a
			// false result returns without analyzing.
			if (!TorsaLia.EllemexLicenseWrap.License_Check((int)EllemexAIPhotoTaggerAppId, 581))
			{
				isTrail = true;
				int hasAnalyzedPhotoNum = GetAnalyzedPhotoNum();
				leftPhotoNumbers = 1000 - hasAnalyzedPhotoNum;
				string message = string.Format(Strings.IDS_TRIAL_MESSAGE2, leftPhotoNumbers);
				LimitedPhotosMessageBox limitedPhotosMessageBox = new LimitedPhotosMessageBox(message);
				if (leftPhotoNumbers <= 0)
				{
					limitedPhotosMessageBox.AnanlyzeButton.IsEnabled = false;
				}
				limitedPhotosMessageBox.Owner = this;
				limitedPhotosMessageBox.ShowDialog();
				if (!limitedPhotosMessageBox.Result)
				{
					return;
				}
			}
			GAnalyticsHelper.TrackLevelOneEvent("Analyze start", "General", "Start analysis");
			// Captured on the UI thread so the worker can marshal AddImage and screen changes back
			// to it.
			Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
			Reset();
			IsDetecting = true;
			IsScanningFiles = true;
			Screen = Screens.Scanning1;
			ThreadPool.QueueUserWorkItem(delegate
			{
				foreach (ItemBase selectedItem in selectedItems)
				{
					if (Abort)
					{
						if (abortAction != null)
						{
							abortAction();
							abortAction = null;
						}
						return;
					}
					if (selectedItem is FileItem)
					{
						FileInfo fileInfo = new FileInfo(selectedItem.Path);
						// With the small-file setting on, a file must be larger than the setting
						// times 1024 bytes. Example: a setting of 50 needs more than 51200 bytes.
						// With the setting off, only the engine's type check applies.
						if ((!Settings.Default.IgnoreSmallFile || fileInfo.Length > Settings.Default.IgnoreSmallFileSize * 1024) && ImageScanner.Instance.IsSupported(fileInfo.FullName))
						{
							dispatcher.Invoke(delegate
							{
								AddImage(fileInfo.FullName);
							});
						}
					}
					else
					{
						// The callback adds each image on the UI thread and returns Abort, which
						// lets the scanner stop walking the folder as soon as a stop is requested.
						ImageScanner.Instance.GetAllImages(delegate(string image)
						{
							dispatcher.Invoke(delegate
							{
								AddImage(image);
							});
							return Abort;
						}, selectedItem.Path, Abort, isTrail, ref leftPhotoNumbers);
					}
				}
				// Stores the photos used so far. Example: starting at 60 left and ending at 10
				// left writes 990.
				if (isTrail)
				{
					SaveAnalyzedPhotoNum(1000 - leftPhotoNumbers);
				}
				if (allImages.Count() == 0)
				{
					GAnalyticsHelper.TrackLevelOneEvent("Analyze process", "General", "Analyze finished");
					GAnalyticsHelper.TrackLevelTwoEvent("Analyze process", "Analyze finished", "Analyze without photo");
				}
				dispatcher.Invoke(delegate
				{
					Screen = Screens.Scanning2;
				});
				if (Abort)
				{
					if (abortAction != null)
					{
						abortAction();
						abortAction = null;
					}
				}
				else if (!Detect(dispatcher))
				{
					IsDetecting = false;
				}
				else
				{
					if (Abort && abortAction != null)
					{
						abortAction();
					}
					// Normal completion, or an Escape abort (Abort set, no abortAction, not
					// closing), reaches DetectFinish with whatever was found. A close confirmation
					// or a pending navigation skips it. In every case IsDetecting goes false at
					// the end.
					if ((!Abort || !isCloseApp) && abortAction == null)
					{
						DetectFinish(dispatcher);
					}
					abortAction = null;
					IsDetecting = false;
				}
			});
		}
	}

	/// <summary>
	/// Analyzes the folder and file nodes of an XML list received from the command line or pipe.
	/// The busy check, Reset and trial dialog run synchronously on the UI thread, and the rest runs
	/// on a thread-pool worker like Select_Analyze.
	/// </summary>
	private void Analyze(List<XMLNode> nodes)
	{
		isTrail = false;
		bool isCancel = false;
		Dispatcher dispatcher = Application.Current.Dispatcher;
		// Invoke blocks until the UI work is done, so isCancel is set before it is tested below.
		dispatcher.Invoke(delegate
		{
			if (IsDetecting)
			{
				CommonMessageBox commonMessageBox = new CommonMessageBox(this, Strings.IDS_BUSY_MESSAGE, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
				commonMessageBox.ShowDialog();
				isCancel = true;
			}
			else
			{
				Reset();
				ShowTagPanel(show: false);
				IsDetecting = true;
				IsScanningFiles = true;
				Screen = Screens.Scanning1;
				if (!TorsaLia.EllemexLicenseWrap.License_Check((int)EllemexAIPhotoTaggerAppId, 581))
				{
					isTrail = true;
					int hasAnalyzedPhotoNum = GetAnalyzedPhotoNum();
					leftPhotoNumbers = 1000 - hasAnalyzedPhotoNum;
					string message = string.Format(Strings.IDS_TRIAL_MESSAGE2, leftPhotoNumbers);
					LimitedPhotosMessageBox limitedPhotosMessageBox = new LimitedPhotosMessageBox(message);
					if (leftPhotoNumbers <= 0)
					{
						limitedPhotosMessageBox.AnanlyzeButton.IsEnabled = false;
					}
					limitedPhotosMessageBox.Owner = this;
					limitedPhotosMessageBox.ShowDialog();
					limitedPhotosMessageBox.Result.ToString();
				}
			}
		});
		if (isCancel)
		{
			return;
		}
		ThreadPool.QueueUserWorkItem(delegate
		{
			foreach (XMLNode node in nodes)
			{
				if (Abort)
				{
					if (abortAction != null)
					{
						abortAction();
						abortAction = null;
					}
					return;
				}
				// Nodes named "Folder" are enumerated through the scanner; every other node's
				// value is added as a single image path.
				if (string.Compare(node.Name, "Folder", StringComparison.OrdinalIgnoreCase) == 0)
				{
					ImageScanner.Instance.GetAllImages(delegate(string image)
					{
						dispatcher.Invoke(delegate
						{
							AddImage(image);
						});
						return Abort;
					}, node.Value, Abort, isTrail, ref leftPhotoNumbers);
				}
				else
				{
					dispatcher.Invoke(delegate
					{
						AddImage(node.Value);
					});
				}
			}
			if (isTrail)
			{
				SaveAnalyzedPhotoNum(1000 - leftPhotoNumbers);
			}
			dispatcher.Invoke(delegate
			{
				Screen = Screens.Scanning2;
			});
			if (Abort)
			{
				if (abortAction != null)
				{
					abortAction();
					abortAction = null;
				}
			}
			else
			{
				Detect(dispatcher);
				// DetectFinish runs unless Abort was raised by closing the window.
				if (!Abort || !isCloseApp)
				{
					DetectFinish(dispatcher);
				}
				IsDetecting = false;
			}
		});
	}

	/// <summary>
	/// Producer for one slice of paths. Each file is opened and queued under the lock. Files that
	/// fail to open, giving a zero handle, are skipped. Abort ends the slice early, and
	/// finishThread is incremented last so consumers know this reader is done.
	/// </summary>
	public void ReadImageThreadProc(List<string> detectFile)
	{
		int fileIndex = 0;
		foreach (string file in detectFile)
		{
			if (Abort)
			{
				break;
			}
			int queuedCount = 0;
			IntPtr fileHandle = ImageScanner.Instance.OpenFile(file);
			if (fileHandle != IntPtr.Zero)
			{
				DetectInfo info = new DetectInfo();
				info.fileHandle = fileHandle;
				info.fileName = file;
				lock (tagFileLock)
				{
					allFileHandles.Enqueue(info);
					queuedCount = allFileHandles.Count;
				}
			}
			// Back-pressure: once the queue holds 20 or more and this is not the slice's last
			// file, the reader polls every 200 ms until the queue drops to 20 or fewer, or Abort
			// is set.
			if (fileIndex < detectFile.Count() - 1 && queuedCount >= 20)
			{
				do
				{
					if (Abort)
					{
						break;
					}
					Thread.Sleep(200);
					lock (tagFileLock)
					{
						queuedCount = allFileHandles.Count;
					}
				}
				while (queuedCount > 20);
			}
			fileIndex++;
		}
		finishThread++;
	}

	/// <summary>
	/// Splits allImages among reader threads, configures and starts the engine, then consumes the
	/// queue for scene and face and, if enabled, runs a second read pass for text. It returns false
	/// when aborted before consuming starts or when the engine cannot initialise, and true
	/// otherwise.
	/// </summary>
	private bool Detect(Dispatcher dispatcher)
	{
		DateTime dtBegin = DateTime.Now;
		isDetectingText = !detectScene && !detectFace;
		ImageScanner.Instance.TotalDetectTime = TimeSpan.Zero;
		threadCount = 0;
		finishThread = 0;
		int processors = 0;
		// The processor count comes from the environment variable and defaults to 1 when it is
		// missing or not a number.
		if (!int.TryParse(Environment.GetEnvironmentVariable("NUMBER_OF_PROCESSORS"), out processors))
		{
			processors = 1;
		}
		int threads = 0;
		// Four or fewer processors use two readers; more use processors minus two. Example: 8
		// processors give 6.
		if (processors <= 4)
		{
			threads = 2;
		}
		else
		{
			threads = processors - 2;
		}
		// Example: 100 images over 6 readers gives 16 per slice, so six full slices of 16 and a
		// trailing slice of 4 start seven threads. With fewer images than readers this is 0, no
		// count ever equals it, and one trailing thread reads everything. With no images, no
		// thread starts and the consumer ends at once.
		int perThreadHandle = allImages.Count / threads;
		int fileCount = 0;
		List<string> files = new List<string>();
		for (int i = 0; i < allImages.Count; i++)
		{
			if (Abort)
			{
				return false;
			}
			fileCount++;
			files.Add(allImages[i]);
			if (fileCount != perThreadHandle)
			{
				continue;
			}
			List<string> detectFiles = new List<string>();
			foreach (string file in files)
			{
				detectFiles.Add(file);
			}
			Thread readFileThread = new Thread(() =>
			{
				ReadImageThreadProc(detectFiles);
			});
			readFileThread.Start();
			fileCount = 0;
			files.Clear();
			threadCount++;
		}
		if (fileCount > 0)
		{
			Thread trailingReadFileThread = new Thread(() =>
			{
				ReadImageThreadProc(files);
			});
			trailingReadFileThread.Start();
			threadCount++;
		}
		// The engine mode follows the enabled detections; the text language is set only when text
		// detection is on.
		if (DetectScene && DetectText)
		{
			ImageScanner.Instance.SetEngineType(ImageScanner.AIEngineType.AIBoth);
			ImageScanner.Instance.SetDetectLanguage(SelectedLanguage);
		}
		else if (DetectScene)
		{
			ImageScanner.Instance.SetEngineType(ImageScanner.AIEngineType.AITag);
		}
		else if (DetectText)
		{
			ImageScanner.Instance.SetEngineType(ImageScanner.AIEngineType.AIText);
			ImageScanner.Instance.SetDetectLanguage(SelectedLanguage);
		}
		if (DetectScene || DetectText)
		{
			ImageScanner imageScanner = ImageScanner.Instance;
			// If initialisation fails, Abort is set so the return below stops the run, and a
			// hardware message is shown on the UI thread.
			if (!imageScanner.InitEngine())
			{
				Abort = true;
				dispatcher.Invoke(delegate
				{
					new HardwareMessageBox
					{
						Owner = this
					}.ShowDialog();
				});
			}
		}
		dispatcher.Invoke(delegate
		{
			CPUInformation = ImageScanner.Instance.GetMetric();
			int cpuUsage = ImageScanner.Instance.GetCPUUsage();
			CPUUsage = "CPU  " + cpuUsage + "%";
			OnPropertyChanged("CPUUsage", "CPUInformation");
		});
		IsScanningFiles = false;
		if (Abort)
		{
			return false;
		}
		// Created with the UI dispatcher, so the one-second CPU refresh ticks on the UI thread
		// while this worker blocks in the loops; it is stopped when both passes end.
		DispatcherTimer timer = new DispatcherTimer(TimeSpan.FromSeconds(1.0), DispatcherPriority.Background, UpdateCPUTimerProc, dispatcher);
		timer.IsEnabled = true;
		timer.Start();
		if (DetectScene || DetectFace)
		{
			DetectTag(dispatcher);
		}
		DateTime dtEnd = DateTime.Now;
		detectAITagTotalTime = dtEnd - dtBegin;
		// Set before the text pass so progress labels switch to "2/2" and the text summary.
		isDetectingText = true;
		if (DetectText)
		{
			dtBegin = DateTime.Now;
			// The scene and face pass already drained the queue and freed every handle, so the
			// images are read again for text. In text-only mode the first readers already fill the
			// queue, and this block is skipped.
			if (DetectScene || DetectFace)
			{
				threadCount = 0;
				finishThread = 0;
				fileCount = 0;
				files.Clear();
				allFileHandles.Clear();
				for (int m = 0; m < allImages.Count; m++)
				{
					if (Abort)
					{
						break;
					}
					fileCount++;
					files.Add(allImages[m]);
					if (fileCount != perThreadHandle)
					{
						continue;
					}
					List<string> textDetectFiles = new List<string>();
					foreach (string textFile in files)
					{
						textDetectFiles.Add(textFile);
					}
					Thread textReadFileThread = new Thread(() =>
					{
						ReadImageThreadProc(textDetectFiles);
					});
					textReadFileThread.Start();
					fileCount = 0;
					files.Clear();
					threadCount++;
				}
				if (fileCount > 0)
				{
					Thread trailingTextReadFileThread = new Thread(() =>
					{
						ReadImageThreadProc(files);
					});
					trailingTextReadFileThread.Start();
					threadCount++;
				}
			}
			DetectAIText(dispatcher);
			dtEnd = DateTime.Now;
			detectTextTotalTime = dtEnd - dtBegin;
		}
		timer.Stop();
		return true;
	}

	/// <summary>
	/// Consumer loop for the scene and face pass. It dequeues one opened image at a time, scores it
	/// against the per-tag thresholds, counts faces, updates progress on the UI thread and appends
	/// accepted tags to the transfer XML. It stops when the queue is empty and every reader has
	/// finished, or on Abort.
	/// </summary>
	private void DetectTag(Dispatcher dispatcher)
	{
		detectTagTime = TimeSpan.Zero;
		detectFaceTime = TimeSpan.Zero;
		ImageScanner imageScanner = ImageScanner.Instance;
		SharedMetadata.IMetadataManager imm = null;
		XMLFileHelper xmlFileHelper = new XMLFileHelper();
		// With scene detection on, the transfer XML is started only if the transfer feature is
		// allowed. The shared metadata manager is created when possible; failures leave it null.
		if (DetectScene)
		{
			if (!IsTransferToNMHLimited)
			{
				xmlFileHelper.CreateXMLFile();
				xmlFileHelper.WriteXMLCount(0);
			}
			try
			{
				imm = new SharedMetadata.MetadataManager();
			}
			catch (Exception)
			{
			}
		}
		while (true)
		{
			bool finished = false;
			DetectInfo detectInfo = null;
			lock (tagFileLock)
			{
				if (allFileHandles.Count > 0)
				{
					detectInfo = allFileHandles.Dequeue();
				}
			}
			// An empty queue is not the end while readers are still working. The loop waits 50 ms
			// while fewer than two readers have finished and 10 ms after that, then retries.
			if (detectInfo == null)
			{
				if (finishThread == threadCount)
				{
					finished = true;
					break;
				}
				if (finishThread < 2)
				{
					Thread.Sleep(50);
				}
				else
				{
					Thread.Sleep(10);
				}
				continue;
			}
			if (finished)
			{
				break;
			}
			bool useIt = false;
			// Placeholder of three empty tags, so face-only runs and the progress display still
			// have a result object.
			Tuple<Tag, Tag, Tag> result = new Tuple<Tag, Tag, Tag>(new Tag(), new Tag(), new Tag());
			if (DetectScene)
			{
				DateTime startTime = DateTime.Now;
				result = imageScanner.DetectByHandle(detectInfo.fileHandle);
				DateTime endTime = DateTime.Now;
				detectTagTime += endTime - startTime;
				if (TagDisplayRatio.DisplayRatio != null)
				{
					// The threshold is the display ratio entry whose key equals the top result's
					// name, ignoring case. If none matches, the default pair with no key is
					// returned.
					KeyValuePair<string, int> scoreItem = TagDisplayRatio.DisplayRatio.FirstOrDefault((KeyValuePair<string, int> item) => string.Compare(item.Key, result.Item1.Name, StringComparison.InvariantCultureIgnoreCase) == 0);
					// Sensitivity 2 raises the standard thresholds (50→80, 90→95, 95→99) and
					// sensitivity 0 lowers them (50→20, 90→50, 95→80). Other settings and other
					// values keep the ratio unchanged. Example: an entry of 90 at sensitivity 0
					// accepts a top match of 55.
					if (Settings.Default.Sensitivity == 2)
					{
						if (scoreItem.Value == 50)
						{
							scoreItem = new KeyValuePair<string, int>(scoreItem.Key, 80);
						}
						else if (scoreItem.Value == 90)
						{
							scoreItem = new KeyValuePair<string, int>(scoreItem.Key, 95);
						}
						else if (scoreItem.Value == 95)
						{
							scoreItem = new KeyValuePair<string, int>(scoreItem.Key, 99);
						}
					}
					else if (Settings.Default.Sensitivity == 0)
					{
						if (scoreItem.Value == 50)
						{
							scoreItem = new KeyValuePair<string, int>(scoreItem.Key, 20);
						}
						else if (scoreItem.Value == 90)
						{
							scoreItem = new KeyValuePair<string, int>(scoreItem.Key, 50);
						}
						else if (scoreItem.Value == 95)
						{
							scoreItem = new KeyValuePair<string, int>(scoreItem.Key, 80);
						}
					}
					// An accepted match is stored for the file, and its top name is written as an
					// "AI" tag through the metadata manager. Exceptions from that write are
					// ignored.
					if (!ThumbnailManage.IsNullOrEmpty(scoreItem.Key) && result.Item1.Match >= scoreItem.Value)
					{
						useIt = true;
						imageTags[detectInfo.fileName] = result;
						try
						{
							imm.UpdateTag(detectInfo.fileName, "AI", new SharedMetadata.Tag(new string[1] { result.Item1.Name }));
						}
						catch (Exception)
						{
						}
					}
					else if (imageScanner.IsUseTestModel())
					{
						int score = imageScanner.GetTestModelBaseScore();
						if (result.Item1.Match >= score)
						{
							useIt = true;
							imageTags[detectInfo.fileName] = result;
						}
					}
				}
			}
			if (DetectFace)
			{
				DateTime faceStartTime = DateTime.Now;
				int faceCount = FaceFind.FaceFindProxy.Face_FindFace(faceFindHandle, detectInfo.fileName);
				DateTime faceEndTime = DateTime.Now;
				detectFaceTime += faceEndTime - faceStartTime;
				// Only images with at least one face are recorded, keyed by path with the count.
				if (faceCount >= 1)
				{
					faceTags[detectInfo.fileName] = faceCount;
				}
			}
			analyzeCount++;
			// Invoke blocks until the UI work is done. The handle is drawn into the preview and
			// freed there, so the worker never touches it again.
			dispatcher.Invoke(delegate
			{
				AnalyzingCurrentIndex++;
				AnalyzeProgress = AnalyzingCurrentIndex * 1.0 / ImageCount;
				AnalyzingCurrentFile = detectInfo.fileName;
				if (DetectScene)
				{
					AnalyzingCurrentTag = result;
				}
				else
				{
					AnalyzingCurrentTag = null;
				}
				try
				{
					imageScanner.DrawImage(PreviewWindow, detectInfo.fileHandle);
					imageScanner.FreeCurrentImage(detectInfo.fileHandle);
				}
				catch (Exception exception)
				{
					MHStackTrace.Instance.Trace(exception);
				}
			});
			// Only accepted scene results go into the transfer XML, and only when that feature is
			// allowed.
			if (DetectScene && useIt && !IsTransferToNMHLimited)
			{
				xmlFileHelper.WriteTag(detectInfo.fileName, result);
			}
			if (Abort)
			{
				break;
			}
		}
		if (DetectScene)
		{
			try
			{
				// Records the update time in UTC in a fixed sortable format, for example
				// "2024-05-01 13:07:09".
				imm.SetSetting("AIUpdateTime", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
			}
			catch (Exception)
			{
			}
		}
		// Saved to a fixed file under local application data, unless the run was aborted by
		// closing the window.
		if ((!Abort || !isCloseApp) && DetectScene && !IsTransferToNMHLimited)
		{
			string file = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Ellemex" + "\\BraveRex" + "\\ImageSceneTagResult.xml";
			xmlFileHelper.Save(file);
		}
	}

	/// <summary>
	/// Consumer for the text pass with the same empty-queue and reader-finished rules as DetectTag.
	/// It runs text recognition with the current Keys and keeps only non-empty results.
	/// </summary>
	private void DetectAIText(Dispatcher dispatcher)
	{
		// The index restarts at zero so the second pass shows its own count from 1 to ImageCount.
		AnalyzingCurrentIndex = 0;
		ImageScanner imageScanner = ImageScanner.Instance;
		while (true)
		{
			bool finished = false;
			DetectInfo detectInfo = null;
			lock (tagFileLock)
			{
				if (allFileHandles.Count > 0)
				{
					detectInfo = allFileHandles.Dequeue();
				}
			}
			if (detectInfo == null)
			{
				if (finishThread == threadCount)
				{
					finished = true;
					break;
				}
				if (finishThread < 2)
				{
					Thread.Sleep(50);
				}
				else
				{
					Thread.Sleep(10);
				}
				continue;
			}
			if (finished)
			{
				break;
			}
			List<TEXTRESULT> textResult = imageScanner.DetectTextByHandle(detectInfo.fileHandle, Keys.ToList());
			if (textResult.Count > 0)
			{
				imageTexts[detectInfo.fileName] = textResult;
			}
			analyzeCountText++;
			dispatcher.Invoke(delegate
			{
				AnalyzingCurrentIndex++;
				AnalyzeProgress = AnalyzingCurrentIndex * 1.0 / ImageCount;
				AnalyzingCurrentFile = detectInfo.fileName;
				AnalyzingCurrentTag = null;
				try
				{
					imageScanner.DrawImage(PreviewWindow, detectInfo.fileHandle);
					imageScanner.FreeCurrentImage(detectInfo.fileHandle);
				}
				catch (Exception exception)
				{
					MHStackTrace.Instance.Trace(exception);
				}
			});
			if (Abort)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Adds the file to every ancestor of the tag. Example: a file under Scenes &gt; Outdoor &gt;
	/// Beach is also added to Outdoor and Scenes, so each parent's count covers its whole subtree.
	/// </summary>
	private void AddFiles(AITagBase tag, TagFile file)
	{
		if (tag.Parent != null)
		{
			AITagBase parentTag = tag.Parent;
			parentTag.Files.Add(file);
			AddFiles(parentTag, file);
		}
	}

	/// <summary>
	/// Runs on the UI dispatcher and turns the raw per-file maps into the tag tree. Scene results
	/// go under the matching leaf or a new top-level tag, face counts under the three face
	/// children, and text under a child named after its first string. It then sorts, shows the tag
	/// view, restarts thumbnails and reports the summary.
	/// </summary>
	private void DetectFinish(Dispatcher dispatcher)
	{
		dispatcher.BeginInvoke(new Action(delegate
		{
			// The selection is cleared for the result view; the launch button keeps its own copy.
			selectedItems.Clear();
			tags.Clear();
			foreach (AITagBase originalAITag in originalAITags)
			{
				AITagBase tag = SetAllTags(originalAITag, isDetectedFinished: true);
				if (tag != null)
				{
					tags.Add(tag);
				}
			}
			// One TagFile per path. A photo tagged by scene, face and text shares one object, so
			// face and text details accumulate on the same entry.
			Dictionary<string, TagFile> dicFileMap = new Dictionary<string, TagFile>();
			foreach (KeyValuePair<string, Tuple<Tag, Tag, Tag>> imageTag in imageTags)
			{
				// The search covers each top-level tag's flattened leaves. A top name not present
				// in the templates becomes a new top-level AITag, which gets no parent or ancestor
				// links.
				AITagBase matchedParent = tags.FirstOrDefault((AITagBase t) => t.ChildTags.Any((AITag childTag) => string.Compare(childTag.Name, imageTag.Value.Item1.Name, StringComparison.OrdinalIgnoreCase) == 0));
				if (matchedParent != null)
				{
					AITag matchedTag = matchedParent.ChildTags.FirstOrDefault((AITag childTag) => string.Compare(childTag.Name, imageTag.Value.Item1.Name, StringComparison.OrdinalIgnoreCase) == 0);
					if (matchedTag != null)
					{
						TagFile file = new TagFile(imageTag.Key, imageTag.Value);
						dicFileMap[imageTag.Key] = file;
						matchedTag.Files.Add(file);
						AddFiles(matchedTag, file);
					}
				}
				else
				{
					AITag newTag = new AITag
					{
						Name = imageTag.Value.Item1.Name,
						DisplayName = imageTag.Value.Item1.DisplayName
					};
					TagFile newTagFile = new TagFile(imageTag.Key, imageTag.Value);
					dicFileMap[imageTag.Key] = newTagFile;
					newTag.Files.Add(newTagFile);
					tags.Add(newTag);
				}
			}
			int numberOfFacesFound = faceTags.Count();
			AITagBase faceParentTag = tags.FirstOrDefault((AITagBase tag) => tag.TagType == TagType.Face);
			if (faceParentTag != null)
			{
				foreach (KeyValuePair<string, int> faceTag in faceTags)
				{
					// Count 1 goes to the face tag's first child, 2 to its second, and 3 or more
					// to its third. This relies on SetAllTags keeping face children in template
					// order.
					if (faceTag.Value == 1)
					{
						AITagBase singlePerson = faceParentTag.ChildTags.ElementAt(0);
						if (singlePerson != null)
						{
							TagFile singlePersonTagFile = new TagFile(faceTag.Key);
							if (dicFileMap.ContainsKey(faceTag.Key))
							{
								singlePersonTagFile = dicFileMap[faceTag.Key];
							}
							else
							{
								dicFileMap[faceTag.Key] = singlePersonTagFile;
							}
							singlePersonTagFile.FileFaceTagInfo = StringLoader.LoadString("IDS_TAGS_SINGLE_PERSON");
							singlePerson.Files.Add(singlePersonTagFile);
							AddFiles(singlePerson, singlePersonTagFile);
						}
					}
					else if (faceTag.Value == 2)
					{
						AITagBase doublePersons = faceParentTag.ChildTags.ElementAt(1);
						if (doublePersons != null)
						{
							TagFile doublePersonTagFile = new TagFile(faceTag.Key);
							if (dicFileMap.ContainsKey(faceTag.Key))
							{
								doublePersonTagFile = dicFileMap[faceTag.Key];
							}
							else
							{
								dicFileMap[faceTag.Key] = doublePersonTagFile;
							}
							doublePersonTagFile.FileFaceTagInfo = StringLoader.LoadString("IDS_TAGS_DOUBLE_PERSONS");
							doublePersons.Files.Add(doublePersonTagFile);
							AddFiles(doublePersons, doublePersonTagFile);
						}
					}
					else if (faceTag.Value > 2)
					{
						AITagBase groupPersons = faceParentTag.ChildTags.ElementAt(2);
						if (groupPersons != null)
						{
							TagFile groupPersonTagFile = new TagFile(faceTag.Key);
							if (dicFileMap.ContainsKey(faceTag.Key))
							{
								groupPersonTagFile = dicFileMap[faceTag.Key];
							}
							else
							{
								dicFileMap[faceTag.Key] = groupPersonTagFile;
							}
							groupPersonTagFile.FileFaceTagInfo = StringLoader.LoadString("IDS_TAGS_GROUP_PERSONS");
							groupPersons.Files.Add(groupPersonTagFile);
							AddFiles(groupPersons, groupPersonTagFile);
						}
					}
				}
			}
			int numberOfTextTagFound = imageTexts.Count();
			ParentAITag textParentTags = (ParentAITag)tags.FirstOrDefault((AITagBase tag) => tag.TagType == TagType.Text);
			if (textParentTags != null)
			{
				foreach (KeyValuePair<string, List<TEXTRESULT>> imageText in imageTexts)
				{
					if (imageText.Value.Count == 0)
					{
						continue;
					}
					TEXTRESULT firstText = imageText.Value.First();
					// Images are grouped by their first recognised string. Example: two photos
					// whose first text is "EXIT" share one child, which is created on the first
					// and reused on the second.
					AITag textTag = textParentTags.ChildTags.FirstOrDefault((AITag t) => t.Name == firstText.szText);
					if (textTag != null)
					{
						TagFile tagFile = new TagFile(imageText.Key);
						if (dicFileMap.ContainsKey(imageText.Key))
						{
							tagFile = dicFileMap[imageText.Key];
						}
						else
						{
							dicFileMap[imageText.Key] = tagFile;
						}
						tagFile.FileTextTagInfos = imageText.Value;
						textTag.Files.Add(tagFile);
						AddFiles(textTag, tagFile);
						continue;
					}
					AITag newTextTag = new AITag();
					newTextTag.Name = firstText.szText;
					newTextTag.DisplayName = firstText.szText;
					TagFile newTextTagFile = new TagFile(imageText.Key);
					if (dicFileMap.ContainsKey(imageText.Key))
					{
						newTextTagFile = dicFileMap[imageText.Key];
					}
					else
					{
						dicFileMap[imageText.Key] = newTextTagFile;
					}
					newTextTagFile.FileTextTagInfos = imageText.Value;
					newTextTag.Parent = textParentTags;
					textParentTags.ChildTags.Add(newTextTag);
					newTextTag.Files.Add(newTextTagFile);
					AddFiles(newTextTag, newTextTagFile);
					textParentTags.ItemsCollection.Add(newTextTag);
				}
			}
			foreach (AITagBase resultTag in tags)
			{
				if (resultTag is ParentAITag parentTag && parentTag.TagType != TagType.Face)
				{
					// Every non-face parent is reordered so the items with the most files come
					// first.
					parentTag.ItemsCollection = new ObservableCollection<AITagBase>(parentTag.ItemsCollection.OrderByDescending((AITagBase item) => item.Files.Count));
				}
			}
			OnPropertyChanged("Tags");
			// isSaved is cleared only when tags or text tags exist, which is what makes OnClosing
			// offer to save.
			if (!ThumbnailManage.IsNullOrEmpty(tags) || !ThumbnailManage.IsNullOrEmpty(textTags))
			{
				isSaved = false;
			}
			Screen = Screens.TagsView;
			// Thumbnail building resumes only if it was stopped. It covers every path that has a
			// scene, text or face result, without duplicates.
			if (ThumbnailManage.StopGetThumbnail)
			{
				ThumbnailManage.StopGetThumbnail = false;
				BraveRexHelper.ThumbnailDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
				{
					ThumbnailManage.BuildThumbnailProviderAsyc(imageTags.Keys.ToList().Union(imageTexts.Keys.ToList()).Union(this.faceTags.Keys)
						.ToList());
				}));
			}
			ShowTagPanel(show: true);
			if (detectScene || detectFace)
			{
				SelectScene = true;
				SelectText = false;
			}
			else if (detectText)
			{
				SelectScene = true;
				SelectText = false;
			}
			int numberOfTagFound = 0;
			int textTagCount = 0;
			// Counts leaves that received files: scene leaves toward the tag total and text leaves
			// toward the text total. The face total is the number of images with faces.
			foreach (AITagBase countTag in tags)
			{
				if (countTag.TagType == TagType.Scene)
				{
					numberOfTagFound += countTag.ChildTags.Count((AITag t) => t.Files.Count > 0);
				}
				else if (countTag.TagType == TagType.Text)
				{
					textTagCount += countTag.ChildTags.Count((AITag t) => t.Files.Count > 0);
				}
			}
			// Spans of one second or more use GetTotalTime; shorter spans show seconds with two
			// decimals, for example "0.42".
			string aitagSummaryTime = ((detectAITagTotalTime.TotalSeconds >= 1.0) ? GetTotalTime(detectAITagTotalTime) : detectAITagTotalTime.TotalSeconds.ToString("0.00"));
			string textTagSummaryTime = ((detectTextTotalTime.TotalSeconds >= 1.0) ? GetTotalTime(detectTextTotalTime) : detectTextTotalTime.TotalSeconds.ToString("0.00"));
			string message = "";
			// With no tags, faces or text, a no-tags message is shown. Otherwise one line is shown
			// per kind found. isOpenDialogFinish is false while the message box is up.
			if (numberOfTagFound + textTagCount + numberOfFacesFound == 0)
			{
				GAnalyticsHelper.TrackLevelOneEvent("Analyze process", "General", "Analyze finished");
				GAnalyticsHelper.TrackLevelTwoEvent("Analyze process", "Analyze finished", "Analyze without tags");
				message = Strings.IDS_NO_TAGS_FOUND;
				CommonMessageBox commonMessageBox = new CommonMessageBox(this, message, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
				isOpenDialogFinish = false;
				commonMessageBox.ShowDialog();
				isOpenDialogFinish = true;
			}
			else
			{
				GAnalyticsHelper.TrackLevelOneEvent("Analyze process", "General", "Analyze finished");
				GAnalyticsHelper.TrackLevelTwoEvent("Analyze process", "Analyze finished", "Analyze with tags");
				message = Strings.IDS_DETECTION_RESULT;
				if (numberOfTagFound > 0)
				{
					message = message + "\r\n-  " + Strings.IDS_AITAG_RESULT.Replace("[NUMBER]", numberOfTagFound.ToString());
				}
				if (numberOfFacesFound > 0)
				{
					message = message + "\r\n-  " + Strings.IDS_FACE_RESULT.Replace("[NUMBER]", numberOfFacesFound.ToString());
				}
				if (numberOfTextTagFound > 0)
				{
					message = message + "\r\n-  " + Strings.IDS_TEXT_RESULT.Replace("[NUMBER]", numberOfTextTagFound.ToString());
				}
				CommonMessageBox resultMessageBox = new CommonMessageBox(this, message, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
				isOpenDialogFinish = false;
				resultMessageBox.ShowDialog();
				isOpenDialogFinish = true;
				if (analyzeCount > 0)
				{
					if (DetectScene || DetectFace)
					{
						// Averages divide the span's ticks by the processed count. Example: 120 s
						// over 300 photos logs "0.40" seconds per photo.
						MHStackTrace.Instance.TraceMessage("Detect ai tag and face total time:" + aitagSummaryTime + ", {0} seconds per photo.", new TimeSpan(detectAITagTotalTime.Ticks / analyzeCount).TotalSeconds.ToString("0.00"));
					}
					if (DetectScene)
					{
						string detectTagTimeString = ((detectTagTime.TotalSeconds >= 1.0) ? GetTotalTime(detectTagTime) : detectTagTime.TotalSeconds.ToString("0.00"));
						MHStackTrace.Instance.TraceMessage("AI Tag analysis: {0} totally, {1} seconds per photo.", detectTagTimeString, new TimeSpan(detectTagTime.Ticks / analyzeCount).TotalSeconds.ToString("0.00"));
					}
					if (DetectFace)
					{
						string detectFaceTimeString = ((detectFaceTime.TotalSeconds >= 1.0) ? GetTotalTime(detectFaceTime) : detectFaceTime.TotalSeconds.ToString("0.00"));
						MHStackTrace.Instance.TraceMessage("Face analysis: {0} totally, {1} seconds per photo.", detectFaceTimeString, new TimeSpan(detectFaceTime.Ticks / analyzeCount).TotalSeconds.ToString("0.00"));
					}
				}
				if (analyzeCountText > 0 && DetectText)
				{
					MHStackTrace.Instance.TraceMessage("Text analysis: {0} totally, {1} seconds per photo.", textTagSummaryTime, new TimeSpan(detectTextTotalTime.Ticks / analyzeCountText).TotalSeconds.ToString("0.00"));
				}
			}
			MHStackTrace.Instance.TraceMessage((numberOfTagFound + textTagCount).ToString() + " tags found, " + imageTags.Count().ToString() + " images found.");
		}));
	}

	/// <summary>
	/// Joins the non-zero hours, minutes and seconds with localized unit words. Example: 3725 s
	/// gives "1 hours 2 minutes 5 seconds" in the English strings, and an all-zero span gives "0
	/// seconds".
	/// </summary>
	private string GetTotalTime(TimeSpan time)
	{
		string str = string.Empty;
		int hour = time.Hours;
		int min = time.Minutes;
		int sec = time.Seconds;
		if (hour > 0)
		{
			str = hour + " " + Strings.IDS_HOURS;
		}
		if (min > 0)
		{
			if (string.IsNullOrEmpty(str))
			{
				str = min + " " + Strings.IDS_MINUTES;
			}
			else
			{
				str = str + " " + min + " " + Strings.IDS_MINUTES;
			}
		}
		if (sec > 0)
		{
			if (string.IsNullOrEmpty(str))
			{
				str = sec + " " + Strings.IDS_SECONDS;
			}
			else
			{
				str = str + " " + sec + " " + Strings.IDS_SECONDS;
			}
		}
		if (hour <= 0 && min <= 0 && sec <= 0)
		{
			str = sec + " " + Strings.IDS_SECONDS;
		}
		return str;
	}

	/// <summary>
	/// Builds a label holding a white hyperlink. A click opens the link in the default browser,
	/// marks the event handled and records two analytics events, the second carrying gaAction.
	/// </summary>
	private FrameworkElement GetMediaHomeLinkElement(string gaAction)
	{
		Label label = new Label();
		Hyperlink hyper = new Hyperlink(new Run(Strings.IDS_MANAGE_TAGS_IN_MEDIAHOME)
		{
			FontSize = 14.0,
			Foreground = Brushes.White
		})
		{
			NavigateUri = new Uri("https://www.shop.example/redir.php?id=13345&x-source=software.market"),
			Foreground = Brushes.White
		};
		hyper.RequestNavigate += delegate(object sender, RequestNavigateEventArgs e)
		{
			Process.Start(e.Uri.AbsoluteUri);
			e.Handled = true;
			GAnalyticsHelper.TrackLevelOneEvent("Go to NMH screen", "General", "Go to NMH");
			GAnalyticsHelper.TrackLevelTwoEvent("Go to NMH screen", "Go to NMH", gaAction);
		};
		label.Content = hyper;
		return label;
	}

	/// <summary>
	/// Showing plays the "showPanel" storyboard. Hiding first captures any width the user dragged,
	/// then plays "hidePanel".
	/// </summary>
	private void ShowTagPanel(bool show)
	{
		ShowPanel = show;
		if (show && !fullScreen)
		{
			((Storyboard)FindResource("showPanel")).Begin();
			return;
		}
		// A pixel width means the splitter was dragged. The show storyboard is rebuilt to animate
		// back to that width, and the column is returned to Auto so the hide animation can shrink
		// the panel.
		ColumnDefinition width = rootGrid.ColumnDefinitions[2];
		if (width.Width.GridUnitType == GridUnitType.Pixel)
		{
			DoubleAnimation sourceAnimation = (DoubleAnimation)((Storyboard)FindResource("showPanel")).Children[0];
			DoubleAnimation animation = new DoubleAnimation(width.Width.Value, sourceAnimation.Duration);
			// With FillBehavior.Stop the animated value is dropped when the animation ends, so
			// DoubleAnimation_Completed writes the final width into the panel's own property.
			animation.FillBehavior = FillBehavior.Stop;
			animation.Completed += DoubleAnimation_Completed;
			Storyboard.SetTarget(animation, rightPanel);
			Storyboard.SetTargetProperty(animation, Storyboard.GetTargetProperty(sourceAnimation));
			Storyboard storyboard = new Storyboard();
			storyboard.Children.Add(animation);
			storyboard.Freeze();
			// Replacing the resource makes the next FindResource("showPanel") return the rebuilt
			// storyboard.
			base.Resources.Remove("showPanel");
			base.Resources.Add("showPanel", storyboard);
			width.Width = new GridLength(0.0, GridUnitType.Auto);
		}
		((Storyboard)FindResource("hidePanel")).Begin();
	}

	private void Select_Tags(object sender, RoutedEventArgs e)
	{
		// Toggles through the public getter, which reads false in full screen, then applies the
		// new state.
		ShowPanel = !ShowPanel;
		ShowTagPanel(ShowPanel);
	}

	private void Select_Update(object sender, RoutedEventArgs e)
	{
		CheckAndShowNewVersionDetailInfoDialog(mustShowDialog: true);
	}

	private void Select_Market(object sender, RoutedEventArgs e)
	{
		if (CanOpenExternalLink)
		{
			Process.Start("https://www.shop.example/redir.php?id=13345&x-source=software.market");
			GAnalyticsHelper.TrackLevelOneEvent("Go to NMH screen", "General", "Go to NMH");
			GAnalyticsHelper.TrackLevelTwoEvent("Go to NMH screen", "Go to NMH", "Market");
		}
	}

	private void Select_Option(object sender, RoutedEventArgs e)
	{
		new OptionDialog
		{
			Owner = this
		}.ShowDialog();
	}

	private void Select_About(object sender, RoutedEventArgs e)
	{
		isOpenDialogFinish = false;
		new About
		{
			Owner = this
		}.ShowDialog();
		isOpenDialogFinish = true;
	}

	private void Select_Knowhow(object sender, RoutedEventArgs e)
	{
		BraveRexHelper.LaunchEllemexKnownHow();
	}

	/// <summary>
	/// Same guard, confirmation and deferred-abort pattern as GoToHome, but the target is the
	/// advertisement screen with the download banner enabled; it does nothing when already there.
	/// </summary>
	private void Select_B2BAdvertisement(object sender, RoutedEventArgs e)
	{
		if (Screen == Screens.Scanning2 && IsScanningFiles)
		{
			return;
		}
		bool needConfirm = false;
		needConfirm = ((screen == Screens.AddFolder) ? (selectedItems.Count > 0) : ((screen == Screens.TagsView) ? (tags.Count() > 0) : (screen != Screens.Welcome && screen != Screens.Welcome2 && screen != Screens.B2BAdvertisement)));
		if (needConfirm)
		{
			CommonMessageBox commonMessageBox = new CommonMessageBox(this, Strings.IDS_GO_HOME_CONFIRM, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.YesNo);
			commonMessageBox.ShowDialog();
			if (commonMessageBox.Result != MessageBoxButtons.Yes)
			{
				return;
			}
		}
		if (Screen == Screens.Scanning2)
		{
			abortAction = delegate
			{
				Dispatcher.BeginInvoke(new Action(delegate
				{
					selectedItems.Clear();
					OnPropertyChanged("HasSelectedItems");
					IsShowDownload = true;
					Screen = Screens.B2BAdvertisement;
					Reset(reset: true);
				}));
			};
			StopDetecting();
		}
		else if (Screen != Screens.B2BAdvertisement)
		{
			selectedItems.Clear();
			OnPropertyChanged("HasSelectedItems");
			IsShowDownload = true;
			Screen = Screens.B2BAdvertisement;
			Reset(reset: true);
		}
	}

	private void Select_Feedback(object sender, RoutedEventArgs e)
	{
		if (CanOpenExternalLink)
		{
			// The German UI culture gets its own page; every other culture gets the default page.
			if (CultureInfo.CurrentUICulture.Name == "de-DE")
			{
				Process.Start("https://knowhow.example/?p=20781&lang=de");
			}
			else
			{
				Process.Start("https://knowhow.example/?p=20777");
			}
		}
	}

	private void Close_Click(object sender, RoutedEventArgs e)
	{
		ShowTagPanel(show: false);
	}

	/// <summary>
	/// Must run on the UI thread because the count string and ImageCount are bound; the workers
	/// reach it through dispatcher.Invoke.
	/// </summary>
	private void AddImage(string image)
	{
		allImages.Add(image);
		IndexImagesString = string.Format("{0} {1} {2}", Strings.IDS_FOUND, allImages.Count(), Strings.IDS_IMAGES);
		OnPropertyChanged("ImageCount");
	}

	private void UpdateCPUTimerProc(object? sender, EventArgs e)
	{
		int cpuUsage = ImageScanner.Instance.GetCPUUsage();
		CPUUsage = "CPU  " + cpuUsage + "%";
		OnPropertyChanged("CPUUsage");
	}

	/// <summary>
	/// Reads the handler once and raises one event per name, in the order given.
	/// </summary>
	private void OnPropertyChanged(params string[] properties)
	{
		PropertyChangedEventHandler propertyChangedHandler = this.PropertyChanged;
		if (propertyChangedHandler != null)
		{
			foreach (string property in properties)
			{
				propertyChangedHandler(this, new PropertyChangedEventArgs(property));
			}
		}
	}

	/// <summary>
	/// An empty list counts as all selected, because no item is unchecked. Example: no text tags
	/// makes IsAllSelectedText true.
	/// </summary>
	public void SelectChanged()
	{
		if (SelectScene)
		{
			IsAllSelected = !tags.Any((AITagBase tag) => tag.ChildTags.Any((AITag t) => !t.IsCheckBoxSelected));
		}
		else
		{
			IsAllSelectedText = !textTags.Any((AITag tag) => !tag.IsCheckBoxSelected);
		}
	}

	/// <summary>
	/// Toggles every top-level tag, or every text tag, to the opposite of the current all-selected
	/// state, then stores that state.
	/// </summary>
	private void SelectAllButton_Click(object sender, RoutedEventArgs e)
	{
		if (SelectScene)
		{
			bool selected = !IsAllSelected;
			foreach (AITagBase tag in tags)
			{
				tag.IsCheckBoxSelected = selected;
			}
			IsAllSelected = selected;
		}
		else
		{
			bool value = !IsAllSelectedText;
			foreach (AITag textTag in textTags)
			{
				textTag.IsCheckBoxSelected = value;
			}
			IsAllSelectedText = value;
		}
	}

	/// <summary>
	/// Leaving select mode unchecks each top-level tag and its direct items in the scene list, or
	/// every text tag in the text list; entering it changes no checks.
	/// </summary>
	private void SelectButton_Click(object sender, RoutedEventArgs e)
	{
		if (SelectScene)
		{
			IsShowCheckBox = !IsShowCheckBox;
			if (!IsShowCheckBox)
			{
				foreach (AITagBase tag in tags)
				{
					tag.IsCheckBoxSelected = false;
					if (tag is ParentAITag parentTag)
					{
						foreach (AITagBase childTag in parentTag.ItemsCollection)
						{
							childTag.IsCheckBoxSelected = false;
						}
					}
				}
			}
		}
		else
		{
			IsShowCheckBox = !IsShowCheckBox;
			if (IsShowCheckBox)
			{
				return;
			}
			foreach (AITag textTag in textTags)
			{
				textTag.IsCheckBoxSelected = false;
			}
		}
	}

	/// <summary>
	/// Copies tagged files into one subfolder per tag under a chosen folder, on a background thread
	/// with a progress dialog. When the feature is not licensed, the link opens instead if links
	/// are allowed, and nothing is copied. When nothing is checked, every tag's files are used.
	/// </summary>
	private void CopyFilesButton_Click(object sender, RoutedEventArgs e)
	{
		if (IsCopyFolderLimited)
		{
			if (CanOpenExternalLink)
			{
				Process.Start("https://www.shop.example/redir.php?id=13345&x-source=software.market");
			}
			return;
		}
		// The copy stops early when there are no results at all, or when checkboxes are shown but
		// none is checked.
		if (selectScene)
		{
			if (ThumbnailManage.IsNullOrEmpty(imageTags) && ThumbnailManage.IsNullOrEmpty(imageTexts) && ThumbnailManage.IsNullOrEmpty(faceTags))
			{
				return;
			}
			if (IsShowCheckBox && !tags.Any((AITagBase tag) => tag.ChildTags.Any((AITag item) => item.IsCheckBoxSelected)))
			{
				return;
			}
		}
		if (selectText)
		{
			if (ThumbnailManage.IsNullOrEmpty(TextTags))
			{
				return;
			}
			if (IsShowCheckBox && !TextTags.Any((AITag tag) => tag.IsCheckBoxSelected))
			{
				return;
			}
		}
		bool copyAll = false;
		List<KeyValuePair<string, List<string>>> tagFiles = new List<KeyValuePair<string, List<string>>>();
		if (selectScene)
		{
			foreach (AITagBase sceneTag in tags)
			{
				tagFiles.AddRange(from t in sceneTag.ChildTags
					where t.IsCheckBoxSelected
					select new KeyValuePair<string, List<string>>(t.Name, t.Files.Select((TagFile item) => item.FilePath).ToList()));
			}
		}
		else
		{
			tagFiles.AddRange(from tag in textTags
				where tag.IsCheckBoxSelected
				select new KeyValuePair<string, List<string>>(tag.Name, tag.Files.Select((TagFile item) => item.FilePath).ToList()));
		}
		// With no leaf checked, every leaf of every tag is added, so the list covers all results.
		if (selectScene && !tags.Any((AITagBase tag) => tag.ChildTags.Any((AITag t) => t.IsCheckBoxSelected)))
		{
			copyAll = true;
			foreach (AITagBase allTag in tags)
			{
				tagFiles.AddRange(allTag.ChildTags.Select((AITag t) => new KeyValuePair<string, List<string>>(t.Name, t.Files.Select((TagFile item) => item.FilePath).ToList())));
			}
		}
		else if (selectText && !textTags.Any((AITag tag) => tag.IsCheckBoxSelected))
		{
			copyAll = true;
			tagFiles.AddRange(textTags.Select((AITag tag) => new KeyValuePair<string, List<string>>(tag.Name, tag.Files.Select((TagFile item) => item.FilePath).ToList())));
		}
		// copyAll also becomes true when every top-level tag is checked; it only chooses the
		// analytics label.
		if (selectScene && tags.All((AITagBase tag) => tag.IsCheckBoxSelected))
		{
			copyAll = true;
		}
		else if (selectText && textTags.All((AITag tag) => tag.IsCheckBoxSelected))
		{
			copyAll = true;
		}
		// The total is the number of file entries across all tags, not distinct files. Example: a
		// photo in both Beach and Outdoor counts twice and is copied into both folders.
		int sum = 0;
		foreach (KeyValuePair<string, List<string>> tagFileItem in tagFiles)
		{
			sum += tagFileItem.Value.Count();
		}
		if (sum <= 0)
		{
			return;
		}
		isOpenDialogFinish = false;
		System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
		if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
		{
			isOpenDialogFinish = true;
			copyFileFolder = folderDialog.SelectedPath;
		}
		else
		{
			isOpenDialogFinish = true;
			return;
		}
		if (ThumbnailManage.IsNullOrEmpty(copyFileFolder))
		{
			return;
		}
		progress = 0.0;
		isFinished = false;
		dialog = new ProgressDialog(Strings.IDS_COPY_FILES);
		dialog.text.Text = Strings.IDS_COPY_FILES;
		dialog.progressBar.Value = 0.0;
		dialog.button.Visibility = Visibility.Visible;
		dialog.Closing += Dialog_Closing;
		dialog.Closed += Dialog_Closed;
		// Ticks on the UI dispatcher every half second and feeds the bar from progress, which the
		// worker updates.
		updateTimer = new DispatcherTimer(TimeSpan.FromSeconds(0.5), DispatcherPriority.Background, UpdateTimerProc, Dispatcher.CurrentDispatcher);
		updateTimer.IsEnabled = true;
		Thread thread = new Thread(() =>
		{
			int copiedCount = 0;
			foreach (KeyValuePair<string, List<string>> tagFile in tagFiles)
			{
				if (dialog.IsCanceled)
				{
					break;
				}
				foreach (string filePath in tagFile.Value)
				{
					if (dialog.IsCanceled)
					{
						break;
					}
					try
					{
						if (!ThumbnailManage.IsNullOrEmpty(filePath) && File.Exists(filePath))
						{
							// Each file goes to a subfolder named after its tag. The containment
							// check skips the file when a tag name would resolve outside the
							// chosen folder.
							string targetFolder = System.IO.Path.Combine(copyFileFolder, tagFile.Key);
							if (IsInsideFolder(copyFileFolder, targetFolder))
							{
								if (!Directory.Exists(targetFolder))
								{
									Directory.CreateDirectory(targetFolder);
								}
								// The name is the text after the last backslash. File.Copy does
								// not overwrite, so an existing target throws; the exception is
								// traced and the file still counts as processed.
								string fileName = filePath.Substring(filePath.LastIndexOf("\\") + 1);
								File.Copy(filePath, System.IO.Path.Combine(targetFolder, fileName));
							}
						}
					}
					catch (Exception exception)
					{
						MHStackTrace.Instance.Trace(exception);
					}
					copiedCount++;
					// Progress counts every entry, including skipped and failed ones. Example: 3
					// of 12 done gives 0.25, and the last entry gives exactly 1.0, which lets the
					// timer close the dialog.
					progress = copiedCount * 1.0 / sum;
				}
			}
		});
		thread.Start();
		updateTimer.Start();
		// ShowDialog blocks until the timer or the user closes the dialog; the worker thread is
		// not awaited.
		dialog.ShowDialog();
		if (copyAll)
		{
			GAnalyticsHelper.TrackLevelOneEvent("Copy Tag screen", "General", "Auto categorize");
			GAnalyticsHelper.TrackLevelTwoEvent("Copy Tag screen", "Auto categorize", "Copy all tags");
		}
		else
		{
			GAnalyticsHelper.TrackLevelOneEvent("Copy Tag screen", "General", "Auto categorize");
			GAnalyticsHelper.TrackLevelTwoEvent("Copy Tag screen", "Auto categorize", "Copy some tags");
		}
	}

	/// <summary>
	/// Both paths are made absolute and stripped of trailing separators, then compared ignoring
	/// case. Example: base "C:\Out" with path "C:\Out\..\x" resolves to "C:\x" and is rejected.
	/// "C:\Out\Sun" is accepted, and so is "C:\Out" itself.
	/// </summary>
	private static bool IsInsideFolder(string baseFolder, string path)
	{
		string basePath = System.IO.Path.GetFullPath(baseFolder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
		string fullPath = System.IO.Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
		if (string.Equals(fullPath, basePath, StringComparison.OrdinalIgnoreCase))
		{
			return true;
		}
		return fullPath.StartsWith(basePath + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Same licensing and empty checks as copy. Unless the user chose never to see it again, an
	/// explanatory box is shown first, and a false result cancels the save with an analytics event.
	/// </summary>
	private void SaveTagsButton_Click(object sender, RoutedEventArgs e)
	{
		if (IsSaveTagLimited)
		{
			if (CanOpenExternalLink)
			{
				Process.Start("https://www.shop.example/redir.php?id=13345&x-source=software.market");
			}
			return;
		}
		if (selectScene)
		{
			if (ThumbnailManage.IsNullOrEmpty(imageTags) && ThumbnailManage.IsNullOrEmpty(imageTexts) && ThumbnailManage.IsNullOrEmpty(faceTags))
			{
				return;
			}
			if (IsShowCheckBox && !tags.Any((AITagBase tag) => tag.ChildTags.Any((AITag t) => t.IsCheckBoxSelected)))
			{
				return;
			}
		}
		if (selectText)
		{
			if (ThumbnailManage.IsNullOrEmpty(TextTags))
			{
				return;
			}
			if (IsShowCheckBox && !TextTags.Any((AITag tag) => tag.IsCheckBoxSelected))
			{
				return;
			}
		}
		if (IsShowSaveTagsMessage())
		{
			isOpenDialogFinish = false;
			SaveTagsMessageBox saveTagsMessageBox = new SaveTagsMessageBox
			{
				Owner = this
			};
			saveTagsMessageBox.ShowDialog();
			if (saveTagsMessageBox.IsNeverShowMeAgain)
			{
				SetNeverShowMeAgain();
			}
			isOpenDialogFinish = true;
			if (!saveTagsMessageBox.Result)
			{
				GAnalyticsHelper.TrackLevelOneEvent("Save tag screen", "General", "Save tags");
				GAnalyticsHelper.TrackLevelTwoEvent("Save tag screen", "Save tags", "Save tags but no in message");
				return;
			}
		}
		SaveTags();
	}

	/// <summary>
	/// Same licensing and empty checks as save, then a Yes/No confirmation; any answer other than
	/// Yes records an analytics event and removes nothing.
	/// </summary>
	private void RemoveTagsButton_Click(object sender, RoutedEventArgs e)
	{
		if (IsSaveTagLimited)
		{
			if (CanOpenExternalLink)
			{
				Process.Start("https://www.shop.example/redir.php?id=13345&x-source=software.market");
			}
			return;
		}
		if (selectScene)
		{
			if (ThumbnailManage.IsNullOrEmpty(imageTags) && ThumbnailManage.IsNullOrEmpty(imageTexts) && ThumbnailManage.IsNullOrEmpty(faceTags))
			{
				return;
			}
			if (IsShowCheckBox && !tags.Any((AITagBase tag) => tag.ChildTags.Any((AITag t) => t.IsCheckBoxSelected)))
			{
				return;
			}
		}
		if (selectText)
		{
			if (ThumbnailManage.IsNullOrEmpty(TextTags))
			{
				return;
			}
			if (IsShowCheckBox && !TextTags.Any((AITag tag) => tag.IsCheckBoxSelected))
			{
				return;
			}
		}
		isOpenDialogFinish = false;
		CommonMessageBox commonMessageBox = new CommonMessageBox(this, Strings.IDS_REMOVE_TAG_CONFIRM, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.YesNo);
		commonMessageBox.ShowDialog();
		if (commonMessageBox.Result == MessageBoxButtons.Yes)
		{
			RemoveTags();
			return;
		}
		GAnalyticsHelper.TrackLevelOneEvent("Save tag screen", "General", "Remove tags");
		GAnalyticsHelper.TrackLevelTwoEvent("Save tag screen", "Remove tags", "Remove tags but no in message");
	}

	/// <summary>
	/// Builds the same file list that SaveTags would use and reports whether any entry is a JPEG.
	/// OnClosing asks about saving only when saving would actually write something.
	/// </summary>
	private bool ShowSaveTagsMessage()
	{
		List<KeyValuePair<string, List<string>>> tagFiles = new List<KeyValuePair<string, List<string>>>();
		if (selectScene)
		{
			foreach (AITagBase sceneTag in tags)
			{
				tagFiles.AddRange(from t in sceneTag.ChildTags
					where t.IsCheckBoxSelected
					select new KeyValuePair<string, List<string>>(t.Name, t.Files.Select((TagFile item) => item.FilePath).ToList()));
			}
		}
		else
		{
			tagFiles.AddRange(from tag in textTags
				where tag.IsCheckBoxSelected
				select new KeyValuePair<string, List<string>>(tag.Name, tag.Files.Select((TagFile item) => item.FilePath).ToList()));
		}
		if (selectScene && !tags.Any((AITagBase tag) => tag.ChildTags.Any((AITag t) => t.IsCheckBoxSelected)))
		{
			foreach (AITagBase allTag in tags)
			{
				tagFiles.AddRange(allTag.ChildTags.Select((AITag t) => new KeyValuePair<string, List<string>>(t.Name, t.Files.Select((TagFile item) => item.FilePath).ToList())));
			}
		}
		else if (selectText && !textTags.Any((AITag tag) => tag.IsCheckBoxSelected))
		{
			tagFiles.AddRange(textTags.Select((AITag tag) => new KeyValuePair<string, List<string>>(tag.Name, tag.Files.Select((TagFile item) => item.FilePath).ToList())));
		}
		int sum = 0;
		foreach (KeyValuePair<string, List<string>> tagFileItem in tagFiles)
		{
			sum += tagFileItem.Value.Count();
		}
		if (sum <= 0)
		{
			return false;
		}
		foreach (KeyValuePair<string, List<string>> tagFile in tagFiles)
		{
			foreach (string file in tagFile.Value)
			{
				if (BraveRexHelper.isJPEG(file))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Writes each tag's name into the keywords of every JPEG it holds, on a background thread with
	/// the shared progress dialog. Files of other types are counted but not changed. Any exception
	/// or failed save sets saveFailed, which is reported after the dialog closes.
	/// </summary>
	private void SaveTags()
	{
		bool saveAll = false;
		List<KeyValuePair<string, List<string>>> tagFiles = new List<KeyValuePair<string, List<string>>>();
		if (selectScene)
		{
			foreach (AITagBase sceneTag in tags)
			{
				tagFiles.AddRange(from t in sceneTag.ChildTags
					where t.IsCheckBoxSelected
					select new KeyValuePair<string, List<string>>(t.DisplayName, t.Files.Select((TagFile item) => item.FilePath).ToList()));
			}
		}
		else
		{
			tagFiles.AddRange(from tag in textTags
				where tag.IsCheckBoxSelected
				select new KeyValuePair<string, List<string>>(tag.DisplayName, tag.Files.Select((TagFile item) => item.FilePath).ToList()));
		}
		if (selectScene && !tags.Any((AITagBase tag) => tag.ChildTags.Any((AITag t) => t.IsCheckBoxSelected)))
		{
			saveAll = true;
			foreach (AITagBase allTag in tags)
			{
				tagFiles.AddRange(allTag.ChildTags.Select((AITag t) => new KeyValuePair<string, List<string>>(t.DisplayName, t.Files.Select((TagFile item) => item.FilePath).ToList())));
			}
		}
		else if (selectText && !textTags.Any((AITag tag) => tag.IsCheckBoxSelected))
		{
			saveAll = true;
			tagFiles.AddRange(textTags.Select((AITag tag) => new KeyValuePair<string, List<string>>(tag.Name, tag.Files.Select((TagFile item) => item.FilePath).ToList())));
		}
		int sum = 0;
		foreach (KeyValuePair<string, List<string>> tagFileItem in tagFiles)
		{
			sum += tagFileItem.Value.Count();
		}
		if (sum <= 0)
		{
			return;
		}
		progress = 0.0;
		isFinished = false;
		bool saveFailed = false;
		dialog = new ProgressDialog(Strings.IDS_PANEL_SAVE_TAGS);
		dialog.text.Text = Strings.IDS_PANEL_SAVE_TAGS;
		dialog.progressBar.Value = 0.0;
		dialog.button.Visibility = Visibility.Visible;
		dialog.Closing += Dialog_Closing;
		dialog.Closed += Dialog_Closed;
		updateTimer = new DispatcherTimer(TimeSpan.FromSeconds(0.5), DispatcherPriority.Background, UpdateTimerProc, Dispatcher.CurrentDispatcher);
		updateTimer.IsEnabled = true;
		Thread thread = new Thread(() =>
		{
			int processedCount = 0;
			foreach (KeyValuePair<string, List<string>> tagFile in tagFiles)
			{
				if (dialog.IsCanceled)
				{
					break;
				}
				foreach (string filePath in tagFile.Value)
				{
					if (dialog.IsCanceled)
					{
						break;
					}
					if (BraveRexHelper.isJPEG(filePath))
					{
						try
						{
							AITagMetadata.JpegMetadataAdapter jpegMetadataAdapter = new AITagMetadata.JpegMetadataAdapter(filePath);
							if (jpegMetadataAdapter.Metadata != null && jpegMetadataAdapter.Metadata.Keywords != null)
							{
								// The keyword is added without checking for an existing copy;
								// Keywords decides how duplicates are handled.
								jpegMetadataAdapter.Metadata.Keywords.Add(tagFile.Key);
								if (!jpegMetadataAdapter.Save())
								{
									saveFailed = true;
								}
							}
						}
						catch (Exception exception)
						{
							MHStackTrace.Instance.Trace(exception);
							saveFailed = true;
						}
					}
					processedCount++;
					progress = processedCount * 1.0 / sum;
				}
			}
		});
		thread.Start();
		updateTimer.Start();
		dialog.ShowDialog();
		if (saveFailed)
		{
			CommonMessageBox commonMessageBox = new CommonMessageBox(this, Strings.IDS_SAVE_FAILED, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
			commonMessageBox.ShowDialog();
		}
		// Marked saved after the dialog closes, including after a cancel or a failure, so closing
		// no longer prompts.
		isSaved = true;
		if (saveAll)
		{
			GAnalyticsHelper.TrackLevelOneEvent("Save tag screen", "General", "Save tags");
			GAnalyticsHelper.TrackLevelTwoEvent("Save tag screen", "Save tags", "Save all tags");
		}
		else
		{
			GAnalyticsHelper.TrackLevelOneEvent("Save tag screen", "General", "Save tags");
			GAnalyticsHelper.TrackLevelTwoEvent("Save tag screen", "Save tags", "Save some tags");
		}
	}

	/// <summary>
	/// Mirror of SaveTags. For each JPEG it removes the first keyword equal to the tag name,
	/// ignoring case, and saves only when one was removed.
	/// </summary>
	private void RemoveTags()
	{
		bool saveAll = false;
		List<KeyValuePair<string, List<string>>> tagFiles = new List<KeyValuePair<string, List<string>>>();
		if (selectScene)
		{
			foreach (AITagBase sceneTag in tags)
			{
				tagFiles.AddRange(from t in sceneTag.ChildTags
					where t.IsCheckBoxSelected
					select new KeyValuePair<string, List<string>>(t.DisplayName, t.Files.Select((TagFile item) => item.FilePath).ToList()));
			}
		}
		else
		{
			tagFiles.AddRange(from tag in textTags
				where tag.IsCheckBoxSelected
				select new KeyValuePair<string, List<string>>(tag.DisplayName, tag.Files.Select((TagFile item) => item.FilePath).ToList()));
		}
		if (selectScene && !tags.Any((AITagBase tag) => tag.ChildTags.Any((AITag t) => t.IsCheckBoxSelected)))
		{
			saveAll = true;
			foreach (AITagBase allTag in tags)
			{
				tagFiles.AddRange(allTag.ChildTags.Select((AITag t) => new KeyValuePair<string, List<string>>(t.DisplayName, t.Files.Select((TagFile item) => item.FilePath).ToList())));
			}
		}
		else if (selectText && !textTags.Any((AITag tag) => tag.IsCheckBoxSelected))
		{
			saveAll = true;
			tagFiles.AddRange(textTags.Select((AITag tag) => new KeyValuePair<string, List<string>>(tag.Name, tag.Files.Select((TagFile item) => item.FilePath).ToList())));
		}
		int sum = 0;
		foreach (KeyValuePair<string, List<string>> tagFileItem in tagFiles)
		{
			sum += tagFileItem.Value.Count();
		}
		if (sum <= 0)
		{
			return;
		}
		progress = 0.0;
		isFinished = false;
		bool saveFailed = false;
		dialog = new ProgressDialog(Strings.IDS_BUTTON_REMOVE_TAGS);
		dialog.text.Text = Strings.IDS_BUTTON_REMOVE_TAGS;
		dialog.progressBar.Value = 0.0;
		dialog.button.Visibility = Visibility.Visible;
		dialog.Closing += Dialog_Closing;
		dialog.Closed += Dialog_Closed;
		updateTimer = new DispatcherTimer(TimeSpan.FromSeconds(0.5), DispatcherPriority.Background, UpdateTimerProc, Dispatcher.CurrentDispatcher);
		updateTimer.IsEnabled = true;
		Thread thread = new Thread(() =>
		{
			int processedCount = 0;
			foreach (KeyValuePair<string, List<string>> tagFile in tagFiles)
			{
				if (dialog.IsCanceled)
				{
					break;
				}
				foreach (string filePath in tagFile.Value)
				{
					if (dialog.IsCanceled)
					{
						break;
					}
					if (BraveRexHelper.isJPEG(filePath))
					{
						try
						{
							AITagMetadata.JpegMetadataAdapter jpegMetadataAdapter = new AITagMetadata.JpegMetadataAdapter(filePath);
							if (jpegMetadataAdapter.Metadata != null && jpegMetadataAdapter.Metadata.Keywords != null)
							{
								// Only the first match is removed; the comparison ignores case.
								string? keyword = jpegMetadataAdapter.Metadata.Keywords.FirstOrDefault((string k) => k.Equals(tagFile.Key, StringComparison.OrdinalIgnoreCase));
								if (!string.IsNullOrEmpty(keyword))
								{
									jpegMetadataAdapter.Metadata.Keywords.Remove(keyword);
									if (!jpegMetadataAdapter.Save())
									{
										saveFailed = true;
									}
								}
							}
						}
						catch (Exception exception)
						{
							MHStackTrace.Instance.Trace(exception);
							saveFailed = true;
						}
					}
					processedCount++;
					progress = processedCount * 1.0 / sum;
				}
			}
		});
		thread.Start();
		updateTimer.Start();
		dialog.ShowDialog();
		if (saveFailed)
		{
			CommonMessageBox commonMessageBox = new CommonMessageBox(this, Strings.IDS_SAVE_FAILED, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
			commonMessageBox.ShowDialog();
		}
		isSaved = true;
		if (saveAll)
		{
			GAnalyticsHelper.TrackLevelOneEvent("Save tag screen", "General", "Remove tags");
			GAnalyticsHelper.TrackLevelTwoEvent("Save tag screen", "Remove tags", "Remove all tags");
		}
		else
		{
			GAnalyticsHelper.TrackLevelOneEvent("Save tag screen", "General", "Remove tags");
			GAnalyticsHelper.TrackLevelTwoEvent("Save tag screen", "Remove tags", "Remove some tags");
		}
	}

	/// <summary>
	/// Returns false only when the registry value reads exactly "1". A missing key or value, or any
	/// other value, shows the message.
	/// </summary>
	private bool IsShowSaveTagsMessage()
	{
		RegistryKey myKey = Registry.CurrentUser.OpenSubKey(AITagRegistryKey, writable: false);
		if (myKey != null)
		{
			string value = myKey.GetValue("NeverShowSaveTagsMessage")?.ToString();
			if (value != null)
			{
				if (!(value == "1"))
				{
					return true;
				}
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Stored as a DWORD, which GetValue returns as an int whose ToString is "1", matching the
	/// check above.
	/// </summary>
	private void SetNeverShowMeAgain()
	{
		try
		{
			using RegistryKey key = Registry.CurrentUser.CreateSubKey(AITagRegistryKey);
			if (key != null)
			{
				key.SetValue("NeverShowSaveTagsMessage", 1, RegistryValueKind.DWord);
			}
		}
		catch (Exception exception)
		{
			MHStackTrace.Instance.Trace(exception);
		}
	}

	/// <summary>
	/// Always true, so both copy buttons are enabled at construction.
	/// </summary>
	private bool IsShowCopyFiles()
	{
		return true;
	}

	private void CopyFilesTipButton_Click(object sender, RoutedEventArgs e)
	{
		if (CanOpenExternalLink)
		{
			// German UI culture gets its own help page; every other culture gets the default.
			if (CultureInfo.CurrentUICulture.Name == "de-DE")
			{
				Process.Start("https://knowhow.example/?p=17386&lang=de");
			}
			else
			{
				Process.Start("https://knowhow.example/?p=17383");
			}
		}
	}

	private void InfoTipButton_Click(object sender, RoutedEventArgs e)
	{
		if (CanOpenExternalLink)
		{
			if (CultureInfo.CurrentUICulture.Name == "de-DE")
			{
				Process.Start("https://knowhow.example/?p=20781&lang=de");
			}
			else
			{
				Process.Start("https://knowhow.example/?p=17052");
			}
		}
	}

	/// <summary>
	/// Lets the custom toolbar drag the window.
	/// </summary>
	private void Toolbar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		DragMove();
	}

	/// <summary>
	/// Creates a single-instance server stream and a background thread to serve it. If another
	/// process already owns the pipe name, creation throws, the error is traced and no listener
	/// starts. Any other exception is traced too, leaving no new thread.
	/// </summary>
	private void StartAITagPipe()
	{
		try
		{
			if (serverPipe != null && !pipeConnected)
			{
				serverPipe.Abort();
			}
			serverPipe = null;
			try
			{
				pipeServer = new NamedPipeServerStream("1D785150-7016-44B7-8CB6-7CD324B796A0", PipeDirection.InOut, 1);
			}
			catch (Exception exception)
			{
				MHStackTrace.Instance.Trace(exception);
				return;
			}
			serverPipe = new Thread(ServerThread);
			serverPipe.Name = "pipeServer";
			serverPipe.IsBackground = true;
			serverPipe.Start();
		}
		catch (Exception exception)
		{
			MHStackTrace.Instance.Trace(exception);
		}
	}

	/// <summary>
	/// While no client is connected, clears restartPipe and dials in with a short timeout. The
	/// waiting thread then wakes, finds no usable request, closes the stream and does not listen
	/// again. A connect timeout is only traced.
	/// </summary>
	private void AbortServer()
	{
		try
		{
			if (!pipeConnected)
			{
				restartPipe = false;
				NamedPipeClientStream clientStream = new NamedPipeClientStream(".", "1D785150-7016-44B7-8CB6-7CD324B796A0", PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
				clientStream.Connect(500);
				clientStream.Close();
				clientStream.Dispose();
			}
		}
		catch (Exception exception)
		{
			MHStackTrace.Instance.Trace(exception);
		}
	}

	/// <summary>
	/// Serves one request per connection. It accepts an exit request, the same source/result form
	/// as the command line handed to Analyze, or five '|'-separated parts: executable, "-path",
	/// paths, "-mode", digit. Each branch closes the stream, and a new listener starts while
	/// restartPipe is set.
	/// </summary>
	private void ServerThread()
	{
		try
		{
			if (pipeServer != null)
			{
				pipeConnected = false;
				// Blocks this background thread until a client connects; pipeConnected stays true
				// from then on.
				pipeServer.WaitForConnection();
				pipeConnected = true;
			}
			StreamString pipeIO = new StreamString(pipeServer);
			string arg = pipeIO.ReadString();
			if (ThumbnailManage.IsNullOrEmpty(arg))
			{
				pipeServer.Close();
				pipeServer.Dispose();
				pipeServer = null;
				if (restartPipe)
				{
					StartAITagPipe();
				}
				return;
			}
			// Exit is posted to the UI thread, and this return skips restarting the listener.
			if (arg.Contains("-exit"))
			{
				pipeServer.Close();
				pipeServer.Dispose();
				pipeServer = null;
				Application.Current.Dispatcher.BeginInvoke(new Action(delegate
				{
					Application.Current.Shutdown();
				}));
				return;
			}
			string[] args = arg.Split('|');
			int sourceIndex = arg.IndexOf("-source");
			int resultIndex = arg.IndexOf("-result");
			// Same offsets as ProcessArgs: 7 characters for each marker plus one separator, and 9
			// for "|-result|".
			if (sourceIndex >= 0 && resultIndex >= 0)
			{
				desPath = arg.Substring(resultIndex + 7 + 1, arg.Length - (resultIndex + 7 + 1));
				sourcePath = arg.Substring(sourceIndex + 7 + 1, arg.Length - (sourceIndex + 7 + 1) - desPath.Length - 9);
				XMLFileHelper xmlFileHelper = new XMLFileHelper();
				xmlFileHelper.Load(sourcePath);
				List<XMLNode> nodes = xmlFileHelper.ReadContent();
				if (!ThumbnailManage.IsNullOrEmpty(nodes))
				{
					Analyze(nodes);
				}
			}
			else
			{
				if (args.Count() != 5)
				{
					pipeServer.Close();
					pipeServer.Dispose();
					pipeServer = null;
					if (restartPipe)
					{
						StartAITagPipe();
					}
					return;
				}
				bool isUnSupportedFile = false;
				List<string> items = new List<string>();
				if (string.Compare(args.ElementAt(1), "-path", StringComparison.OrdinalIgnoreCase) == 0)
				{
					string pathArg = args.ElementAt(2);
					if (!ThumbnailManage.IsNullOrEmpty(pathArg))
					{
						string[] sepPath = new string[2] { "\r\n", "\\r\\n" };
						string[] paths = pathArg.Split(sepPath, StringSplitOptions.RemoveEmptyEntries);
						if (!ThumbnailManage.IsNullOrEmpty(paths))
						{
							foreach (string path in paths)
							{
								if (File.Exists(path))
								{
									if (ImageScanner.Instance.IsSupported(path))
									{
										items.Add(path);
									}
									else
									{
										isUnSupportedFile = true;
									}
								}
								else if (Directory.Exists(path))
								{
									items.Add(path);
								}
							}
							if (items.Count() == 0 && isUnSupportedFile)
							{
								Application.Current.Dispatcher.Invoke(delegate
								{
									CommonMessageBox commonMessageBox = new CommonMessageBox(this, Strings.IDS_FILE_TYPE_NOT_SUPPORT, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
									commonMessageBox.ShowDialog();
								});
								pipeServer.Close();
								pipeServer.Dispose();
								pipeServer = null;
								if (restartPipe)
								{
									StartAITagPipe();
								}
								return;
							}
						}
						else
						{
							pipeServer.Close();
							pipeServer.Dispose();
							pipeServer = null;
							if (restartPipe)
							{
								StartAITagPipe();
							}
							return;
						}
					}
				}
				else
				{
					pipeServer.Close();
					pipeServer.Dispose();
					pipeServer = null;
					if (restartPipe)
					{
						StartAITagPipe();
					}
					return;
				}
				string detectMode = args.ElementAt(3);
				if (string.Compare(detectMode, "-mode", StringComparison.OrdinalIgnoreCase) == 0)
				{
					detectMode = args.ElementAt(4);
					if (detectMode != "0" && detectMode != "1")
					{
						pipeServer.Close();
						pipeServer.Dispose();
						pipeServer = null;
						if (restartPipe)
						{
							StartAITagPipe();
						}
						return;
					}
				}
				else
				{
					pipeServer.Close();
					pipeServer.Dispose();
					pipeServer = null;
					if (restartPipe)
					{
						StartAITagPipe();
					}
					return;
				}
				if (items.Count > 0)
				{
					bool ret = false;
					Dispatcher dispatcher = Application.Current.Dispatcher;
					dispatcher.Invoke(delegate
					{
						// GoToHome runs on the UI thread. It may ask for confirmation and may only
						// request a stop, so false here means the user declined and the request is
						// dropped.
						ret = GoToHome();
					});
					if (ret)
					{
						// Waits up to ten checks 500 ms apart, about 5 s, for a stopping detection
						// to clear IsDetecting before the new selection is applied.
						int retryCount = 0;
						while (IsDetecting)
						{
							if (retryCount >= 10)
							{
								break;
							}
							Thread.Sleep(500);
							retryCount++;
						}
						dispatcher.Invoke(delegate
						{
							selectedItems.Clear();
							// Mode 0 selects scene detection and starts analysis at once. Mode 1
							// selects text detection, shows the folder screen and waits for the
							// user.
							if (detectMode == "0")
							{
								DetectScene = true;
								DetectFace = false;
								DetectText = false;
								AddFolder(items);
								this.Select_Analyze(null, null);
							}
							else
							{
								DetectText = true;
								DetectFace = false;
								DetectScene = false;
								Screen = Screens.AddFolder;
								AddFolder(items);
							}
						});
					}
				}
			}
		}
		catch (Exception exception)
		{
			MHStackTrace.Instance.Trace(exception);
		}
		// Shared cleanup for the success and exception paths, then a new listener while
		// restartPipe is set.
		pipeServer?.Close();
		pipeServer?.Dispose();
		pipeServer = null;
		if (restartPipe)
		{
			StartAITagPipe();
		}
	}

	/// <summary>
	/// Running means at least one process has the executable's name without extension.
	/// </summary>
	private bool IsEllemexMediaHomeRunning(string mediaHomeFilePath)
	{
		bool retVal = false;
		Process[] mediaHomes = Process.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(mediaHomeFilePath));
		if (mediaHomes.Count() > 0)
		{
			retVal = true;
		}
		return retVal;
	}

	/// <summary>
	/// Starts the given executable with "/aitag" followed by each argument quoted. Example: "C:\A"
	/// and "C:\B C" give: /aitag "C:\A" "C:\B C". The start is the same whether or not the program
	/// already runs, and true means only that Process.Start did not throw.
	/// </summary>
	private bool LaunchEllemexMediaHome(string mediaHomeFilePath, IEnumerable<string> arguments)
	{
		bool result = false;
		if (!string.IsNullOrEmpty(mediaHomeFilePath))
		{
			if (IsEllemexMediaHomeRunning(mediaHomeFilePath))
			{
				using Process process = new Process();
				string fileName = mediaHomeFilePath;
				process.StartInfo.FileName = fileName;
				if (ThumbnailManage.IsNullOrEmpty(arguments))
				{
					process.StartInfo.Arguments = string.Join(" ", "/aitag");
				}
				else
				{
					string argumentValue = "";
					foreach (string argument in arguments)
					{
						argumentValue = argumentValue + "\"" + argument + "\" ";
					}
					argumentValue = argumentValue.TrimEnd(' ');
					process.StartInfo.Arguments = string.Join(" ", "/aitag", argumentValue);
				}
				try
				{
					process.Start();
					result = true;
				}
				catch (Exception exception)
				{
					MHStackTrace.Instance.Trace(exception);
				}
			}
			else
			{
				using Process process = new Process();
				string fileName = mediaHomeFilePath;
				process.StartInfo.FileName = fileName;
				if (ThumbnailManage.IsNullOrEmpty(arguments))
				{
					process.StartInfo.Arguments = string.Join(" ", "/aitag");
				}
				else
				{
					string argumentValue = "";
					foreach (string argument in arguments)
					{
						argumentValue = argumentValue + "\"" + argument + "\" ";
					}
					argumentValue = argumentValue.TrimEnd(' ');
					process.StartInfo.Arguments = string.Join(" ", "/aitag", argumentValue);
				}
				try
				{
					process.Start();
					result = true;
				}
				catch (Exception exception)
				{
					MHStackTrace.Instance.Trace(exception);
				}
			}
		}
		return result;
	}

	private void MediaHomeButon_MouseLeftButtonDown(object sender, RoutedEventArgs e)
	{
		if (IsDetecting)
		{
			return;
		}
		if (Screen == Screens.Scanning2 && IsScanningFiles)
		{
			return;
		}
		string neraMediaHomePath = BraveRexHelper.GetEllemexMediaHome2026Path();
		// When no install path is found or the transfer is not licensed, the button navigates to
		// the second welcome screen with an update or download banner instead, following
		// GoToHome's guard, confirmation and deferred-abort rules.
		if (neraMediaHomePath.Length <= 0 || IsTransferToNMHLimited)
		{
			bool needConfirm = false;
			needConfirm = ((screen == Screens.AddFolder) ? (selectedItems.Count > 0) : ((screen == Screens.TagsView) ? (tags.Count() > 0) : (screen != Screens.Welcome && screen != Screens.Welcome2 && screen != Screens.B2BAdvertisement)));
			if (needConfirm)
			{
				CommonMessageBox commonMessageBox = new CommonMessageBox(this, Strings.IDS_GO_HOME_CONFIRM, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.YesNo);
				commonMessageBox.ShowDialog();
				if (commonMessageBox.Result != MessageBoxButtons.Yes)
				{
					return;
				}
			}
			if (Screen == Screens.Scanning2)
			{
				abortAction = delegate
				{
					Dispatcher.BeginInvoke(new Action(delegate
					{
						selectedItems.Clear();
						OnPropertyChanged("HasSelectedItems");
						if (IsTransferToNMHLimited)
						{
							IsShowUpdate = true;
						}
						else
						{
							IsShowDownload = true;
						}
						Screen = Screens.Welcome2;
						Reset(reset: true);
					}));
				};
				StopDetecting();
			}
			else if (Screen != Screens.Welcome2)
			{
				selectedItems.Clear();
				OnPropertyChanged("HasSelectedItems");
				if (IsTransferToNMHLimited)
				{
					IsShowUpdate = true;
				}
				else
				{
					IsShowDownload = true;
				}
				Screen = Screens.Welcome2;
				Reset(reset: true);
			}
			return;
		}
		// Single files cannot be passed on directly. The user may add their parent folders;
		// declining passes only the selected folders.
		if (foderForNMH.Any((ItemBase item) => item is FileItem))
		{
			CommonMessageBox addFolderMessageBox = new CommonMessageBox(this, Strings.IDS_ADD_FOLER_TO_MEDIAHOME_WARNING, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.YesNo);
			addFolderMessageBox.ShowDialog();
			if (addFolderMessageBox.Result == MessageBoxButtons.Yes)
			{
				List<string> items = new List<string>();
				List<string> files = foderForNMH.Where((ItemBase item) => item is FolderItem).Select((ItemBase item) => item.Path)
					.ToList();
				List<string> singleFiles = foderForNMH.Where((ItemBase item) => item is FileItem).Select((ItemBase item) => item.Path).ToList();
				if (!ThumbnailManage.IsNullOrEmpty(files))
				{
					items.AddRange(files);
				}
				foreach (string singleFile in singleFiles)
				{
					// The parent is everything before the last backslash, for example
					// "C:\Pics\a.jpg" gives "C:\Pics", and each parent is added once.
					string parent = singleFile.Substring(0, singleFile.TrimEnd('\\').LastIndexOf('\\'));
					if (!items.Contains(parent))
					{
						items.Add(parent);
					}
				}
				LaunchEllemexMediaHome(neraMediaHomePath, items);
			}
			else
			{
				LaunchEllemexMediaHome(neraMediaHomePath, foderForNMH.Where((ItemBase item) => item is FolderItem).Select((ItemBase item) => item.Path));
			}
		}
		else
		{
			LaunchEllemexMediaHome(neraMediaHomePath, foderForNMH.Select((ItemBase item) => item.Path));
		}
	}

	/// <summary>
	/// The counter is stored as a DWORD and unboxed as int. A missing key or value gives 0, and a
	/// value of another type throws into the catch, which traces it and also gives 0.
	/// </summary>
	private int GetAnalyzedPhotoNum()
	{
		try
		{
			RegistryKey myKey = Registry.CurrentUser.OpenSubKey(AITagRegistryKey, writable: false);
			if (myKey != null)
			{
				object value = myKey.GetValue("AnalyzedPhotos");
				if (value != null)
				{
					return (int)value;
				}
			}
		}
		catch (Exception exception)
		{
			MHStackTrace.Instance.Trace(exception);
		}
		return 0;
	}

	/// <summary>
	/// Stored as a DWORD under the same key; errors are traced and the count is not saved.
	/// </summary>
	private void SaveAnalyzedPhotoNum(int number)
	{
		try
		{
			using RegistryKey key = Registry.CurrentUser.CreateSubKey(AITagRegistryKey);
			if (key != null)
			{
				key.SetValue("AnalyzedPhotos", number, RegistryValueKind.DWord);
			}
		}
		catch (Exception exception)
		{
			MHStackTrace.Instance.Trace(exception);
		}
	}

	/// <summary>
	/// Writes only the names of the top-level tags, in list order, as tag elements under a tags
	/// root in a UTF-8 XML file; files and child tags are not exported.
	/// </summary>
	private void ExportTags_Click(object sender, RoutedEventArgs e)
	{
		SaveFileDialog dialog = new SaveFileDialog();
		dialog.Filter = "xml|*.xml";
		if (dialog.ShowDialog() == true)
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
			XmlElement rootNode = doc.CreateElement("tags");
			doc.AppendChild(rootNode);
			foreach (AITagBase tag in tags)
			{
				XmlElement nodeTag = doc.CreateElement("tag");
				nodeTag.InnerText = tag.Name;
				rootNode.AppendChild(nodeTag);
			}
			doc.Save(dialog.FileName);
		}
	}

	/// <summary>
	/// SelectScene is set before SelectText, so the scene list's first tag with files is selected.
	/// </summary>
	private void SelectScene_Click(object sender, RoutedEventArgs e)
	{
		SelectScene = true;
		SelectText = false;
	}

	private void SelectText_Click(object sender, RoutedEventArgs e)
	{
		SelectScene = false;
		SelectText = true;
	}

	/// <summary>
	/// Restarts the looping video at one second rather than at zero.
	/// </summary>
	private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
	{
		MediaElement element = (MediaElement)sender;
		element.Position = new TimeSpan(0, 0, 1);
		element.Play();
	}

	/// <summary>
	/// Keeps the panel's own width equal to the dragged column width, since animations and the
	/// completion handler work on the panel's width.
	/// </summary>
	private void GridSplitter_DragDelta(object sender, DragDeltaEventArgs e)
	{
		ColumnDefinition width = rootGrid.ColumnDefinitions[2];
		if (width.Width.GridUnitType == GridUnitType.Pixel)
		{
			rightPanel.Width = width.Width.Value;
		}
	}

	/// <summary>
	/// Copies the animation's end value into the panel, because with FillBehavior.Stop the animated
	/// value is dropped when it completes.
	/// </summary>
	private void DoubleAnimation_Completed(object? sender, EventArgs e)
	{
		DoubleAnimation? animation = ((AnimationClock)sender).Timeline as DoubleAnimation;
		rightPanel.Width = animation.To.Value;
	}

	/// <summary>
	/// Keeps SelectedTag in step with the tree. A selection that is not a tag gives null.
	/// </summary>
	private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
	{
		SelectedTag = treeView.SelectedItem as AITagBase;
	}
}
