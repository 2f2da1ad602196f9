// Stand-in for Plugin.Media's CrossMedia: camera and gallery hand back the image files of a folder on this machine, one after another.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png" };

        private static int _nextPhoto;

        /// <summary>
        /// The folder the photos come from; when unset, the LANLERA_PHOTOS environment variable names it.
        /// </summary>
        public static string PhotoFolder { get; set; }

        public static MediaImplementation Current { get; } = new MediaImplementation();

        internal static string[] Photos()
        {
            var folder = PhotoFolder ?? Environment.GetEnvironmentVariable("LANLERA_PHOTOS");
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return new string[0];
            }
            return Directory.GetFiles(folder)
                .Where(file => ImageExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()))
                .OrderBy(file => file, StringComparer.Ordinal)
                .ToArray();
        }

        internal static MediaFile NextPhoto()
        {
            var photos = Photos();
            if (photos.Length == 0)
            {
                return null;
            }
            var photo = photos[_nextPhoto % photos.Length];
            _nextPhoto++;
            return new MediaFile(photo);
        }
    }

    public class MediaImplementation
    {
        internal MediaImplementation()
        {
        }

        /// <summary>
        /// True only while the photo folder holds an image, whether or not a camera exists.
        /// </summary>
        public bool IsCameraAvailable => CrossMedia.Photos().Length > 0;

        public bool IsTakePhotoSupported => CrossMedia.Photos().Length > 0;

        public bool IsPickPhotoSupported => CrossMedia.Photos().Length > 0;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// The options are ignored, so nothing is saved or resized, whereas Plugin.Media stores the
        /// photo it takes according to them.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Task.FromResult(CrossMedia.NextPhoto());
        }

        public Task<MediaFile> PickPhotoAsync()
        {
            return Task.FromResult(CrossMedia.NextPhoto());
        }
    }
}
