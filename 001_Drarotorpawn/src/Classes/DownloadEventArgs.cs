/*
 * Carries a file download's outcome, whether it was saved plus its name and path, to
 * OnFileDownloaded handlers.
 */
using System;

namespace drarotor.pawn.Classes
{
    public class DownloadEventArgs : EventArgs
    {
        public bool FileSaved;
        public string FileName;
        public string FilePath;

        public DownloadEventArgs(bool fileSaved, string fileName, string filePath)
        {
            FileSaved = fileSaved;
            FileName = fileName;
            FilePath = filePath;
        }
    }
}
