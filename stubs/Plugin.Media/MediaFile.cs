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

    public class MediaFile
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
    }
}
