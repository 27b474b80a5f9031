/*
 * Saves downloaded bytes into the app's files directory under the given name. It reports the
 * result through OnFileDownloaded, not by return value or exception. Success carries true and the
 * full path; any exception carries false and a null path.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using drarotor.pawn.Classes;
using Application = Android.App.Application;

namespace drarotor.pawn.Droid.Services
{
    public class FileDownloader : IFileDownloader
    {
        public event EventHandler<DownloadEventArgs> OnFileDownloaded;

        public async Task DownloadFileAsync(byte[] data, string fileName)
        {
            try
            {
                string path = Path.Combine(Application.Context.FilesDir.AbsolutePath, fileName);
                await File.WriteAllBytesAsync(path, data);

                OnFileDownloaded?.Invoke(this, new DownloadEventArgs(true, fileName, path));
            }
            catch (Exception)
            {
                OnFileDownloaded?.Invoke(this, new DownloadEventArgs(false, fileName, null));
            }
        }
    }
}
