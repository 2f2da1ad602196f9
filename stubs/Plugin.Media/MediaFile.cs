// Stand-in for Plugin.Media's MediaFile, StoreCameraMediaOptions and PhotoSize: a photo file and how the camera should store it.
using System.IO;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }

        public string Name { get; set; }

        public PhotoSize PhotoSize { get; set; }
    }

    public class MediaFile : System.IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        /// <summary>
        /// Opens the photo anew on each call.
        /// </summary>
        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }

        /// <summary>
        /// Holds nothing open between calls: each stream from GetStream is its caller's to dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
