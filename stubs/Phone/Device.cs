// Stand-in for the phone that hosts the app: Xamarin.Forms' platform services for "Android" or
// "iOS" with no renderer, one UI thread that runs the app, timers, opened URIs, and the alerts
// and action sheets the app shows, waiting to be answered.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public sealed class Device : SynchronizationContext, IPlatformServices, ISystemResourcesProvider, IDisposable
    {
        private readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private readonly Thread uiThread;
        private readonly ActivityListener httpListener;
        // Queued callbacks, running async void methods, timers and HTTP requests in flight.
        private int busy;
        private int asyncOperations;

        public Device(string platform)
        {
            RuntimePlatform = platform;
            // The phone's locale.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("en-US");
            Xamarin.Forms.Device.PlatformServices = this;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(this);
            httpListener = new ActivityListener
            {
                ShouldListenTo = source => source.Name == "System.Net.Http",
                Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.AllData,
                ActivityStarted = activity => Interlocked.Increment(ref busy),
                ActivityStopped = activity => Interlocked.Decrement(ref busy),
            };
            ActivitySource.AddActivityListener(httpListener);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => Alert = alert);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) => ActionSheet = sheet);
            uiThread = new Thread(RunLoop) { IsBackground = true, Name = "UI" };
            uiThread.Start();
        }

        public Application App { get; private set; }

        public AlertArguments Alert { get; private set; }

        public ActionSheetArguments ActionSheet { get; private set; }

        public List<Uri> OpenedUris { get; } = new List<Uri>();

        /// <summary>
        /// Starts the app on the UI thread, as the phone loads it.
        /// </summary>
        public void Start(Func<Application> createApp)
        {
            Run(() =>
            {
                App = createApp();
                EnablePlatform();
                App.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage)) EnablePlatform();
                };
            });
        }

        /// <summary>
        /// Runs the action on the UI thread, then waits until the app is idle.
        /// </summary>
        public void Run(Action action)
        {
            Exception error = null;
            Post(state =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
            }, null);
            WaitIdle();
            if (error != null) throw new InvalidOperationException("The app failed: " + error.Message, error);
        }

        public T Run<T>(Func<T> function)
        {
            T result = default(T);
            Run(() => { result = function(); });
            return result;
        }

        public void AnswerAlert(bool accept)
        {
            var alert = Alert;
            Alert = null;
            Run(() => alert.SetResult(accept));
        }

        public void AnswerActionSheet(string button)
        {
            var sheet = ActionSheet;
            ActionSheet = null;
            Run(() => sheet.SetResult(button));
        }

        /// <summary>
        /// Waits until nothing is queued, running or in flight (an open alert or action sheet
        /// counts as idle, since the app waits for the user), and has stayed so for a moment.
        /// </summary>
        public void WaitIdle(int timeoutMilliseconds = 30000)
        {
            var watch = Stopwatch.StartNew();
            int quiet = 0;
            while (quiet < 4 && watch.ElapsedMilliseconds < timeoutMilliseconds)
            {
                Thread.Sleep(25);
                bool waitingForUser = Alert != null || ActionSheet != null;
                bool idle = Volatile.Read(ref busy) == 0 && (Volatile.Read(ref asyncOperations) == 0 || waitingForUser);
                quiet = idle ? quiet + 1 : 0;
            }
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            httpListener.Dispose();
            queue.CompleteAdding();
        }

        private void EnablePlatform()
        {
            if (App.MainPage != null)
            {
                App.MainPage.IsPlatformEnabled = true;
            }
        }

        private void RunLoop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Unhandled on the UI thread: " + e);
                }
                finally
                {
                    Interlocked.Decrement(ref busy);
                }
            }
        }

        #region SynchronizationContext
        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref busy);
            try
            {
                queue.Add((d, state));
            }
            catch (InvalidOperationException)
            {
                // The phone is off: late timers and replies are dropped.
                Interlocked.Decrement(ref busy);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == uiThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        public override void OperationStarted() => Interlocked.Increment(ref asyncOperations);

        public override void OperationCompleted() => Interlocked.Decrement(ref asyncOperations);

        public override SynchronizationContext CreateCopy() => this;
        #endregion

        #region IPlatformServices
        public bool IsInvokeRequired => Thread.CurrentThread != uiThread;

        public string RuntimePlatform { get; }

        /// <summary>
        /// The theme is always Light here, whatever the system setting, unlike a real platform,
        /// which reports the theme chosen on the device.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Post(state => action(), null);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Interlocked.Increment(ref busy);
            Timer timer = null;
            timer = new Timer(state => Post(s =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    timer.Dispose();
                    Interlocked.Decrement(ref busy);
                }
            }, null), null, interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// URIs are only recorded and printed here, whereas a real platform hands them to the
        /// system to open in a browser or another app.
        /// </summary>
        public void OpenUriAction(Uri uri)
        {
            OpenedUris.Add(uri);
            Console.WriteLine("Opening " + uri);
        }

        /// <summary>
        /// This ticker never fires, unlike a phone's ticker, which ticks on each display frame to
        /// drive animations.
        /// </summary>
        public Ticker CreateTicker() => new StillTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        /// <summary>
        /// Every named size is 14 here, whereas a real platform picks a size from the named size
        /// and the element type.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri);

        /// <summary>
        /// This throws here, whereas a real platform returns the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void QuitApplication()
        {
        }

        /// <summary>
        /// Every view measures 100 by 20 here, unlike a real platform, which measures the native
        /// control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
        #endregion

        /// <summary>
        /// The dictionary is empty here, whereas a real platform fills it with its system styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        // The phone draws no animation here.
        private class StillTicker : Ticker
        {
            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }
    }
}
