// Stand-in for Android.Graphics bitmaps and Android.Media.ExifInterface, done for real over SkiaSharp.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));
        public static explicit operator int(Color c) => c.argb;
    }

    public class Matrix : Java.Lang.Object
    {
        internal float Degrees;
        /// <summary>
        /// Both rotations only add to a running angle, so pre and post give the same result.
        /// Android's Matrix composes full transforms, where their order matters.
        /// </summary>
        public bool PostRotate(float degrees) { Degrees += degrees; return true; }
        public bool PreRotate(float degrees) { Degrees += degrees; return true; }
    }

    public struct AndroidBitmapInfo
    {
        public uint Width;
        public uint Height;
    }

    public class Bitmap : Java.Lang.Object
    {
        internal SKBitmap Skia;
        internal Bitmap(SKBitmap skia) { Skia = skia; }
        public int Width => Skia.Width;
        public int Height => Skia.Height;
        public AndroidBitmapInfo GetBitmapInfo() => new AndroidBitmapInfo { Width = (uint)Width, Height = (uint)Height };
        /// <summary>
        /// Does nothing here; on Android it frees the bitmap's pixel memory and marks the bitmap
        /// recycled.
        /// </summary>
        public void Recycle() { }
        public override void Dispose() => Skia.Dispose();

        public enum CompressFormat { Jpeg, Png, Webp }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using var image = SKImage.FromBitmap(Skia);
            using var data = image.Encode(format == CompressFormat.Png ? SKEncodedImageFormat.Png : format == CompressFormat.Webp ? SKEncodedImageFormat.Webp : SKEncodedImageFormat.Jpeg, quality);
            data.SaveTo(stream);
            // Returns true without checking the encoding, while Android's compress reports whether
            // it succeeded.
            return true;
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.Skia.Resize(new SKImageInfo(dstWidth, dstHeight), new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest)));

        /// <summary>The region x, y, width, height of source, turned by the matrix's rotation.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > source.Width || y + height > source.Height)
                throw new ArgumentException("x + width must be <= bitmap.width() and y + height must be <= bitmap.height()");
            var subset = new SKBitmap();
            source.Skia.ExtractSubset(subset, new SKRectI(x, y, x + width, y + height));
            float degrees = ((m?.Degrees ?? 0) % 360 + 360) % 360;
            bool swap = degrees == 90 || degrees == 270;
            var result = new SKBitmap(swap ? height : width, swap ? width : height);
            using (var canvas = new SKCanvas(result))
            {
                canvas.Translate(result.Width / 2f, result.Height / 2f);
                canvas.RotateDegrees(degrees);
                canvas.DrawBitmap(subset, -width / 2f, -height / 2f);
            }
            return new Bitmap(result);
        }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            /// <summary>
            /// Read by nothing in this stub.
            /// </summary>
            public bool InPurgeable { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeFile(string pathName, Options opts) =>
            File.Exists(pathName) ? Decode(File.ReadAllBytes(pathName), opts) : null;

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts) => Decode(data.AsSpan(offset, length).ToArray(), opts);

        /// <summary>No drawable files ship with this build, so resources decode to nothing.</summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => null;

        /// <summary>As on Android, a sample size is rounded down to a power of two.</summary>
        static Bitmap Decode(byte[] bytes, Options opts)
        {
            using var codec = SKCodec.Create(new MemoryStream(bytes));
            if (codec == null) return null;
            if (opts != null) { opts.OutWidth = codec.Info.Width; opts.OutHeight = codec.Info.Height; }
            if (opts?.InJustDecodeBounds == true) return null;
            var bitmap = SKBitmap.Decode(codec);
            int sample = 1;
            while (sample * 2 <= (opts?.InSampleSize ?? 1)) sample *= 2;
            if (sample > 1)
            {
                var small = bitmap.Resize(new SKImageInfo(Math.Max(1, bitmap.Width / sample), Math.Max(1, bitmap.Height / sample)), new SKSamplingOptions(SKFilterMode.Linear));
                bitmap.Dispose();
                bitmap = small;
            }
            return new Bitmap(bitmap);
        }
    }
}

namespace Android.Media
{
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        readonly int orientation;

        public ExifInterface(string filename)
        {
            using var codec = File.Exists(filename) ? SKCodec.Create(filename) : null;
            if (codec == null) throw new IOException("cannot read " + filename);
            orientation = (int)codec.EncodedOrigin;
        }

        /// <summary>
        /// Only the orientation tag gives a value here; every other tag gives null, whereas Android
        /// reads the tags from the file.
        /// </summary>
        public string GetAttribute(string tag) => tag == TagOrientation ? orientation.ToString() : null;
    }
}
