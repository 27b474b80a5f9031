// Stand-in for the phone: notices the app's HTTP requests in flight, so that "idle" also means "not waiting for the network".
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Drarotor.Device
{
    /// <summary>Counts outgoing HTTP requests between their Start and Stop diagnostic events (HttpClient, and HttpWebRequest under RestSharp).</summary>
    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int inFlight;
        static long lastChange = Environment.TickCount64;
        static IDisposable subscription;

        /// <summary>The time since a request last started or was answered.</summary>
        public static TimeSpan SinceLastChange => TimeSpan.FromMilliseconds(Environment.TickCount64 - Interlocked.Read(ref lastChange));

        /// <summary>Requests started and not yet answered.</summary>
        public static int InFlight => Math.Max(0, Volatile.Read(ref inFlight));

        /// <summary>Starts counting (once per process). RestSharp's HttpWebRequest blocks pool threads; with the default minimum a
        /// request could wait longer than the quiet period for a thread before it starts, so the minimum is raised too.</summary>
        public static void Start()
        {
            if (subscription != null)
                return;
            subscription = DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
            ThreadPool.GetMinThreads(out var workers, out var io);
            ThreadPool.SetMinThreads(Math.Max(workers, 64), io);
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            int change = e.Key == "System.Net.Http.HttpRequestOut.Start" ? 1 : e.Key == "System.Net.Http.HttpRequestOut.Stop" ? -1 : 0;
            if (change == 0)
                return;
            Interlocked.Add(ref inFlight, change);
            Interlocked.Exchange(ref lastChange, Environment.TickCount64);
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
