/*
 * Runs the client side of the cloud session on the dispatcher of the thread that first creates the
 * manager. It signs in either with a two-step OAuth exchange or with a stored permanent token. It
 * then fetches a subscription that yields the storage host and a short-lived token, and sends
 * queued calls one at a time. Each queued call is wrapped in CallbackHook layers, so HookCallback
 * sees the result first and can resend the call, park it until a new token arrives, or flag a
 * broken connection before the caller's callback runs. Start or Restart must succeed before
 * QueueCall has any effect, and Stop revokes the token and drops pending work.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Threading;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Resources;

namespace Elnolin.Sdk.Helper.BackItUp
{
    /// <summary>
    /// Cloud call manager
    /// Manages all the cloud communications.
    /// </summary>
    public class CallManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets a value indicating whether IsAuthorized.
        /// </summary>
        public bool IsAuthorized
        {
            get
            {
                // Authorized here means a subscription succeeded and stored the storage host. A
                // stored permanent token alone does not count, and the revoke completion in
                // InternalStop clears the host again.
                return !string.IsNullOrEmpty(storageServerUri);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsConnectionBreak.
        /// </summary>
        public bool IsConnectionBreak
        {
            get
            {
                return isConnectionBreak;
            }

            set
            {
                // The timer is stopped on every assignment, even one that leaves the value
                // unchanged, so any call result that sets this flag also cancels a pending
                // 30-second break report.
                timer.Stop();

                if (isConnectionBreak != value)
                {
                    isConnectionBreak = value;
                    ReportPropertyChanged("IsConnectionBreak");
                }
            }
        }

        /// <summary>
        /// Gets Username.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Username")]
        public string Username
        {
            get { return username; }
            // PropertyChanged is raised on every set, including when the value does not change.
            private set { if (username != value) { username = value; } ReportPropertyChanged("Username"); }
        }

        /// <summary>
        /// Gets the Instance of the CallManager
        /// </summary>
        public static CallManager Instance
        {
            get
            {
                // The instance is created lazily on first access. The constructor captures that
                // thread's dispatcher, so the first access fixes which thread all later work is
                // marshalled to.
                if (instance == null)
                {
                    instance = new CallManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether keepRunning.
        /// </summary>
        public bool KeepRunning
        {
            // Stop treats this flag like a running transfer: a set flag forces the confirmation
            // prompt, and confirming clears it.
            get { return keepRunning; }
            set { keepRunning = value; }
        }

        public DownloadManager DownloadManager
        {
            get
            {
                // Each sub-manager is created on first use and receives this manager's dispatcher,
                // as do the three below.
                if (downloadManager == null)
                {
                    downloadManager = new DownloadManager(dispatcher);
                }

                return downloadManager;
            }
        }

        public UploadManager UploadManager
        {
            get
            {
                if (uploadManager == null)
                {
                    uploadManager = new UploadManager(dispatcher);
                }

                return uploadManager;
            }
        }

        public FileManager FileManager
        {
            get
            {
                if (fileManager == null)
                {
                    fileManager = new FileManager(dispatcher, "Media Home");
                }

                return fileManager;
            }
        }

        public ThumbnailManager ThumbnailManager
        {
            get
            {
                if (thumbnailManager == null)
                {
                    thumbnailManager = new ThumbnailManager(dispatcher);
                }

                return thumbnailManager;
            }
        }

        /// <summary>
        /// CallManager dispatcher object.
        /// </summary>
        private readonly Dispatcher dispatcher;

        /// <summary>
        /// Cloud call queue
        /// List for wait call queue.
        /// </summary>
        private readonly Queue<CloudCall> queueWaitingForSubscription = new Queue<CloudCall>();

        /// <summary>
        /// Executing queue
        /// List for Execution call queue.
        /// </summary>
        private readonly Queue<CloudCall> queue = new Queue<CloudCall>();

        /// <summary>
        /// Permanent token string.
        /// </summary>
        private string permanentToken;

        /// <summary>
        /// Client Name
        /// </summary>
        private string clientName;

        /// <summary>
        /// Username string value
        /// </summary>
        private string userName;

        /// <summary>
        /// password string value
        /// </summary>
        private string password;

        /// <summary>
        /// Running flag
        /// </summary>
        private bool isRunning;

        /// <summary>
        /// Authorizing flag
        /// </summary>
        private bool isAuthorizing;

        /// <summary>
        /// Authorization token value.
        /// </summary>
        private string token;

        /// <summary>
        /// token time
        /// </summary>
        private DateTime tokenTimestamp;

        /// <summary>
        /// Network server Uri
        /// </summary>
        private string storageServerUri;

        /// <summary>
        /// Network timer
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// Executing call object
        /// </summary>
        private CloudCall executingCall;

        /// <summary>
        /// Connection break flag
        /// </summary>
        private bool isConnectionBreak;

        /// <summary>
        /// Username string value
        /// </summary>
        private string username;

        /// <summary>
        /// Call Manager Instance object.
        /// </summary>
        private static CallManager instance = null;

        /// <summary>
        /// Keep running flag.
        /// </summary>
        private bool keepRunning;

        /// <summary>
        /// Download manager.
        /// </summary>
        private DownloadManager downloadManager;

        /// <summary>
        /// Upload manager.
        /// </summary>
        private UploadManager uploadManager;

        /// <summary>
        /// File Manager.
        /// </summary>
        private FileManager fileManager;

        /// <summary>
        /// Thumbnail manager.
        /// </summary>
        private ThumbnailManager thumbnailManager;

        /// <summary>
        /// Initializes a new instance of the CallManager class.
        /// </summary>
        public CallManager()
        {
            // Restart, Start, Stop and QueueCall marshal onto this captured dispatcher, and every
            // BeginInvoke in this class targets it.
            dispatcher = Dispatcher.CurrentDispatcher;

            // The timer runs only after a connection failure. If it ticks after 30 seconds without
            // another result resetting it, IsConnectionBreak turns true.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(30);
            timer.Tick += new EventHandler(timer_Tick);
        }

        /// <summary>
        /// Authorized event.
        /// </summary>
        public event EventHandler Authorized;

        /// <summary>
        /// UnAuthorized event
        /// </summary>
        public event EventHandler Revoked;

        /// <summary>
        /// Restart function by cloud server.
        /// </summary>
        /// <param name="newClientName">Cloud Client Name.</param>
        /// <param name="newUserName">Cloud username.</param>
        /// <param name="newPassword">Cloud password.</param>
        public void Restart(string newClientName, string newUserName, string newPassword)
        {
            // Restart does not wait. From another thread it only queues the work on the
            // dispatcher, so the caller cannot tell whether the restart ran.
            if (Dispatcher.CurrentDispatcher == dispatcher)
            {
                this.InternalRestart(newClientName, newUserName, newPassword);
            }
            else
            {
                dispatcher.BeginInvoke(
                  new Action(() => InternalRestart(newClientName, newUserName, newPassword)));
            }
        }

        /// <summary>
        /// Restart function.
        /// </summary>
        /// <param name="newClientName">Cloud Client name.</param>
        /// <param name="newUserName">Cloud username.</param>
        /// <param name="newPassword">Cloud password.</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Elnolin.Sdk.Helper.BackItUp.CloudRequest")]
        private void InternalRestart(string newClientName, string newUserName, string newPassword)
        {
            // A restart is ignored while a sign-in or revoke is in flight. Unlike InternalStart,
            // isRunning is not checked, so a running session can be replaced.
            if (isAuthorizing)
            {
                return;
            }

            // Empty or missing credentials make the restart a no-op, and the old session stays as
            // it was.
            if (!string.IsNullOrEmpty(newUserName) && !string.IsNullOrEmpty(newPassword))
            {
                isAuthorizing = true;
                // Step one sends the trimmed user name and password. Its result carries a
                // Redirect, which step two follows to obtain the token.
                OAuthCall1 oauthCall1 = new OAuthCall1("https://services.backup.example/api/v1/oauth/token", newUserName.Trim(), newPassword.Trim());

                oauthCall1.Callback = cloudCall =>
                {
                    // The first step's result is moved onto the dispatcher before any state
                    // changes, so isAuthorizing is cleared on the same thread that checks it.
                    dispatcher.BeginInvoke(new Action(() =>
                    {
                        isAuthorizing = false;

                        // A failed step raises the Authorized event with the failing call and
                        // marks the session as not running.
                        if (cloudCall.Result != CallResult.Ok)
                        {
                            this.OnAuthorizationFailed(cloudCall);
                            this.isRunning = false;
                            return;
                        }

                        OAuthCall2 oauthCall2 = new OAuthCall2(((OAuthCall1)cloudCall).Redirect);

                        oauthCall2.Callback = call =>
                        {
                            if (call.Result != CallResult.Ok)
                            {
                                this.OnAuthorizationFailed(call);
                                this.isRunning = false;
                                return;
                            }

                            // Running transfers are cancelled and the stored credentials replaced
                            // only once the new account is confirmed. A failed restart leaves them
                            // untouched.
                            this.UploadManager.Cancel();
                            this.DownloadManager.Cancel();

                            this.clientName = newClientName;
                            this.userName = newUserName;
                            this.password = newPassword;

                            OAuthCall2 authCall = (OAuthCall2)call;
                            // The Authorization value is the token type and the access token
                            // joined by a space, for example "Bearer abc123". Subscript and
                            // GetUserInfo both send it.
                            this.permanentToken = authCall.TokenType + " " + authCall.AccessToken;
                            this.Subscript();
                            this.GetUserInfo();
                        };

                        new CloudRequest(oauthCall2);
                    }));
                };

                // Constructing a CloudRequest sends the call; the object itself is not kept.
                new CloudRequest(oauthCall1);
            }
        }

        /// <summary>
        /// Start Authorize process
        /// </summary>
        /// <param name="clientName">Client Name</param>
        /// <param name="userName">userName </param>
        /// <param name="password">password value</param>
        /// <param name="permanentToken">Permanent Token</param>
        /// <returns>whether start the process.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "clientName")]
        [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "userName")]
        [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "permanentToken")]
        [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "password")]
        public bool Start(string clientName, string userName, string password, string permanentToken)
        {
            // The fields are set on the calling thread before marshalling, and they stay set even
            // when InternalStart then returns false.
            this.clientName = clientName;
            this.userName = userName;
            this.password = password;
            this.permanentToken = permanentToken;

            if (Dispatcher.CurrentDispatcher == dispatcher)
            {
                return this.InternalStart();
            }
            else
            {
                // Invoke blocks until InternalStart has run on the dispatcher, so the result
                // reaches a caller on any thread.
                return this.dispatcher.Invoke(new Func<bool>(() =>
                {
                    return this.InternalStart();
                }));
            }
        }

        /// <summary>
        /// Internal Start() function
        /// </summary>
        /// <returns>whether start successful.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Elnolin.Sdk.Helper.BackItUp.CloudRequest")]
        private bool InternalStart()
        {
            // Returns false for a second start while a session is running or while a sign-in or
            // revoke is pending.
            if (isRunning || isAuthorizing)
            {
                return false;
            }

            // isRunning is set before any network work, so QueueCall accepts calls at once. Those
            // calls wait in the queue because Execute needs storageServerUri, which only a later
            // Subscript provides.
            isRunning = true;

            // Credentials take precedence over a stored permanent token. With neither, the method
            // still returns true and marks the session running without contacting the server.
            if (!string.IsNullOrEmpty(clientName) && !string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
            {
                Trace.TraceInformation("112420,userName:{0}", userName);
                isAuthorizing = true;
                OAuthCall1 oauthCall1 = new OAuthCall1("https://services.backup.example/api/v1/oauth/token", userName.Trim(), password.Trim());

                oauthCall1.Callback = cloudCall =>
                {
                    this.dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.isAuthorizing = false;

                        if (cloudCall.Result != CallResult.Ok)
                        {
                            this.OnAuthorizationFailed(cloudCall);
                            this.isRunning = false;
                            return;
                        }

                        OAuthCall2 oauthCall2 = new OAuthCall2(((OAuthCall1)cloudCall).Redirect);

                        oauthCall2.Callback = call =>
                    {
                        if (call.Result != CallResult.Ok)
                        {
                            this.OnAuthorizationFailed(call);
                            this.isRunning = false;
                            return;
                        }

                        OAuthCall2 authCall = (OAuthCall2)call;
                        this.permanentToken = authCall.TokenType + " " + authCall.AccessToken;
                        this.Subscript();
                        this.GetUserInfo();
                    };

                        new CloudRequest(oauthCall2);
                    }));
                };

                new CloudRequest(oauthCall1);
            }
            else if (!string.IsNullOrEmpty(permanentToken))
            {
                // With only a permanent token, the OAuth steps are skipped and the subscription is
                // requested directly.
                Trace.TraceInformation("112420,permanentToken");
                this.Subscript();
                this.GetUserInfo();
            }

            return true;
        }

        /// <summary>
        /// Stop Method
        /// </summary>
        /// <returns>whether stop value.</returns>
        public bool Stop()
        {
            // Pending transfers or KeepRunning make the user confirm. The dialog defaults to No,
            // which keeps everything running and returns false.
            if (DownloadManager.IsTransfering || UploadManager.IsTransfering || FileManager.IsTransfering || this.KeepRunning)
            {
                MessageBoxResult result = UXMessageBox.Show(Strings.IDS_SIGN_OUT_JOB_RUNNING_WARNING, Strings.IDS_APP_TITLE, MessageBoxButton.YesNo, null, MessageBoxResult.No);

                if (result == MessageBoxResult.No)
                {
                    return false;
                }
                else
                {
                    // Confirming clears the transfer flags before the session is revoked.
                    this.DownloadManager.IsTransfering = false;
                    this.UploadManager.IsTransfering = false;
                    this.FileManager.IsTransfering = false;
                    this.KeepRunning = false;
                }
            }

            if (Dispatcher.CurrentDispatcher == dispatcher)
            {
                return this.InternalStop();
            }
            else
            {
                return this.dispatcher.Invoke(new Func<bool>(() =>
                {
                    return this.InternalStop();
                }));
            }
        }

        /// <summary>
        /// Internal Stop Process
        /// </summary>
        /// <returns>whether stop successful.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Elnolin.Sdk.Helper.BackItUp.CloudRequest")]
        private bool InternalStop()
        {
            // Stopping a session that is not running, or stopping while a sign-in or revoke is
            // pending, does nothing and returns false.
            if (!isRunning || isAuthorizing)
            {
                return false;
            }

            isRunning = false;

            // isAuthorizing stays true until the revoke answers, which blocks Start and Restart
            // for that time.
            isAuthorizing = true;

            token = permanentToken;

            if (!string.IsNullOrEmpty(permanentToken))
            {
                RevokeCall revokeAccessCall = new RevokeCall();

                revokeAccessCall.Callback = revoke =>
                {
                    // The revoke result is not checked. Whether it succeeds or fails, the queue is
                    // emptied, the running call is marked cancelled, the storage host and
                    // permanent token are cleared, and Revoked is raised.
                    this.dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.isAuthorizing = false;
                        this.queue.Clear();

                        if (this.executingCall != null)
                        {
                            this.executingCall.IsCanceled = true;
                        }

                        this.storageServerUri = null;
                        this.permanentToken = null;
                        this.OnRevoked();
                    }));
                };

                new CloudRequest(revokeAccessCall);
            }
            else
            {
                // Without a permanent token nothing is sent, and storageServerUri and the queue
                // are left as they were.
                isAuthorizing = false;
            }

            return true;
        }

        /// <summary>
        /// Queue call method.
        /// </summary>
        /// <param name="call">Call object</param>
        /// <exception cref="ArgumentNullException">call is null.</exception>
        public void QueueCall(CloudCall call)
        {
            // Only the null check runs on the caller's thread; the rest is queued on the
            // dispatcher.
            if (call == null)
            {
                throw new ArgumentNullException("call");
            }

            dispatcher.BeginInvoke(new Action(() =>
            {
                // A call that arrives while no session is running, or that cannot be queued, is
                // dropped without its callback ever running.
                if (isRunning && call.CanBeQueued)
                {
                    // The queue hook is wrapped here first, and RequestCall later wraps
                    // HookCallback around it. So HookCallback sees the result first, then Callback
                    // advances the queue, and then the caller's own callback runs.
                    call.Callback = new CallbackHook<CloudCall>(call.Callback, this.Callback).Callback;
                    queue.Enqueue(call);
                    Execute();
                }
            }));
        }

        /// <summary>
        /// Exectue the request.
        /// </summary>
        private void Execute()
        {
            bool dequeued = false;
            // The loop skips cancelled calls. With a queue of [A cancelled, B] and no call
            // running, A is taken and found cancelled, then B is taken and the loop stops because
            // B is live. Nothing leaves the queue until storageServerUri is known.
            while ((queue.Count > 0) && (!string.IsNullOrEmpty(storageServerUri)) && ((executingCall == null) || executingCall.IsCanceled))
            {
                executingCall = queue.Dequeue();
                dequeued = true;
            }

            // If the last call taken was cancelled, nothing is sent and executingCall stays
            // cancelled, so the next Execute moves past it.
            if (dequeued && (executingCall != null) && !executingCall.IsCanceled)
            {
                RequestCall(executingCall, true);
            }
        }

        /// <summary>
        /// Request Call.
        /// </summary>
        /// <param name="call">Call object</param>
        /// <param name="firstRound">Firstround flag.</param>
        /// <exception cref="ArgumentNullException">call is null.</exception>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Elnolin.Sdk.Helper.BackItUp.CloudRequest")]
        public void RequestCall(CloudCall call, bool firstRound)
        {
            if (call == null)
            {
                throw new ArgumentNullException("call");
            }

            // Headers are rebuilt on every send, so a resend after a token refresh carries the
            // current token in a single Authorization header.
            call.Headers = new NameValueCollection();

            // Calls that ask for it use the permanent token; all others use the short-lived token
            // from the last subscription.
            if (call.UsePermanentToken())
            {
                call.Headers.Add("Authorization", permanentToken);
            }
            else
            {
                call.Headers.Add("Authorization", token);
            }

            call.StorageServer = storageServerUri;

            // Only the first send stamps the time and adds the HookCallback wrapper. Resends pass
            // false, so the wrapper is not stacked a second time and the timestamp is left to
            // HookCallback.
            if (firstRound)
            {
                call.Timestamp = DateTime.Now;
                call.Callback = new CallbackHook<CloudCall>(call.Callback, this.HookCallback).Callback;
            }

            new CloudRequest(call);
        }

        /// <summary>
        /// Timer_tick handler.
        /// </summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">event args</param>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Fires 30 seconds after a NoConnection path started the timer. The setter stops the
            // timer again, so the break is reported once.
            IsConnectionBreak = true;
        }

        /// <summary>
        /// Subscription process.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Elnolin.Sdk.Helper.BackItUp.CloudRequest")]
        private void Subscript()
        {
            // Exchanges the permanent token for the storage host and a short-lived token, and
            // handles the reply entirely on the dispatcher.
            SubscriptionsCall subscriptionsCall = new SubscriptionsCall();

            subscriptionsCall.Callback = subscription =>
            {
                this.dispatcher.BeginInvoke(new Action(() =>
                {
                    if (subscription.Result != CallResult.Ok)
                    {
                        // On failure the permanent token is dropped, so a new Start needs
                        // credentials again. The failure is reported through the Authorized event.
                        this.isRunning = false;
                        this.permanentToken = null;
                        this.OnAuthorizationFailed(subscription);

                        // Parked calls are answered with the Unauthorized result they already
                        // hold. The Target cast reaches their HookCallback wrapper, and calling
                        // its OriginalCallback skips HookCallback, so the calls are not parked
                        // again. The queue hook and the caller's callback still run.
                        while (this.queueWaitingForSubscription.Count > 0)
                        {
                            CloudCall call = queueWaitingForSubscription.Dequeue();
                            ((CallbackHook<CloudCall>)call.Callback.Target).OriginalCallback(call);
                        }

                        if (subscription.Result == CallResult.NoConnection)
                        {
                            // A network failure here also arms the 30-second break timer.
                            this.timer.Start();

                            return;
                        }
                    }
                    else
                    {
                        SubscriptionsCall subscriptionsCallValue = (SubscriptionsCall)subscription;
                        // Later calls go to this host with this token. tokenTimestamp records when
                        // the token was fetched, so HookCallback can tell stale Unauthorized
                        // results from fresh ones.
                        this.storageServerUri = subscriptionsCallValue.APIHost;
                        this.token = subscriptionsCallValue.TokenType + " " + subscriptionsCallValue.AccessToken;
                        this.tokenTimestamp = DateTime.Now;

                        if (!string.IsNullOrEmpty(this.userName))
                        {
                            // The field is written directly, so this does not raise
                            // PropertyChanged. GetUserInfo later sets the property to the
                            // account's email.
                            this.username = this.userName;
                        }

                        this.OnAuthorizationSucceeded(subscription);
                        // Execute runs first, so the head of the queue is sent before the parked
                        // calls are resent. The parked calls already carry the HookCallback
                        // wrapper, hence firstRound is false.
                        this.Execute();

                        while (this.queueWaitingForSubscription.Count > 0)
                        {
                            CloudCall call = this.queueWaitingForSubscription.Dequeue();
                            this.RequestCall(call, false);
                        }
                    }
                }));
            };

            subscriptionsCall.Headers = new NameValueCollection();
            subscriptionsCall.Headers.Add("Authorization", permanentToken);
            new CloudRequest(subscriptionsCall);
        }

        /// <summary>
        /// Gets user information.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Elnolin.Sdk.Helper.BackItUp.CloudRequest")]
        private void GetUserInfo()
        {
            // This callback does not marshal to the dispatcher itself. A reply of another type
            // leaves Username unchanged.
            GetUserInfoCall getUserInfoCall = new GetUserInfoCall();

            getUserInfoCall.Callback = userInfo =>
            {
                GetUserInfoCall userInfoCall = userInfo as GetUserInfoCall;

                if (userInfoCall != null)
                {
                    Username = userInfoCall.Email;
                    Trace.TraceInformation("112420,GetUserInfo:{0}", string.IsNullOrEmpty(userInfoCall.Email) ? string.Empty : userInfoCall.Email);
                }
            };

            getUserInfoCall.Headers = new NameValueCollection();
            getUserInfoCall.Headers.Add("Authorization", permanentToken);
            new CloudRequest(getUserInfoCall);
        }

        /// <summary>
        /// Share with other people process.
        /// </summary>
        /// <param name="url">SHARE url.</param>
        /// <param name="subject">E-Mail subject.</param>
        /// <param name="message">E-Mail message</param>
        /// <param name="receivers">E-Mail Recipients</param>
        /// <param name="action">action object.</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Elnolin.Sdk.Helper.BackItUp.CloudRequest")]
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "0#")]
        public void MailShare(string url, string subject, string message, IEnumerable<string> receivers, Action<CloudCall> action)
        {
            // This call is sent directly rather than queued, with the permanent token and no
            // hooks. An Unauthorized or NoConnection result therefore goes straight to the action,
            // with no resend or break handling.
            MailShareCall mailShareCall = new MailShareCall(url, subject, message, receivers);
            mailShareCall.Callback = action;
            mailShareCall.Headers = new NameValueCollection();
            mailShareCall.Headers.Add("Authorization", permanentToken);
            new CloudRequest(mailShareCall);
        }

        /// <summary>
        /// Call back method
        /// </summary>
        /// <param name="call">Cloud call object</param>
        /// <returns>bool value</returns>
        private bool Callback(CloudCall call)
        {
            // Always returns false, so the caller's callback runs. Advancing the queue is deferred
            // to the dispatcher and happens only if the finished call is still the executing one,
            // so a result from a replaced call leaves the queue alone.
            dispatcher.BeginInvoke(new Action(() =>
            {
                if (isRunning && (call == executingCall))
                {
                    executingCall = null;

                    Execute();
                }
            }));

            return false;
        }

        /// <summary>
        /// Hook callback process.
        /// NOTE: return true if we cannot dispatch any more request; otherwise return false.
        /// </summary>
        /// <param name="call">Cloud call object.</param>
        /// <returns>bool value.</returns>
        private bool HookCallback(CloudCall call)
        {
            // An Unauthorized result is swallowed here by returning true, so neither the queue
            // hook nor the caller sees it until the call is resent or answered from Subscript.
            if (call.Result == CallResult.Unauthorized)
            {
                dispatcher.BeginInvoke(new Action(() =>
                {
                    // NOTE: then check we are getting the latest token through "Fetch" or not
                    if (call.Timestamp < tokenTimestamp)
                    {
                        // The token was refreshed after this call was sent. For example, a call
                        // sent at t=5 s while the token was fetched at t=10 s is resent at once
                        // with the new token.
                        call.Timestamp = DateTime.Now;
                        RequestCall(call, false);
                    }
                    else
                    {
                        // NOTE: wait for token fetching to finish
                        queueWaitingForSubscription.Enqueue(call);

                        // Only the first parked call starts a subscription; the others wait for
                        // it. If three calls fail together, one SubscriptionsCall is sent, and all
                        // three are resent or answered when it returns.
                        if (queueWaitingForSubscription.Count == 1)
                        {
                            Subscript();
                        }
                    }
                }));

                return true;
            }

            // A NoConnection result that the call agrees to retry is resent with the same wrapper
            // and is hidden from the later callbacks.
            if (call.Result == CallResult.NoConnection && call.Retry())
            {
                RequestCall(call, false);
                return true;
            }

            if (call.Result == CallResult.NoConnection && !call.IsCanceled)
            {
                int netcheck = 0;
                // InternetGetConnectedState reports whether the machine has any connection. With
                // none, the break is flagged at once.
                if (!NativeMethods.InternetGetConnectedState(out netcheck, 0))
                {
                    this.IsConnectionBreak = true;
                }
                else
                {
                    SearchEntriesCall searchCall = call as SearchEntriesCall;

                    // NOTE: trick, if search call, immediately show conneciton not available!
                    if (searchCall != null && searchCall.Offset == 0)
                    {
                        this.IsConnectionBreak = true;
                    }
                    else
                    {
                        // Otherwise the break is reported only if 30 seconds pass with no result
                        // that resets it.
                        timer.Start();
                    }
                }
            }
            else
            {
                // Any other result, including a success or a cancelled NoConnection, clears the
                // flag and stops the timer.
                this.IsConnectionBreak = false;
            }

            // Returning false lets the queue hook and the caller's callback see the result.
            return false;
        }

        /// <summary>
        /// Report Authorization succeeded handling.
        /// </summary>
        /// <param name="call">Cloud call object.</param>
        private void OnAuthorizationSucceeded(CloudCall call)
        {
            if (Authorized != null)
            {
                Authorized(this, new AuthorizationEventArgs(call));
            }
        }

        /// <summary>
        /// Report Authorization failed handling.
        /// </summary>
        /// <param name="call">Cloud call object.</param>
        private void OnAuthorizationFailed(CloudCall call)
        {
            // Failures raise the same Authorized event as successes; listeners tell them apart by
            // the call's Result.
            if (Authorized != null)
            {
                Authorized(this, new AuthorizationEventArgs(call));
            }
        }

        /// <summary>
        /// Process revociation handling.
        /// </summary>
        private void OnRevoked()
        {
            if (Revoked != null)
            {
                Revoked(this, EventArgs.Empty);
            }

            // Username is cleared after the listeners run, so they still see the old name.
            this.Username = null;
        }

        /// <summary>
        /// Report properties changed handling.
        /// </summary>
        /// <param name="propertyNames">Properties name array objects.</param>
        private void ReportPropertyChanged(params string[] propertyNames)
        {
            if (PropertyChanged != null)
            {
                // One PropertyChanged event is raised for each name given.
                foreach (string propertyName in propertyNames)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// Call back hook
        /// </summary>
        /// <typeparam name="T">Cloud Call object.</typeparam>
        private class CallbackHook<T>
        {
            /// <summary>
            /// Initializes a new instance of the CallbackHook class.
            /// </summary>
            /// <param name="callback">call back object.</param>
            /// <param name="hook">action object.</param>
            public CallbackHook(Action<T> callback, Func<T, bool> hook)
            {
                OriginalCallback = callback;
                Hook = hook;
            }

            /// <summary>
            /// Gets or sets the original callback.
            /// </summary>
            public Action<T> OriginalCallback { get; private set; }

            /// <summary>
            /// Gets or sets the Hook object.
            /// </summary>
            public Func<T, bool> Hook { get; private set; }

            /// <summary>
            /// Function Callback handling.
            /// </summary>
            /// <param name="arg">Generic argument value.</param>
            public void Callback(T arg)
            {
                // A hook that returns true has handled the result, and the original callback is
                // skipped. A null hook or a null callback is simply passed over.
                if ((Hook != null) && Hook(arg))
                {
                    return;
                }

                if (OriginalCallback != null)
                {
                    OriginalCallback(arg);
                }
            }
        }

        /// <summary>
        /// PropertyChanged events
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
