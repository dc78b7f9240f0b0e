/*
 * Lets the user attach up to four camera pictures, whose file names live in the static
 * Utility.pictureNName fields. OnCreate marks the slots that already have a name and decodes their
 * thumbnails on a worker thread through DisplayImages, which passes each bitmap back to the UI
 * thread. A picture button starts ACTION_IMAGE_CAPTURE with a new output file in Utility.dir and
 * uses the slot number as the request code. OnActivityResult decodes that file, shows it, and
 * writes its name and rotation into Utility. Pressing back clears the names of slots that were
 * never marked and closes the dialog.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using TelbeRel.Classes;
using Java.IO;
using Uri = Android.Net.Uri;

namespace TelbeRel
{
    [Activity(Label = "Attach Pictures", Theme = "@android:style/Theme.Dialog")]
    public class PictureActivity : Activity
    {

        /// <summary>
        /// Output file of the latest capture request. Picture buttons and OnActivityResult share
        /// it, so only the file of the last button pressed is decoded, whichever request code comes
        /// back.
        /// </summary>
        private File _file;
        /// <summary>
        /// Holds the decoded picture only while OnActivityResult runs; each slot case sets it back
        /// to null after its view takes it.
        /// </summary>
        private Bitmap bitmap;
        private ImageView imgView1, imgView2, imgView3, imgView4;
        /// <summary>
        /// A slot counts as attached when its status is not empty, and OnBackPressed tests only for
        /// the empty string, so any non-empty text here keeps that slot's name.
        /// </summary>
        string imagestatus1 = "";
        string imagestatus2 = "";
        string imagestatus3 = "";
        string imagestatus4 = "";


        /// <summary>
        /// The imagestatusN fields start out marked for the slots that already hold a picture, so
        /// OnBackPressed, which drops the names of unmarked slots, keeps them.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.uploadpictures_activity);
            // The dialog theme sizes the window to its content; this stretches the window to fill
            // the screen in both directions.
            Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // A slot counts as attached whenever Utility already holds a name for it, such as one
            // this screen recorded earlier, because the Utility fields are static.
            imagestatus1 = string.IsNullOrEmpty(Utility.picture1Name) ? "" : "Attched";
            imagestatus2 = string.IsNullOrEmpty(Utility.picture2Name) ? "" : "Attched";
            imagestatus3 = string.IsNullOrEmpty(Utility.picture3Name) ? "" : "Attched";
            imagestatus4 = string.IsNullOrEmpty(Utility.picture4Name) ? "" : "Attched";

            // The task is not awaited, so OnCreate goes on to look up the views and wire the
            // buttons while the images decode.
            var t = System.Threading.Tasks.Task.Run(() =>
            {
                DisplayImages();
            });

            // The image views show the stored pictures even when no camera app answers
            // ACTION_IMAGE_CAPTURE; only the picture buttons need one.
            imgView1 = this.FindViewById<ImageView>(Resource.Id.imgView1);
            imgView2 = this.FindViewById<ImageView>(Resource.Id.imgView2);
            imgView3 = this.FindViewById<ImageView>(Resource.Id.imgView3);
            imgView4 = this.FindViewById<ImageView>(Resource.Id.imgView4);
            // Without a camera app the buttons get no click handlers, so tapping them does
            // nothing.
            if (IsThereAnAppToTakePictures())
            {
                Button btnPicture1 = this.FindViewById<Button>(Resource.Id.btnPicture1);
                btnPicture1.Click += BtnPicture1_Click;

                Button btnPicture2 = this.FindViewById<Button>(Resource.Id.btnPicture2);
                btnPicture2.Click += BtnPicture2_Click;

                Button btnPicture3 = this.FindViewById<Button>(Resource.Id.btnPicture3);
                btnPicture3.Click += BtnPicture3_Click;

                Button btnPicture4 = this.FindViewById<Button>(Resource.Id.btnPicture4);
                btnPicture4.Click += BtnPicture4_Click;
            }
        }

        /// <summary>
        /// For each slot that has a stored name, loads the file from Utility.dir scaled toward 250
        /// by 250. It takes the 320 by 240 region at the top left and rotates it 90 degrees with
        /// filtering, which gives a 240 by 320 bitmap, then posts that bitmap to the slot's view.
        /// Slots with no name are skipped, and their views keep whatever they show.
        /// </summary>
        void DisplayImages()
        {
            int height = 250;
            int width = 250;
            if (!string.IsNullOrEmpty(Utility.picture1Name))
            {
                File file = new File(Utility.dir, Utility.picture1Name);
                Bitmap bitmap = BitmapHelpers.LoadAndResizeBitmap(file.Path, width, height);
                Matrix matrix = new Matrix();
                matrix.PostRotate(90);
                bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, 320, 240, matrix, true);
                if (bitmap != null)
                {
                    // The bitmap and file are this slot's locals: a later slot cannot change what
                    // this callback shows, nor this reload the _file a picture button set up.
                    RunOnUiThread(() => {
                        imgView1.SetImageBitmap(bitmap);
                        // Clearing the captured variable drops this callback's reference once the
                        // view holds the bitmap.
                        bitmap = null;
                    });
                }
            }

            if (!string.IsNullOrEmpty(Utility.picture2Name))
            {
                File file = new File(Utility.dir, Utility.picture2Name);
                Bitmap bitmap = BitmapHelpers.LoadAndResizeBitmap(file.Path, width, height);
                Matrix matrix = new Matrix();
                matrix.PostRotate(90);
                bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, 320, 240, matrix, true);
                if (bitmap != null)
                {
                    RunOnUiThread(() =>
                    {
                        imgView2.SetImageBitmap(bitmap);
                        bitmap = null;
                    });
                }
            }

            if (!string.IsNullOrEmpty(Utility.picture3Name))
            {
                File file = new File(Utility.dir, Utility.picture3Name);
                Bitmap bitmap = BitmapHelpers.LoadAndResizeBitmap(file.Path, width, height);
                Matrix matrix = new Matrix();
                matrix.PostRotate(90);
                bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, 320, 240, matrix, true);
                if (bitmap != null)
                {
                    RunOnUiThread(() =>
                    {
                        imgView3.SetImageBitmap(bitmap);
                        bitmap = null;
                    });

                }
            }

            if (!string.IsNullOrEmpty(Utility.picture4Name))
            {
                File file = new File(Utility.dir, Utility.picture4Name);
                Bitmap bitmap = BitmapHelpers.LoadAndResizeBitmap(file.Path, width, height);
                Matrix matrix = new Matrix();
                matrix.PostRotate(90);
                bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, 320, 240, matrix, true);
                if (bitmap != null)
                {
                    RunOnUiThread(() =>
                    {
                        imgView4.SetImageBitmap(bitmap);
                        bitmap = null;
                    });
                }
            }
        }
        /// <summary>
        /// Each picture button makes a fresh GUID file name for the camera; OnActivityResult
        /// records it in the slot once the picture is there, so a cancelled retake keeps the old
        /// one. The slot number is used as the request code, which OnActivityResult switches on.
        /// </summary>
        private void BtnPicture4_Click(object sender, EventArgs e)
        {
            try
            {
                // ImageMode is cleared before every capture. OnActivityResult therefore stores
                // rotation 0 for the slot unless something sets ImageMode again before the result
                // arrives.
                Utility.SetPreferences("ImageMode", "");
                Intent intent = new Intent(MediaStore.ActionImageCapture);
                // Giving each request its own name means a retake never writes over the file of a
                // slot that is already attached.
                _file = new File(Utility.dir, string.Format("photo_{0}.jpg", System.Guid.NewGuid()));
                // FileProvider.GetUriForFile throws if no provider with this authority covers
                // Utility.dir. That lands in the catch below, and _file is already pointing at the
                // new name by then.
                intent.PutExtra(MediaStore.ExtraOutput, FileProvider.GetUriForFile(Application.Context, Application.Context.PackageName + ".fileprovider", _file));
                // Request code 4 sends the result to the fourth slot's case in OnActivityResult.
                StartActivityForResult(intent, 4);
            }
            catch (Exception)
            {
                // Any failure before the camera opens only shows this toast, and the slot is left
                // as it was.
                Toast.MakeText(this, "An error occurred while opening device camera. Please try again later!", ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Same steps as the fourth slot's button, with request code 3.
        /// </summary>
        private void BtnPicture3_Click(object sender, EventArgs e)
        {
            try
            {
                Utility.SetPreferences("ImageMode", "");
                Intent intent = new Intent(MediaStore.ActionImageCapture);
                _file = new File(Utility.dir, string.Format("photo_{0}.jpg", System.Guid.NewGuid()));
                intent.PutExtra(MediaStore.ExtraOutput, FileProvider.GetUriForFile(Application.Context, Application.Context.PackageName + ".fileprovider", _file));
                StartActivityForResult(intent, 3);
            }
            catch (Exception)
            {
                Toast.MakeText(this, "An error occurred while opening device camera. Please try again later!", ToastLength.Short).Show();

            }
        }

        /// <summary>
        /// Same steps as the fourth slot's button, with request code 2.
        /// </summary>
        private void BtnPicture2_Click(object sender, EventArgs e)
        {
            try
            {
                Utility.SetPreferences("ImageMode", "");
                Intent intent = new Intent(MediaStore.ActionImageCapture);
                _file = new File(Utility.dir, string.Format("photo_{0}.jpg", System.Guid.NewGuid()));
                intent.PutExtra(MediaStore.ExtraOutput, FileProvider.GetUriForFile(Application.Context, Application.Context.PackageName + ".fileprovider", _file));
                StartActivityForResult(intent, 2);
            }
            catch (Exception)
            {
                Toast.MakeText(this, "An error occurred while opening device camera. Please try again later!", ToastLength.Short).Show();

            }

        }

        /// <summary>
        /// Same steps as the fourth slot's button, with request code 1.
        /// </summary>
        private void BtnPicture1_Click(object sender, EventArgs e)
        {
            try
            {
                Utility.SetPreferences("ImageMode", "");
                Intent intent = new Intent(MediaStore.ActionImageCapture);
                _file = new File(Utility.dir, string.Format("photo_{0}.jpg", System.Guid.NewGuid()));
                intent.PutExtra(MediaStore.ExtraOutput, FileProvider.GetUriForFile(Application.Context, Application.Context.PackageName + ".fileprovider", _file));
                StartActivityForResult(intent, 1);
            }
            catch (Exception)
            {
                Toast.MakeText(this, "An error occurred while opening device camera. Please try again later!", ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// resultCode is never checked. Whether a capture counts as done depends only on whether
        /// the file at _file decodes to a bitmap.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                // The scan broadcast goes out for every result, cancelled ones included, and
                // before the file is decoded.
                Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                Uri contentUri = FileProvider.GetUriForFile(Application.Context, Application.Context.PackageName + ".fileprovider", _file);
                mediaScanIntent.SetData(contentUri);
                this.SendBroadcast(mediaScanIntent);
                int height = 250;
                int width = 250;
                // The bitmap is null when the camera wrote no file, so the slot keeps what it had.
                // An exception here (no file asked for, a failed decode) is shown to the user.
                bitmap = BitmapHelpers.LoadAndResizeBitmap(_file.Path);
                // Request codes 1 to 4 match the four picture buttons. Any other code only scans
                // the file and runs a collection.
                switch (requestCode)
                {
                    case 1:
                        if (bitmap != null)
                        {
                            imgView1.SetImageBitmap(bitmap);
                            // Only the file name is stored; DisplayImages rebuilds the full path
                            // from Utility.dir.
                            Utility.picture1Name = _file.Name;
                            imagestatus1 = "Attched";
                            // When ImageMode is non-empty, the slot takes the pending
                            // Utility.imagerotation_Angle, and otherwise 0. The angle is reset to
                            // 0 in both cases, so it cannot carry over to the next slot attached.
                            if (!string.IsNullOrEmpty(Utility.GetPreferences("ImageMode")))
                            {
                                Utility.PICTURE1_Rotation = Utility.imagerotation_Angle;
                            }
                            else
                            {
                                Utility.PICTURE1_Rotation = 0;
                            }
                            Utility.imagerotation_Angle = 0;
                            bitmap = null;
                        }
                        break;
                    // Same steps as slot 1, applied to the second picture's view, name, status and
                    // rotation.
                    case 2:
                        if (bitmap != null)
                        {
                            imgView2.SetImageBitmap(bitmap);
                            Utility.picture2Name = _file.Name;
                            imagestatus2 = "Attched";
                            if (!string.IsNullOrEmpty(Utility.GetPreferences("ImageMode")))
                            {
                                Utility.PICTURE2_Rotation = Utility.imagerotation_Angle;
                            }
                            else
                            {
                                Utility.PICTURE2_Rotation = 0;
                            }
                            Utility.imagerotation_Angle = 0;
                            bitmap = null;

                        }
                        break;
                    // Same steps as slot 1, applied to the third picture's view, name, status and
                    // rotation.
                    case 3:
                        if (bitmap != null)
                        {
                            imgView3.SetImageBitmap(bitmap);
                            Utility.picture3Name = _file.Name;
                            imagestatus3 = "Attched";
                            if (!string.IsNullOrEmpty(Utility.GetPreferences("ImageMode")))
                            {
                                Utility.PICTURE3_Rotation = Utility.imagerotation_Angle;
                            }
                            else
                            {
                                Utility.PICTURE3_Rotation = 0;
                            }
                            Utility.imagerotation_Angle = 0;
                            bitmap = null;
                        }
                        break;
                    // Same steps as slot 1, applied to the fourth picture's view, name, status and
                    // rotation.
                    case 4:
                        if (bitmap != null)
                        {
                            imgView4.SetImageBitmap(bitmap);
                            Utility.picture4Name = _file.Name;
                            imagestatus4 = "Attched";
                            if (!string.IsNullOrEmpty(Utility.GetPreferences("ImageMode")))
                            {
                                Utility.PICTURE4_Rotation = Utility.imagerotation_Angle;
                            }
                            else
                            {
                                Utility.PICTURE4_Rotation = 0;
                            }
                            Utility.imagerotation_Angle = 0;
                            bitmap = null;
                        }
                        break;
                }
                // Forces a collection once the field no longer refers to the decoded bitmap.
                System.GC.Collect();
            }
            catch (Exception)
            {
                // This covers a failed scan, URI or decode. The slot keeps its earlier picture and
                // name.
                Toast.MakeText(this, "An error occurred while attaching the picture. Please try again later!", ToastLength.Short).Show();
            }

        }

        /// <summary>
        /// Adds nothing to the base teardown. The Utility picture fields are static, so they
        /// outlive this activity.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

        }

        /// <summary>
        /// The base method is not called, so Finish is what closes the dialog. An exception before
        /// Finish is swallowed and leaves the dialog open.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                // Slot 1 was neither marked in OnCreate nor attached by a capture, so its stored
                // name is cleared.
                if (imagestatus1 == "")
                {
                    Utility.picture1Name = "";
                }
                if (imagestatus2 == "")
                {
                    Utility.picture2Name = "";
                }
                if (imagestatus3 == "")
                {
                    Utility.picture3Name = "";
                }
                if (imagestatus4 == "")
                {
                    Utility.picture4Name = "";
                }
                Finish();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Asks the package manager for activities that answer ACTION_IMAGE_CAPTURE in the default
        /// category. A null or empty list means there is no camera app.
        /// </summary>
        private bool IsThereAnAppToTakePictures()
        {
            Intent intent = new Intent(MediaStore.ActionImageCapture);
            var availableActivities = PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
            return availableActivities != null && availableActivities.Count > 0;
        }
    }
}
