/*
 * Decodes image files into scaled-down Android bitmaps with BitmapFactory. Both methods first
 * decode with InJustDecodeBounds set, which reads only the width and height. They then choose an
 * InSampleSize from those dimensions and decode again to get pixels. The extension method fits a
 * given width and height. The single-argument overload uses a fixed 100-pixel threshold and also
 * reads the EXIF orientation tag. It rotates the bitmap to match and, for some orientations,
 * records the rotation in Utility.imagerotation_Angle and the "ImageMode" preference.
 */
using Android.Graphics;
using Android.Media;
using System;
using System.IO;

namespace TelbeRel
{
    public static class BitmapHelpers
    {
        /// <summary>
        /// Scales by the shorter side's ratio. Example: a 4000x3000 file asked for at 800x600 is
        /// wider than tall, so inSampleSize = 3000 / 600 = 5. Integer division can give 0 when only
        /// one side is too large: 500x1000 at 600x600 gives 500 / 600 = 0, which BitmapFactory
        /// treats like 1.
        /// </summary>
        public static Bitmap LoadAndResizeBitmap(this string fileName, int width, int height)
        {
            // First we get the the dimensions of the file on disk
            BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
            // With InJustDecodeBounds true this returns no bitmap; it only fills OutWidth and
            // OutHeight in options.
            BitmapFactory.DecodeFile(fileName, options);

            // Next we calculate the ratio that we need to resize the image by
            // in order to fit the requested dimensions.
            int outHeight = options.OutHeight;
            int outWidth = options.OutWidth;
            // Images already within the requested size are decoded at full size.
            int inSampleSize = 1;

            if (outHeight > height || outWidth > width)
            {
                inSampleSize = outWidth > outHeight
                                   ? outHeight / height
                                   : outWidth / width;
            }

            // Now we will load the image and have BitmapFactory resize it for us.
            options.InSampleSize = inSampleSize;
            // Must be reset, or the second decode would again return only the bounds.
            options.InJustDecodeBounds = false;
            Bitmap resizedBitmap = BitmapFactory.DecodeFile(fileName, options);

            return resizedBitmap;
        }
        /// <summary>
        /// Unlike the overload above, this returns null when reading the EXIF data raises an
        /// IOException, and otherwise returns the bitmap, rotated when the tag calls for it.
        /// </summary>
        public static Bitmap LoadAndResizeBitmap(string filePath)
        {
            // First we get the the dimensions of the file on disk
            BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
            BitmapFactory.DecodeFile(filePath, options);


            int requestedSize = 100;

            int width = options.OutWidth;
            int height = options.OutHeight;
            int inSampleSize = 4;

            // Halves both sides while each half stays at least 100, adding one to a sample size
            // that starts at 4. Example: 1600x1200 halves to 800x600, 400x300 and 200x150, then
            // stops since 150 / 2 = 75 < 100, so InSampleSize is 4 + 3 = 7.
            while (width / 2 >= requestedSize && height / 2 >= requestedSize)
            {
                width = width / 2;
                height = height / 2;
                inSampleSize++;
            }

            // Now we will load the image and have BitmapFactory resize it for us.
            options.InSampleSize = inSampleSize;
            options.InJustDecodeBounds = false;

            Bitmap resizedBitmap = BitmapFactory.DecodeFile(filePath, options);

            ExifInterface exif = null;

            // Load the file into an ExifInterface to read the rotation information
            try
            {
                // The tag is read from the file on disk, not from the decoded bitmap, so the path
                // must still point at the original image.
                exif = new ExifInterface(filePath);

                // EXIF stores the orientation as a number from 1 to 8, read here as text; a
                // missing tag or a value with no case below leaves the bitmap unrotated.
                string orientation = exif.GetAttribute(ExifInterface.TagOrientation);

                Matrix matrix = new Matrix();
                Bitmap decodedBitmap = resizedBitmap;
                switch (orientation)
                {
                    // Normal orientation: no rotation, the recorded angle is reset to 0 and
                    // "ImageMode" is cleared.
                    case "1":
                        Utility.imagerotation_Angle = 0;
                        Utility.SetPreferences("ImageMode", "");
                        break;
                    // Orientations 3, 6 and 8 rotate by 180, 90 and -90 degrees and also record an
                    // angle and a mode; 4, 5 and 7 only rotate.
                    case "3":
                        matrix.PreRotate(180);
                        // CreateBitmap applies the matrix to the whole bitmap and returns a
                        // rotated copy; filter is false, so no smoothing is applied.
                        resizedBitmap = Bitmap.CreateBitmap(resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, matrix, false);
                        matrix.Dispose();
                        Utility.imagerotation_Angle = 180;
                        Utility.SetPreferences("ImageMode", "RightLandscape");
                        matrix = null;
                        break;
                    case "4":
                        matrix.PreRotate(180);
                        resizedBitmap = Bitmap.CreateBitmap(resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, matrix, false);
                        matrix.Dispose();
                        matrix = null;
                        break;
                    case "5":
                        matrix.PreRotate(90);
                        resizedBitmap = Bitmap.CreateBitmap(resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, matrix, false);
                        matrix.Dispose();
                        matrix = null;
                        break;
                    case "6":
                        matrix.PreRotate(90);
                        resizedBitmap = Bitmap.CreateBitmap(resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, matrix, false);
                        matrix.Dispose();
                        matrix = null;
                        Utility.imagerotation_Angle = 270;
                        Utility.SetPreferences("ImageMode", "UpPotrait");
                        break;
                    case "7":
                        matrix.PreRotate(-90);
                        resizedBitmap = Bitmap.CreateBitmap(resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, matrix, false);
                        matrix.Dispose();
                        matrix = null;
                        break;
                    case "8":
                        matrix.PreRotate(-90);
                        resizedBitmap = Bitmap.CreateBitmap(resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, matrix, false);
                        matrix.Dispose();
                        Utility.imagerotation_Angle = 90;
                        Utility.SetPreferences("ImageMode", "DownPotrait");
                        matrix = null;
                        break;
                }
                // CreateBitmap returns a new bitmap; the pre-rotation one is recycled.
                if (resizedBitmap != decodedBitmap)
                    decodedBitmap.Recycle();
                return resizedBitmap;
            }
            catch (IOException ex1)
            {
                System.Console.WriteLine("An exception was thrown when reading exif from media file...:" + ex1.Message);
                return null;
            }

        }
    }
}
