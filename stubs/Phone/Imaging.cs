// Stand-in for the Silverlight for Windows Phone 7 SDK (System.Windows.Media.Imaging): bitmaps
// decoded and encoded for real through SkiaSharp.
using System;
using System.IO;
using SkiaSharp;

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        internal SKBitmap Bitmap { get; set; }

        public int PixelWidth
        {
            get { return this.Bitmap == null ? 0 : this.Bitmap.Width; }
        }

        public int PixelHeight
        {
            get { return this.Bitmap == null ? 0 : this.Bitmap.Height; }
        }

        /// <summary>
        /// Decodes a JPEG or PNG stream; a stream that doesn't decode throws.
        /// </summary>
        public void SetSource(Stream streamSource)
        {
            var bitmap = SKBitmap.Decode(streamSource);
            if (bitmap == null)
                throw new NotSupportedException("The stream is no image that can be decoded.");
            this.Bitmap = bitmap;
        }
    }

    public class BitmapImage : BitmapSource
    {
        public BitmapImage() { }

        /// <summary>
        /// An image from the program's package: the stand-in keeps the address only.
        /// </summary>
        public BitmapImage(Uri uriSource)
        {
            this.UriSource = uriSource;
        }

        public Uri UriSource { get; set; }

        public override string ToString()
        {
            return this.UriSource != null ? this.UriSource.OriginalString : string.Format("{0}x{1}", this.PixelWidth, this.PixelHeight);
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source)
        {
            this.Bitmap = source.Bitmap == null ? null : source.Bitmap.Copy();
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Writes the bitmap as a JPEG of the given size and quality (0-100).
        /// </summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            var source = bitmap.Bitmap;
            if (source.Width != targetWidth || source.Height != targetHeight)
                source = source.Resize(new SKImageInfo(targetWidth, targetHeight), new SKSamplingOptions(SKFilterMode.Linear));
            using (var image = SKImage.FromBitmap(source))
            using (var data = image.Encode(SKEncodedImageFormat.Jpeg, quality))
            {
                data.SaveTo(targetStream);
            }
        }
    }
}
