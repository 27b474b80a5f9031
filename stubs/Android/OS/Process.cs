// Stand-in for Android.OS.Process (ending the app's process): written for this app's calls; not the maker's code.
namespace Android.OS
{
    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;

        /// <summary>The app's process ends with no callbacks: its main-thread queue and all it would still post are dropped, and no activity runs.</summary>
        public static void KillProcess(int pid)
        {
            if (pid != MyPid())
                return;
            Looper.MainLooper.Kill();
            Android.App.Application.CurrentActivity = null;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
        }
    }
}
