/*
 * Runs the question step of a site visit. OnCreate decodes the four JSON-encoded extras, then
 * FillQuestions fetches patrol_questions on a worker thread and builds one label and one answer
 * box per question on the UI thread. questions and answerBoxes are filled side by side, so entry i
 * of one belongs to entry i of the other, and submit pairs question IDs with answers by that
 * index. Submit sends the answers, together with the picture names held in Utility's static
 * fields, to save_patrol_answers. On success it clears those names and passes the same four values
 * to the checkout screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelbeRel.Classes;

namespace TelbeRel
{
    /// <summary>
    /// Shows the site's patrol questions, each with an answer box, lets pictures be attached and
    /// sends the answers; then opens the checkout screen with the same extras.
    /// </summary>
    [Activity(Label = "PetrolingSiteQuestionsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PetrolingSiteQuestionsActivity : Activity
    {
        private LinearLayout questionsLayout;
        private ProgressBar pbLoading;
        private Button btnAttachPictures;
        private Button btnSubmit;
        /// <summary>
        /// Each of these stays null when its extra is missing or fails to decode. A null value is
        /// re-encoded for checkout as the JSON text null.
        /// </summary>
        private string sid = null;
        private string psid = null;
        private string sos = null;
        private string rpt = null;
        /// <summary>
        /// The questions and their answer boxes, in the same order.
        /// </summary>
        private List<PetrolingQuestions> questions = new List<PetrolingQuestions>();
        private List<EditText> answerBoxes = new List<EditText>();
        /// <summary>
        /// This holds the SystemClock.ElapsedRealtime time, in milliseconds, of the last accepted
        /// submit. Its start value of zero lets the first tap through.
        /// </summary>
        private long LastButtonClickTime = 0;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_petrolingsitequestions);

            questionsLayout = FindViewById<LinearLayout>(Resource.Id.questionsLayout);
            pbLoading = FindViewById<ProgressBar>(Resource.Id.pbLoading);
            btnAttachPictures = FindViewById<Button>(Resource.Id.btnAttachPictures);
            btnAttachPictures.Click += BtnAttachPictures_Click;
            btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);
            btnSubmit.Click += BtnSubmit_Click;

            // Each extra is a JSON-encoded string, as SiteContButtonClickListener sends it.
            if (Intent.HasExtra("SiteID"))
            {
                try
                {
                    // The extra holds the JSON text "42", quotes included, and
                    // DeserializeObject<string> returns 42 without them.
                    sid = JsonConvert.DeserializeObject<string>(Intent.GetStringExtra("SiteID"));
                }
                catch (Exception ex)
                {
                    // A bad extra only shows the exception text and leaves its field null; the
                    // questions still load.
                    Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
                }
            }
            if (Intent.HasExtra("PatrolSiteID"))
            {
                try
                {
                    psid = JsonConvert.DeserializeObject<string>(Intent.GetStringExtra("PatrolSiteID"));
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
                }
            }
            if (Intent.HasExtra("SiteSOS"))
            {
                try
                {
                    sos = JsonConvert.DeserializeObject<string>(Intent.GetStringExtra("SiteSOS"));
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
                }
            }
            if (Intent.HasExtra("ReportStatus"))
            {
                try
                {
                    rpt = JsonConvert.DeserializeObject<string>(Intent.GetStringExtra("ReportStatus"));
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
                }
            }

            FillQuestions();
        }

        /// <summary>
        /// Loads patrol_questions and adds a label and an answer box per question.
        /// </summary>
        private void FillQuestions()
        {
            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters["guard_id"] = Utility.GetPreferences("supervisorID");
                parameters["site_id"] = sid;
                parameters["patrol_site_id"] = psid;

                // The old views are removed before the lists are cleared and refilled, so answer
                // boxes from an earlier load do not stay on screen.
                questionsLayout.RemoveAllViews();
                pbLoading.Visibility = ViewStates.Visible;

                _ = Task.Run(() =>
                {
                    try
                    {
                        string url = Utility.GetPreferences("wsspURL") + "patrol_questions";
                        string results = Utility.RunWS(url, parameters);
                        List<JObject> resultsList = JsonConvert.DeserializeObject<List<JObject>>(results);

                        RunOnUiThread(() =>
                        {
                            // Both lists are cleared and refilled in the same UI callback, which
                            // keeps their counts equal.
                            questions.Clear();
                            answerBoxes.Clear();
                            foreach (JObject obj in resultsList)
                            {
                                PetrolingQuestions q = new PetrolingQuestions();
                                q.questionID = obj["question_id"].ToString();
                                q.question = obj["question"].ToString();
                                q.attachmentrequired = obj["attachment_required"].ToString();

                                TextView lblQuestion = new TextView(this);
                                lblQuestion.Text = q.question;
                                EditText txtAnswer = new EditText(this);

                                questionsLayout.AddView(lblQuestion);
                                questionsLayout.AddView(txtAnswer);
                                questions.Add(q);
                                answerBoxes.Add(txtAnswer);
                            }
                            pbLoading.Visibility = ViewStates.Gone;
                        });
                    }
                    catch (Exception)
                    {
                        RunOnUiThread(() =>
                        {
                            pbLoading.Visibility = ViewStates.Gone;
                            ShowAlert("An error occurred, please try again later");
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
            }
        }

        private void BtnAttachPictures_Click(object sender, EventArgs e)
        {
            // This screen is not finished. The chosen pictures come back through Utility's static
            // picture name fields, not through an activity result.
            StartActivity(typeof(PictureActivity));
        }

        /// <summary>
        /// Every answer must be filled in. Each answer carries the names of the pictures kept by
        /// PictureActivity, comma-joined.
        /// </summary>
        private void BtnSubmit_Click(object sender, EventArgs e)
        {
            // With no questions loaded, this check passes and an empty answer array is sent.
            foreach (EditText box in answerBoxes)
            {
                if (string.IsNullOrWhiteSpace(box.Text))
                {
                    Toast.MakeText(this, "Please answer all questions", ToastLength.Short).Show();
                    return;
                }
            }

            // Only an accepted tap starts the 2-second window.
            if (SystemClock.ElapsedRealtime() - LastButtonClickTime < 2000)
            {
                return;
            }
            // For example, after an accepted tap at 8 500 ms, a tap at 10 000 ms is dropped. A tap
            // at 10 500 ms passes and becomes the new mark.
            LastButtonClickTime = SystemClock.ElapsedRealtime();

            List<string> pictures = new List<string>();
            // Empty slots are skipped. With only picture1 a.jpg and picture3 c.jpg set, photos is
            // a.jpg,c.jpg.
            foreach (string name in new[] { Utility.picture1Name, Utility.picture2Name, Utility.picture3Name, Utility.picture4Name })
            {
                if (!string.IsNullOrEmpty(name))
                    pictures.Add(name);
            }
            string photos = string.Join(",", pictures);

            List<JObject> answers = new List<JObject>();
            // The same i picks a question and its answer box. Every answer carries the same photos
            // text.
            for (int i = 0; i < questions.Count; i++)
            {
                JObject answer = new JObject();
                answer["question_id"] = questions[i].questionID;
                answer["answer"] = answerBoxes[i].Text;
                answer["photos"] = photos;
                answers.Add(answer);
            }

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["guard_id"] = Utility.GetPreferences("supervisorID");
            parameters["patrol_site_id"] = psid;
            // All answers travel as one compact JSON array in a single form field, for example
            // [{"question_id":"7","answer":"ok","photos":"a.jpg"}].
            parameters["answers"] = JsonConvert.SerializeObject(answers);

            pbLoading.Visibility = ViewStates.Visible;
            _ = Task.Run(() =>
            {
                try
                {
                    string url = Utility.GetPreferences("wsspURL") + "save_patrol_answers";
                    string finalResult = Utility.RunWS(url, parameters);
                    JObject result = JsonConvert.DeserializeObject<JObject>(finalResult);

                    // These are read on the worker thread, so a reply without msg or status throws
                    // here and reaches the catch below.
                    string message = result["msg"].ToString();
                    string status = result["status"].ToString();
                    RunOnUiThread(() =>
                    {
                        pbLoading.Visibility = ViewStates.Gone;
                        Toast.MakeText(this, message, ToastLength.Short).Show();
                        // Any status other than the exact text False counts as success, and the
                        // server's message is shown in both cases.
                        if (status != "False")
                        {
                            // The pictures went with these answers, so the next site starts
                            // with none.
                            Utility.picture1Name = "";
                            Utility.picture2Name = "";
                            Utility.picture3Name = "";
                            Utility.picture4Name = "";

                            // The values are encoded again the same way they arrived, so a null
                            // one travels as the JSON text null.
                            Intent intent = new Intent(this, typeof(CheckoutSiteActivity));
                            intent.PutExtra("SiteID", JsonConvert.SerializeObject(sid));
                            intent.PutExtra("PatrolSiteID", JsonConvert.SerializeObject(psid));
                            intent.PutExtra("SiteSOS", JsonConvert.SerializeObject(sos));
                            intent.PutExtra("ReportStatus", JsonConvert.SerializeObject(rpt));
                            // Finished so that checkout, which reopens the sites list, does not
                            // leave this screen underneath.
                            StartActivity(intent);
                            Finish();
                        }
                    });
                }
                catch (Exception)
                {
                    RunOnUiThread(() =>
                    {
                        pbLoading.Visibility = ViewStates.Gone;
                        ShowAlert("An error occurred, please try again later");
                    });
                }
            });
        }

        private void ShowAlert(string msg)
        {
            AlertDialog alert = new AlertDialog.Builder(this).Create();
            alert.SetMessage(msg);
            alert.Show();
        }
    }
}
