/*
 * Saves the given bytes as a named file and reports the result through OnFileDownloaded.
 */
using System;
using System.Threading.Tasks;

namespace drarotor.pawn.Classes
{
    public interface IFileDownloader
    {
        Task DownloadFileAsync(byte[] data, string fileName);
        event EventHandler<DownloadEventArgs> OnFileDownloaded;
    }
}
