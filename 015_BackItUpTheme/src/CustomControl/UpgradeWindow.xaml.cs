/*
 * Checks whether a remote UNC path can be reached, asks for authentication if access is denied,
 * lists the network shares found there, and lets the user browse into folders and pick one.
 * Loading the window starts a step chain: GotoStep runs a background task, its result goes to
 * SetNextSetp, which picks the next Step and calls GotoStep again until Finished. CurrentStep,
 * LastWinError, CurrentNode and SelectedSharedEntity are bound properties whose setters raise
 * change notifications for the values derived from them. The root node and the commands are
 * created only by the constructor that takes remoteUNC.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using BackItUp.NLogger;
using BackItUp.Theme;
using Utilities.Common;
using Utilities.Mapping;
using Utilities.WindowsAPI;
using BackItUp.Theme.Extensions;

namespace BackItUp.Theme.CustomControl
{
    public partial class NetworkShareConnectionWindow : NormalWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Stages of the connection sequence, advanced only by SetNextSetp.
        /// </summary>
        public enum Step
        {
            CheckAccessible,
            Authentication,
            CheckAccessibleIfAuthenticated,
            Finished
        }

        Step _currentStep = Step.CheckAccessible;
        public Step CurrentStep
        {
            get { return _currentStep; }
            private set
            {
                _currentStep = value;
                OnPropertyChanged("CurrentStep");
                // Confirming is possible only once the sequence reaches Finished, whether it
                // succeeded or not.
                CanExecute = _currentStep == Step.Finished ? true : false;
            }
        }

        WinError _lastWinError = WinError.ERROR_SUCCESS;
        public WinError LastWinError
        {
            get
            {
                return _lastWinError;
            }
            private set
            {
                _lastWinError = value;
                OnPropertyChanged("LastWinError");
                // IsSuccessful is computed from LastWinError, so its notification has to be raised
                // here as well.
                OnPropertyChanged("IsSuccessful");
            }
        }

        public bool IsSuccessful
        {
            get
            {
                return LastWinError == WinError.ERROR_SUCCESS;
            }
        }

        bool _canExecute = false;
        public bool CanExecute
        {
            get { return _canExecute; }
            private set
            {
                _canExecute = value;
                OnPropertyChanged("CanExecute");
                // CanConfirm depends on CanExecute, so bindings to it are refreshed as well.
                OnPropertyChanged("CanConfirm");
            }
        }
        public bool CanConfirm
        {
            get
            {
                // Requires both a finished sequence and a chosen entry.
                return CanExecute && (SelectedSharedEntity != null);
            }
        }

        string message = string.Empty;
        public string Message
        {
            get { return message; }
            private set
            {
                message = value;
                OnPropertyChanged("Message");
            }
        }

        /// <summary>
        /// One node of the browse tree: a share or folder, its UNC path, a link back to its parent,
        /// and its child nodes. Children are filled when the node is enumerated or entered.
        /// </summary>
        public class DisplayedSharedEntity : System.ComponentModel.INotifyPropertyChanged
        {
            string _name = string.Empty;
            public string Name
            {
                get { return _name; }
                set
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }

            string _remoteUNC = string.Empty;
            public string RemoteUNC
            {
                get { return _remoteUNC; }
                set
                {
                    _remoteUNC = value;
                    OnPropertyChanged("RemoteUNC");
                }
            }

            DisplayedSharedEntity _parent = null;
            public DisplayedSharedEntity Parent
            {
                get { return _parent; }
                set
                {
                    _parent = value;
                    OnPropertyChanged("DisplayedSharedEntity");
                }
            }

            bool _canEnumerated = false;
            public bool CanEnumerated
            {
                get { return _canEnumerated; }
                set
                {
                    _canEnumerated = value;
                    OnPropertyChanged("CanEnumerated");
                }
            }
            ObservableCollection<DisplayedSharedEntity> _children = new ObservableCollection<DisplayedSharedEntity>();
            public ObservableCollection<DisplayedSharedEntity> Children
            {
                get { return _children; }
                private set
                {
                    _children = value;
                    OnPropertyChanged("Children");
                }
            }
            

            public DisplayedSharedEntity(string remoteUNC)
            {
                RemoteUNC = remoteUNC;

                //to be simple to implement, using last directory name as the dispaly name( should use WinApi to retrieve the display name)
                string name = RemoteUNC;
                // The display name is the text after the last backslash: `\\server\share` gives
                // `share`; with no backslash, LastIndexOf returns -1 and the whole path is kept.
                int lastIndex = name.LastIndexOf('\\');
                Name = name.Substring(lastIndex + 1);
            }

            #region INotifyPropertyChanged Members
            public event PropertyChangedEventHandler PropertyChanged;
            protected virtual void OnPropertyChanged(string name)
            {
                if(PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }
            #endregion
        }

        #region Network Share Displayment
        
        DisplayedSharedEntity _selectedSharedEntity = null;
        public DisplayedSharedEntity SelectedSharedEntity
        {
            get
            {
                return _selectedSharedEntity;
            }
            set
            {
                _selectedSharedEntity = value;
                OnPropertyChanged("SelectedSharedEntity");
                // Changing the selection can change whether confirming is allowed.
                OnPropertyChanged("CanConfirm");
            }
        }

        DisplayedSharedEntity _currentNode = null;
        public DisplayedSharedEntity CurrentNode
        {
            get
            {
                return _currentNode;
            }
            set
            {
                _currentNode = value;
                OnPropertyChanged("CurrentNode");
                // SharedEntityCollection is a view over the current node's Children, so bindings
                // must fetch it again for the new node.
                OnPropertyChanged("SharedEntityCollection");
            }
        }

        public ICollectionView SharedEntityCollection
        {
            get
            {
                return System.Windows.Data.CollectionViewSource.GetDefaultView(CurrentNode?.Children); 
            }
        }

        #endregion

        public ICommand OKCommand
        {
            get; private set;
        }

        public ICommand EnterFolderCommand
        {
            get; private set;
        }

        public ICommand GoParentFolderCommand
        {
            get; private set;
        }

        IntPtr _thisPtr = IntPtr.Zero;
        public NetworkShareConnectionWindow()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this window's own properties.
            DataContext = this;
        }

        public NetworkShareConnectionWindow(string remoteUNC, Window owner = null) : this()
        {
            // The root node starts the browse tree, and it is marked enumerable so it can be
            // entered like any folder.
            CurrentNode = new DisplayedSharedEntity(remoteUNC) { CanEnumerated = true };
            Owner = owner;
            OKCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnConfirm);
            EnterFolderCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<DisplayedSharedEntity>(OnEnterFolder);
            GoParentFolderCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnGoParentFolder);

        }

        #region Methods

        private void CustomToolWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The window handle becomes available once the window is loaded; it is passed to
            // ConnectToRemote in AuthenticateAsync.
            _thisPtr = new WindowInteropHelper(this).Handle;
            CurrentStep = Step.CheckAccessible;
            GotoStep(CurrentStep, WinError.ERROR_SUCCESS);
        }

        private void OnConfirm()
        {
            this.Close();
        }

        private void OnEnterFolder(DisplayedSharedEntity displayedSharedEntity)
        {
            // Ignores a null argument and entries that were not marked as enumerable, such as
            // shares that are not connectable disk resources.
            if(displayedSharedEntity == null || !displayedSharedEntity.CanEnumerated)
            {
                return;
            }
            try
            {
                // The folder list is read before CurrentNode changes, so if reading fails the
                // current view stays as it was and only the dialog is shown.
                var directories = Alphaleonis.Win32.Filesystem.Directory.GetDirectories(displayedSharedEntity.RemoteUNC).ToList();
                CurrentNode = displayedSharedEntity;
                // Children are rebuilt each time a folder is entered, so entering it again shows
                // the current contents.
                CurrentNode.Children.Clear();
                foreach (var folder in directories ?? new List<string>())
                {
                    Alphaleonis.Win32.Filesystem.DirectoryInfo di = new Alphaleonis.Win32.Filesystem.DirectoryInfo(folder);
                    // Reparse points such as junctions and symbolic links are left out of the
                    // list.
                    if ((di.Attributes & System.IO.FileAttributes.ReparsePoint) == 0)
                    {
                        DisplayedSharedEntity entity = new DisplayedSharedEntity(folder)
                        {
                            Parent = displayedSharedEntity,
                            CanEnumerated = true
                        };
                        CurrentNode.Children.Add(entity);
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Debug(e);
                // Falls back to a generic text when the exception has no message.
                string tips = e.Message ?? ResourceProvider.LoadString("IDS_BACKUP_UNKNOWN_ERROR");
                string button2 = ResourceProvider.LoadString("IDS_OK");
                TaskDialogHelper.ShowTaskDialog("Ellemex BackItUp", tips, button2, null, null);
            }
        }

        private void OnGoParentFolder()
        {
            // Moves up one level through the Parent link that was set when the child node was
            // created.
            CurrentNode = CurrentNode.Parent;
        }

        protected override void OnClose()
        {
            // When the window is closed this way, the result is reported as cancelled and no share
            // is selected.
            LastWinError = WinError.ERROR_CANCELLED;
            SelectedSharedEntity = null;
            base.OnClose();
        }

        void SetNextSetp(System.Threading.Tasks.Task<WinError> previousTask)
        {
            // Stores the outcome of the task that has just finished before deciding the next step.
            LastWinError = previousTask.Result;
            switch (CurrentStep)
            {
                // After the first check, only an access-denied error leads to authentication;
                // success or any other error ends the sequence.
                case Step.CheckAccessible:
                    //access deny issue, authenticate
                    if (LastWinError == WinError.ERROR_ACCESS_DENIED)
                    {
                        CurrentStep = Step.Authentication;
                    }
                    else
                    {
                        CurrentStep = Step.Finished;
                    }
                    break;

                // A successful authentication runs the check again; a failed or cancelled one ends
                // the sequence with that error.
                case Step.Authentication:
                    if (LastWinError == WinError.ERROR_SUCCESS)//authenticated successful
                    {
                        CurrentStep = Step.CheckAccessibleIfAuthenticated;
                    }
                    else
                    {
                        //authentication failed or user canceled
                        CurrentStep = Step.Finished;
                    }
                    break;

                // The second check always ends the sequence, whatever its result.
                case Step.CheckAccessibleIfAuthenticated://authenticated
                    CurrentStep = Step.Finished;
                    break;
            }

            // GotoStep for Finished starts no task, so the chain of continuations stops there.
            GotoStep(CurrentStep, LastWinError);
        }

        private void GotoStep(Step step, WinError latestError)
        {
            // Clears any text from the previous step so the Authentication step shows no message.
            Message = string.Empty;
            switch (step)
            {
                case Step.CheckAccessible:
                // Both check steps run the same enumeration; the second one repeats it after
                // credentials have been supplied.
                case Step.CheckAccessibleIfAuthenticated:
                    UICheckAccessible();
                    Message = ResourceProvider.LoadString("IDS_CHECKING_SHARED_FOLDERS");
                    break;
                case Step.Authentication:
                    UIAuthentication();
                    break;
                case Step.Finished:
                    UIFinished(latestError);
                    break;
            }
        }

        private void UIAuthentication()
        {
            // The continuation passes the resulting WinError to SetNextSetp, which keeps the step
            // chain going.
            AuthenticateAsync().ContinueWith(new Action<System.Threading.Tasks.Task<WinError>>(SetNextSetp));
        }

        private void UICheckAccessible()
        {
            SearchSharedFolderAsync().ContinueWith(new Action<System.Threading.Tasks.Task<WinError>>(SetNextSetp));
        }

        private void UIFinished(WinError winError)
        {
            if (winError == WinError.ERROR_SUCCESS)
            {
                Message = string.Empty;
            }
            else
            {
                // Shows the mapped error text, or an empty message if no text is mapped for this
                // error.
                Message = WinErrorMapping.GetErrorMessage(winError) ?? "";
            }
        }


        async System.Threading.Tasks.Task<WinError> AuthenticateAsync()
        {
            return await System.Threading.Tasks.Task.Run<WinError>(() =>
            {
                // Any existing connection to the path is dropped first, then a new connection is
                // made using the window handle.
                NetworkShareConnector.DisconnectRemote(CurrentNode?.RemoteUNC);
                return NetworkShareConnector.ConnectToRemote(_thisPtr, string.Empty, CurrentNode?.RemoteUNC, true);
            });
        }

        async System.Threading.Tasks.Task<WinError> SearchSharedFolderAsync()
        {
            return await System.Threading.Tasks.Task.Run<WinError>(() =>
            {
                WinError result = WinError.ERROR_SUCCESS;
                try
                {
                    // Children is bound to the UI, so it is changed through RunOnUIThread even
                    // though this code runs inside Task.Run.
                    RunOnUIThread(() => 
                    { 
                        CurrentNode?.Children?.Clear();
                    });

                    MprAPI.NETRESOURCE nr = new MprAPI.NETRESOURCE();
                    nr.lpRemoteName = CurrentNode?.RemoteUNC;
                    nr.dwScope = MprAPI.ResourceScope.RESOURCE_GLOBALNET;
                    nr.dwType = MprAPI.ResourceType.RESOURCETYPE_DISK;
                    // Describes the current UNC path as a disk container whose contents are to be
                    // enumerated.
                    nr.dwUsage = MprAPI.ResourceUsage.RESOURCEUSAGE_CONNECTABLE | MprAPI.ResourceUsage.RESOURCEUSAGE_CONTAINER | MprAPI.ResourceUsage.RESOURCEUSAGE_ATTACHED;
                    NetResourceEnumerator resourceEnumerator = new NetResourceEnumerator();
                    result = resourceEnumerator.EnumerateAll(nr, nr.dwScope, MprAPI.ResourceType.RESOURCETYPE_ANY, nr.dwUsage);
                    if (result == WinError.ERROR_SUCCESS)
                    {
                        System.Collections.IEnumerator me = resourceEnumerator.Resources;
                        while (me.MoveNext())
                        {
                            MprAPI.NETRESOURCE resource = me.Current as MprAPI.NETRESOURCE;
                            // Only entries displayed as shares become nodes; servers, domains and
                            // other resource types are skipped.
                            if (resource.dwDisplayType == MprAPI.ResourceDisplayType.RESOURCEDISPLAYTYPE_SHARE)
                            {
                                // A share can be entered only if its usage is exactly connectable
                                // and its type is disk.
                                RunOnUIThread(() => CurrentNode?.Children?.Add(
                                new DisplayedSharedEntity(resource.lpRemoteName)
                                {
                                    Parent = CurrentNode,
                                    CanEnumerated = (resource.dwUsage == MprAPI.ResourceUsage.RESOURCEUSAGE_CONNECTABLE) && (resource.dwType == MprAPI.ResourceType.RESOURCETYPE_DISK)
                                }));
                            }
                        }
                        // Sorts the view by Name and selects the first child in insertion order,
                        // which can differ from the first row of the sorted view.
                        if (CurrentNode?.Children?.Count > 0)
                        {
                            RunOnUIThread(() =>
                            {
                                var sort = new SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending);
                                SharedEntityCollection.SortDescriptions.Add(sort);
                                SharedEntityCollection.Refresh();
                                SelectedSharedEntity = CurrentNode?.Children?.First();
                            });
                        }
                    }
                }
                catch (Exception e)
                {
                    // A thrown exception is logged, and result keeps the value it had:
                    // ERROR_SUCCESS if the throw came before EnumerateAll returned.
                    LogHelper.DefaultLogger.Error("NetResourceEnumerator search exception", e);
                }
                return result;
            });
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the window's bound properties, including the derived ones
        /// named in the setters above.
        /// </summary>
        protected virtual void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
