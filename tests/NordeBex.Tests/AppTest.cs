using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using NordeBex.Mobile.Core.Mediators;
using NordeBex.Mobile.UI;
using Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NordeBex.Tests
{
    /// <summary>
    /// The API server stand-in on a free loopback port, which the app finds through
    /// NORDEBEX_API_URL; its log lines are kept.
    /// </summary>
    public sealed class Server
    {
        public static readonly Server Shared = new Server();

        private readonly int port;
        private Process process;

        public List<string> Log { get; } = new List<string>();

        private Server()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("NORDEBEX_API_URL", $"http://127.0.0.1:{port}/");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "nordebex-tests-" + port));
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Stop();
            Start();
        }

        public void Start()
        {
            var start = new ProcessStartInfo("dotnet", $"ApiServer.dll --urls http://127.0.0.1:{port}")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true,
            };
            process = Process.Start(start);
            process.OutputDataReceived += (sender, e) => { lock (Log) if (e.Data != null) Log.Add(e.Data); };
            process.BeginOutputReadLine();
            var watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException) when (watch.ElapsedMilliseconds < 30000)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Stops the server; it forgets every token and registration.
        /// </summary>
        public void Stop()
        {
            if (process != null && !process.HasExited)
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Whether the server logs a line with the text within a few seconds.
        /// </summary>
        public bool Logged(string text)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 3000)
            {
                lock (Log) if (Log.Exists(x => x.Contains(text))) return true;
                Thread.Sleep(50);
            }
            return false;
        }
    }

    /// <summary>
    /// Runs the real App on the phone stand-in, from a signed-out phone whose app was never
    /// started (BaseMediator keeps the user in static fields, as a fresh process would not).
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        protected const string Dana = "100200300400";
        protected const string DanaSsn = "1234";
        protected const string Sam = "500600700800";
        protected const string SamSsn = "5678";

        protected static readonly Server Server = Server.Shared;

        protected Phone.Device Device { get; private set; }
        protected Screen Screen { get; private set; }

        // Starts the server, and sets NORDEBEX_API_URL, before BaseMediator reads it. The phone
        // keeps Tokyo time, east of UTC, where a shifted date-only value shows the day before.
        static AppTest()
        {
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            TimeZoneInfo.ClearCachedData();
        }

        protected AppTest()
        {
            var store = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NordeBex");
            if (Directory.Exists(store)) Directory.Delete(store, true);
            ForgetSession();
        }

        protected static void ForgetSession()
        {
            typeof(BaseMediator).GetField("currentUser", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            typeof(BaseMediator).GetField("lastUserDataUpdate", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, default(DateTime));
        }

        protected App App => (App)Device.App;

        protected string Shown => Screen.Render();

        protected void Start(string platform = "iOS")
        {
            Device = new Phone.Device(platform);
            Screen = new Screen(Device);
            Device.Start(() => new App());
        }

        /// <summary>
        /// Turns the phone off and starts the app again, as after a restart.
        /// </summary>
        protected void Restart(string platform = "iOS")
        {
            Device.Dispose();
            ForgetSession();
            Start(platform);
        }

        protected void Tap(string text)
        {
            Assert.True(Screen.Tap(text), $"Nothing shows '{text}':\n{Shown}");
        }

        protected void Type(string placeholder, string text)
        {
            Assert.True(Screen.Type(placeholder, text), $"No entry '{placeholder}':\n{Shown}");
        }

        protected void Back()
        {
            Assert.True(Screen.Back(), $"Nothing to go back to:\n{Shown}");
        }

        protected void LogIn(string accountNumber = Dana, string ssnLast4 = DanaSsn)
        {
            Tap("LOG IN");
            Type("Account Number", accountNumber);
            Type("Last 4 of SSN", ssnLast4);
            Tap("LOG IN");
        }

        public void Dispose()
        {
            Device?.Dispose();
        }
    }
}
