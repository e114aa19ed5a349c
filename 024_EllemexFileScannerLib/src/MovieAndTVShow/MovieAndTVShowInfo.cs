/*
 * Groups a MovieAndTVShow with the folder path, watch folder and file name it was found under, all
 * set by the constructor and reassignable afterwards.
 */
using Ellemex.Framework.MediaLibrary;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    public class MovieAndTVShowInfo
    {
        public MovieAndTVShowInfo(Ellemex.Framework.MediaLibrary.MovieAndTVShow movieAndTVShow, string folderPath, string watchFolder, string fileName)
        {
            this.MovieAndTVShow = movieAndTVShow;
            this.FolderPath = folderPath;
            this.WatchFolder = watchFolder;
            this.FileName = fileName;
        }

        public Ellemex.Framework.MediaLibrary.MovieAndTVShow MovieAndTVShow { get; set; }

        public string FolderPath { get; set; }

        public string WatchFolder { get; set; }

        public string FileName { get; set; }
    }
}
