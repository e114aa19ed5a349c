/*
 * Groups several job view models into one entry of a RecodeJobStack, so the job list can show and
 * control them together. State, Description and ExtraDescription raise PropertyChanged for
 * bindings. Stop forwards to every job and puts a running container back to Pending, while
 * DeleteCommand asks the owning stack to remove the container. Dispose disposes and drops all
 * jobs. Only the stop and delete commands exist; the other command properties return null, so
 * buttons bound to them get no command.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Helper.JobProcessing
{
    /// <summary>
    /// The container of the job stack that holds jobs made together (the files of one import,
    /// one rip) and shows them as one item. Its state follows the calls made on it; stopping it
    /// stops each of its jobs.
    /// </summary>
    public class RunnableJobContainer : IRunnableJobContainer
    {
        private RecodeJobState _state = RecodeJobState.Pending;
        private string _description;
        private string _extraDescription;
        private ICommand _stopCommand;
        private ICommand _deleteCommand;
        /// <summary>
        /// This is the stack that owns the container; DeleteCommand hands the container back to it
        /// for removal.
        /// </summary>
        private readonly RecodeJobStack _jobStack;

        public RunnableJobContainer(RecodeJobStack jobStack)
        {
            _jobStack = jobStack;
            Jobs = new ObservableCollection<JobVMBase>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<JobVMBase> Jobs { get; private set; }

        public double GlobalVideoQuality { get; set; }

        public string Description
        {
            get { return _description; }
            // Description raises PropertyChanged on every set, even when the text stays the same.
            set { _description = value; OnPropertyChanged("Description"); }
        }

        public string ExtraDescription
        {
            get { return _extraDescription; }
            set { _extraDescription = value; OnPropertyChanged("ExtraDescription"); }
        }

        public RecodeJobState State
        {
            get { return _state; }
            set
            {
                // Only a real change notifies, so setting the same state again does not refresh
                // bindings.
                if (_state != value)
                {
                    _state = value;
                    OnPropertyChanged("State");
                }
            }
        }

        /// <summary>
        /// The jobs of a container run to their end; none can pause.
        /// </summary>
        public bool CanPause
        {
            get { return false; }
        }

        public void Pause()
        {
        }

        public void Stop(bool askConfirmation = true)
        {
            // The loop runs over a copy of Jobs, so it keeps working even if stopping a job
            // changes the collection.
            foreach (var job in Jobs.ToArray())
            {
                job.Stop(askConfirmation);
            }
            // Only a Running container goes back to Pending; any other state is left as it is.
            if (State == RecodeJobState.Running)
            {
                State = RecodeJobState.Pending;
            }
        }

        public ICommand StopCommand
        {
            // The command is created on first access and then reused, so bindings always see the
            // same instance.
            get { return _stopCommand ?? (_stopCommand = new RelayCommand(a => Stop())); }
        }

        public ICommand DeleteCommand
        {
            // This command is created lazily like StopCommand; running it asks the owning stack to
            // remove this container.
            get { return _deleteCommand ?? (_deleteCommand = new RelayCommand(a => _jobStack.RemoveContainer(this, true))); }
        }

        // The job list binds no other command of a container.
        public ICommand StartCommand { get { return null; } }

        public ICommand RestartCommand { get { return null; } }

        public ICommand PauseCommand { get { return null; } }

        public ICommand ResumeCommand { get { return null; } }

        public ICommand PlayCommand { get { return null; } }

        public ICommand BrowseCommand { get { return null; } }

        public ICommand EditCommand { get { return null; } }

        public ICommand MoreCommand { get { return null; } }

        public void Dispose()
        {
            // Each job is disposed from a copy before the list is cleared, so afterwards the
            // container holds no disposed jobs.
            foreach (var job in Jobs.ToArray())
            {
                job.Dispose();
            }
            Jobs.Clear();
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed on another thread cannot turn it
            // null between the test and the call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
