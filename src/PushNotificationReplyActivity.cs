/*
 * Shows a push notification's text and posts the user's reply to the web service. OnCreate fills
 * the text from the MessageText extra and wires the submit button. BtnSubmit_Click checks the
 * reply, then a worker task sends it along with the site and supervisor IDs from preferences and
 * reports the outcome on the UI thread.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using TelbeRel.Classes;

namespace TelbeRel
{
    /// <summary>
    /// Lets an intent with this action string open the screen, as well as one naming the class.
    /// </summary>
    [IntentFilter(new[] { ".Activities.PushNotificationReplyActivity" }, Categories = new[] { Intent.CategoryDefault })]
    [Activity(NoHistory = true, Label = "@string/app_name")]
    public class PushNotificationReplyActivity : Activity
	{
		TextView txtNotification;
		EditText txtReply;
		ProgressBar pbLoader;
		Button btnSubmit;
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.pushnotificationdetailreply_layout);

			// This only warns: the screen still loads, and a reply can still be sent with no site
			// name.
			if (string.IsNullOrEmpty(Utility.GetPreferences("siteName")))
			{
				Toast.MakeText(this, "Please clock-in first to continue!", ToastLength.Short).Show();
			}
			txtNotification = this.FindViewById<TextView>(Resource.Id.txtNotification);
			txtReply = this.FindViewById<EditText>(Resource.Id.txtReply);
			pbLoader = (ProgressBar)FindViewById(Resource.Id.pbLoader);
			btnSubmit = (Button)FindViewById(Resource.Id.btnSubmit);
			btnSubmit.Click += BtnSubmit_Click;

			// If the extra is missing or null, the notification text stays as the layout set it.
			if (Intent.HasExtra("MessageText"))
			{
				try
				{
					var messageText = Intent.GetStringExtra("MessageText");
					if (messageText != null)
					{
						txtNotification.Text = messageText;
					}						
				}
				catch (Exception ex)
				{
					Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
				}
			}

		}

		private bool Validate()
		{
			if (string.IsNullOrWhiteSpace(txtReply.Text))
			{
				Toast.MakeText(this, "Please enter a valid reply!", ToastLength.Short).Show();
				return false;
			}
			return true;
		}

		private void BtnSubmit_Click(object sender, EventArgs e)
		{
			try
			{
				if (!Validate())
					return;

				// The network call runs off the UI thread. Exceptions thrown inside this task are
				// caught inside it; the catch below only covers failures before the task starts.
				var t = System.Threading.Tasks.Task.Run(() =>
				{
					// Swaps the submit button for the loader while the request runs. Every outcome
					// below swaps them back, except a successful save.
					RunOnUiThread(() =>
					{
						pbLoader.Visibility = Android.Views.ViewStates.Visible;
						btnSubmit.Visibility = Android.Views.ViewStates.Gone;
					});
					try
					{
						Dictionary<string, string> data = new Dictionary<string, string>();

						// txtReply.Text is read from the worker thread. Validate has already
						// rejected an empty or blank reply.
						data["message"] = txtReply.Text.Trim();
						data["site_id"] = Utility.GetPreferences("siteID");
						data["guard_id"] = Utility.GetPreferences("supervisorID");

						string URL = Utility.GetPreferences("wsURL") + "save_push_notification_reply";
						string result = Utility.RunWS(URL, data);
						// A reply without "msg" or "status" throws here and ends in the error
						// message below.
						JObject resultData = JsonConvert.DeserializeObject<JObject>(result);
						string message = resultData["msg"].ToString();
						string status = resultData["status"].ToString();
						RunOnUiThread(() =>
						{
							pbLoader.Visibility = Android.Views.ViewStates.Gone;
							// Any status other than the text "False" counts as saved. A JSON
							// boolean false prints as "False" through ToString.
							if (status != "False")
							{
								Toast.MakeText(this, "Reply saved successfully", ToastLength.Short).Show();
								// After a successful save the dashboard opens with the loader
								// hidden and the button still gone.
								StartActivity(typeof(DashboardActivity));
							}
							else
							{
								Toast.MakeText(this, message, ToastLength.Short).Show();
								btnSubmit.Visibility = Android.Views.ViewStates.Visible;
							}
						});
					}
					catch (Exception)
					{
						RunOnUiThread(() =>
						{
							pbLoader.Visibility = Android.Views.ViewStates.Gone;
							btnSubmit.Visibility = Android.Views.ViewStates.Visible;
							Toast.MakeText(this, "An error occurred, please try again later", ToastLength.Short).Show();
						});
					}
				});

			}
			catch (Exception ex)
			{
				Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
				pbLoader.Visibility = Android.Views.ViewStates.Gone;
				btnSubmit.Visibility = Android.Views.ViewStates.Visible;
			}
		}
	}
}
