/*
 * Hosts the sign-up web page in a WebView and connects the page's file inputs to the device camera
 * and gallery. OnCreate configures the WebView and loads the sign-up URL with a campaign string
 * appended. WebCadastrar watches page loads: it toggles the shared static progress bar, and it
 * sends the user to the connection-error screen when there is no connectivity or a load fails.
 * When the page asks for a file, CustomWebChromeClient stores the page's callback in
 * mUploadMessage, offers camera or gallery, and starts the picker. OnActivityResult turns the
 * result into URIs for that callback.
 */
using System;
using Android.App;
using Android.Webkit;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content;
using ClassLibrary.Gerenciar;
using Android.Net;
using Android;
using Android.Content.PM;
using Android.Runtime;
using Java.IO;
using Android.Media;
using Android.Provider;
using File = Java.IO.File;
using static Android.Net.Uri;
using Stream = System.IO.Stream;
using MemoryStream = System.IO.MemoryStream;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Java.Util;

namespace BriviTor.ClassActivity
{
    [Activity(Label = "Cadastre-se", Icon = "@drawable/vazio",Theme ="@style/CustomActionBarTheme")]
    public class CadastrarActivity : Activity
    {
        private  Auxiliar aux;
        private WebView webView;
        /// <summary>
        /// Static so the nested WebCadastrar client can show and hide it without a reference to the
        /// activity instance; it holds the view of the most recently created CadastrarActivity.
        /// </summary>
        public static ProgressBar progressBar;
        private int versao = System.Convert.ToInt32(Build.VERSION.Sdk);
        private Android.Widget.Toolbar toolbar;
        /// <summary>
        /// Callback of the page's pending file input. CustomWebChromeClient.OnShowFileChooser sets
        /// it and OnActivityResult answers it; the page's input stays waiting until it receives a
        /// value, either URIs or null.
        /// </summary>
        public IValueCallback mUploadMessage;
        /// <summary>
        /// Never assigned, so it is 0. The camera and gallery intents are both started with it, and
        /// OnActivityResult matches on it.
        /// </summary>
        private static int FILECHOOSER_RESULTCODE;
        /// <summary>
        /// Absolute path of the last temp photo file created for the camera. It is static so the
        /// nested chrome client can set it, and OnActivityResult reads it when the camera returns
        /// no data.
        /// </summary>
        private static string pictureFilePath;

        private string login = "login";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.cadastrar);
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            ActionBar.SetHomeButtonEnabled(true);
            ActionBar.SetDisplayHomeAsUpEnabled(true);

            aux = new Auxiliar(this);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

            webView = FindViewById<WebView>(Resource.Id.webView);
            // Javascript inabled on webview  

            webView.Settings.JavaScriptEnabled = true;
            webView.SetWebViewClient(new WebCadastrar(this));
            webView.Settings.DatabaseEnabled = true;
            webView.Settings.DomStorageEnabled = true;
            // Clearing cache and history makes each visit fetch the sign-up page afresh, and back
            // navigation inside the WebView does not reach earlier pages.
            webView.ClearCache(true);
            webView.ClearHistory();
            webView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
            webView.SetWebViewClient(new WebViewClient());
            // The WebView uses the last client set, so WebCadastrar handles navigation and page
            // events.
            webView.SetWebViewClient(new WebCadastrar(this));
            // The chrome client supplies the file chooser for the page's upload fields.
            webView.SetWebChromeClient(new CustomWebChromeClient(this));


            // Load the url  
            webView.LoadUrl(Constante.URL_CADASTRAR + Resources.GetString(Resource.String.campanha));
        }

        /// <summary>
        /// Delivers the camera or gallery result to the page's pending file input.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            Java.IO.File file = null;
            // Rebuilds the photo file from the static path, so a camera capture written to the
            // ExtraOutput file can be returned as a file URI.
            if (pictureFilePath !=null) { 
                file = new Java.IO.File(pictureFilePath);
            }
            // A canceled result is answered with null whatever the request code, which releases
            // the page's input.
            if (resultCode == Result.Canceled)
            {
                
                mUploadMessage?.OnReceiveValue(null);
                file = null;
                return;
            }
            if (requestCode == FILECHOOSER_RESULTCODE)
                {
                    try
                    {
                    Android.Net.Uri[] results = null;
                    // With no pending page callback there is nothing to answer, so the result is
                    // dropped.
                    if (mUploadMessage == null)
                    {
                        return;
                    }
                    
                    // Camera capture: when ExtraOutput is set the returned intent can be null, so
                    // the saved photo file is sent instead.
                    if (data==null && file != null)
                    {
                        results = new Android.Net.Uri[] { Android.Net.Uri.FromFile(file) };
                        mUploadMessage.OnReceiveValue(results);
                        file = null;
                        return;
                    }
                    else if (data.ClipData != null)
                        {
                            // Gallery with multiple selection returns every clip item's URI; for
                            // example, three picked images give a three-element array.
                            var numSelectedFiles = data.ClipData.ItemCount;

                            results = new Android.Net.Uri[numSelectedFiles];
                            for (int i = 0; i < numSelectedFiles; i++)
                            {
                                var fileUri = data.ClipData.GetItemAt(i).Uri;
                                results[i] = fileUri;
                            }

                        }
                        else if (data.Data == null && file != null)
                        {
                            // The intent is present but carries no data URI, so the code falls
                            // back to the saved photo file.
                            results = new Android.Net.Uri[] { Android.Net.Uri.FromFile(file) };
                        mUploadMessage.OnReceiveValue(results);
                        return;
                        }
                    else
                    {
                         // Single selection gives the one URI in data.Data, or null when the
                         // result is not Ok.
                         results = data == null || resultCode != Result.Ok ? null : new[] { data.Data };
                        
                    }

                    mUploadMessage.OnReceiveValue(results);
                }
                catch (System.Exception ex)
                {
                    // Failures are only written to the console.
                    System.Console.WriteLine("Eror OnActivityResult: " + ex.Message);
                }
                // Clears the callback once it has been answered.
                mUploadMessage = null;
                }
        }

        /// <summary>
        /// For request code 0, with a grant and at least two permission entries, the second entry
        /// is passed to AuxiliarLib.ChamarPDF. Other request codes go to the base class. Exceptions
        /// are reported through RavenClass together with the data from AuxiliarLib.ObtemDados.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            var auxLib = new AuxiliarLib(this);
            try
            {
                if (requestCode == 0)
                {
                    if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted && permissions.Length > 1)
                    {
                        auxLib.ChamarPDF(permissions[1]);
                    }
                }
                else
                {
                    base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                }
            }
            catch (Exception ex)
            {
                new RavenClass(Constante.RAVENCONDOPRO).EnvioErro(ex, auxLib.ObtemDados());
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            // The up button returns to the login screen and closes sign-up.
            if (id == Android.Resource.Id.Home)
            {
                aux.ChamarLogin();
                this.Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Back behaves like Up: it opens the login screen (started with ClearTop), finishes this
        /// activity and consumes the key, so the default back handling does not run.
        /// </summary>
        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                aux.ChamarLogin();
                this.Finish();
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// Supplies the camera-or-gallery chooser for file inputs in the page.
        /// </summary>
        public class CustomWebChromeClient : WebChromeClient
        {
            private Android.App.AlertDialog.Builder alerta;
            private Android.App.Dialog caixaAlerta;
            CadastrarActivity cadastrarActivity;

            public CustomWebChromeClient(CadastrarActivity activity)
            {
                cadastrarActivity = activity;
            }

            public override bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
            {
                // The permission enum's name as a string, compared with "Denied" below.
                var resultado = ContextCompat.CheckSelfPermission(cadastrarActivity, Manifest.Permission.WriteExternalStorage).ToString();


                // Without storage permission it requests the permission with request code 0 and
                // returns false. The page's callback is then not stored, so the user has to
                // trigger the input again after granting.
                if (resultado == "Denied")
                {
                    ActivityCompat.RequestPermissions(cadastrarActivity, new string[] { Manifest.Permission.WriteExternalStorage },0);
                }

                if (resultado == "Denied")
                {
                    return false;
                }

                // Stored before the dialog opens, so the result from either button finds the
                // callback in place in OnActivityResult.
                cadastrarActivity.mUploadMessage = filePathCallback;

                alerta = new Android.App.AlertDialog.Builder(cadastrarActivity);
                
                alerta.SetTitle("Enviar Imagem");
                alerta.SetMessage("Deseja enviar imagem da galeria ou tirar uma foto?");
                alerta.SetPositiveButton("Camera", (senderAlert, args) =>
                {
                    
                    //Escolhe Camera
                    Intent intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
                    intent.PutExtra("android.intent.extra.finishOnCompletion", true);

                    File photoFile = null;
                    try
                    {
                        // Creates the temp JPEG and records its path in pictureFilePath for
                        // OnActivityResult.
                        photoFile = getPictureFile();
                    }
                    catch (System.Exception e)
                    {

                        Android.Widget.Toast.MakeText(cadastrarActivity, "A foto não pode ser criada, tente novamente!", Android.Widget.ToastLength.Short).Show();
                        // When the file cannot be created, the page's callback is answered with
                        // null and cleared, so the input is not left waiting.
                        cadastrarActivity.mUploadMessage.OnReceiveValue(null);
                        cadastrarActivity.mUploadMessage = null;
                        return;
                    }

                    // Continue only if the File was successfully created
                    if (photoFile != null) {    
                        // The camera app receives a content URI from the FileProvider with this
                        // authority instead of a raw file path. The authority has to match the
                        // provider declared for the app.
                        var photoURI = Android.Support.V4.Content.FileProvider.GetUriForFile(
                                cadastrarActivity,
                                "com.elberio.BriviTor.fileprovider",
                                photoFile
                                );
                        intent.PutExtra(MediaStore.ExtraOutput, photoURI);
                        cadastrarActivity.StartActivityForResult(intent, FILECHOOSER_RESULTCODE);
                    }

                });

                alerta.SetNegativeButton("Galeria", (senderAlert, args) =>
                {
                //Escolhe galeria
                Intent contentSelectionIntent = new Intent(Intent.ActionGetContent);
                    // Gallery path: several items of any type can be picked, limited to openable
                    // content and shown through a system chooser.
                    contentSelectionIntent.PutExtra(Intent.ExtraAllowMultiple, true);
                    contentSelectionIntent.AddCategory(Intent.CategoryOpenable);
                    contentSelectionIntent.SetType("*/*");
                    
                    cadastrarActivity.StartActivityForResult(Intent.CreateChooser(contentSelectionIntent, "File Chooser"), FILECHOOSER_RESULTCODE);
                    
                    
                });


                // The dialog cannot be canceled, so it ends only through one of the two buttons,
                // and each button starts an activity whose result answers the callback.
                alerta.SetCancelable(false);

                caixaAlerta = alerta.Create();
                caixaAlerta.Show();

                // Returning true tells the WebView that this client will answer filePathCallback.
                return true;
            }

            /// <summary>
            /// Formats a time as year, month, day, hour, minute and second with no separators, 14
            /// digits in all, to name photo files.
            /// </summary>
            private static string GetTimestamp(DateTime value)
            {
                return value.ToString("yyyyMMddHHmmss");
            }

            private File getPictureFile()
            {
                var timestamp = GetTimestamp(DateTime.Now);
                string imageFileName = "IMG_" + timestamp;
                File albumF = cadastrarActivity.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures);
                // CreateTempFile adds a random part between the prefix and ".jpg", so two photos
                // taken in the same second still get distinct files. The directory is the
                // app-specific external Pictures folder.
                File imageF = File.CreateTempFile(imageFileName, ".jpg", albumF);
                pictureFilePath = imageF.AbsolutePath;
                return imageF;
            }

            
            
            public override void OnPermissionRequest(PermissionRequest request)
            {

                    base.OnPermissionRequest(request);                
            }
        }

        /// <summary>
        /// Watches page navigation: it checks connectivity at each page start and sends the user to
        /// the error screen when a check or a load fails.
        /// </summary>
        public class WebCadastrar : WebViewClient
        {
            public Android.App.Activity contextWebCadastrar = null;
            private Auxiliar aux;
            private AuxiliarLib auxLib;
            public WebCadastrar(Android.App.Activity contextWebCadastrar)
            {
                this.contextWebCadastrar = contextWebCadastrar;
            }

            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {

                // The helpers are created on first use because the constructor only keeps the
                // activity.
                if (aux == null)
                {
                    aux = new Auxiliar(contextWebCadastrar);
                }

                if (auxLib == null)
                {
                    auxLib = new AuxiliarLib(contextWebCadastrar);
                }
                // Returning false lets the WebView load every URL itself, inside this activity.
                return false;
            }

            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                if (aux == null)
                {
                    aux = new Auxiliar(contextWebCadastrar);
                }

                if (auxLib == null)
                {
                    auxLib = new AuxiliarLib(contextWebCadastrar);
                }

                // With no connectivity it stops loading, opens ErroConexaoActivity with the URL to
                // retry, and closes sign-up.
                if (!auxLib.ValidarConexao())
                {
                    view.StopLoading();
                    aux.ChamarErrorConexao(url);
                    contextWebCadastrar.Finish();
                    return;
                }
                else
                {
                    // Shown at each page start; OnPageFinished or OnReceivedError hides it again.
                    CadastrarActivity.progressBar.Visibility = Android.Views.ViewStates.Visible;
                }
            }
            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
                CadastrarActivity.progressBar.Visibility = Android.Views.ViewStates.Gone;
            }
            /// <summary>
            /// On a load error it hides the spinner, sends the failing URL to the error screen and
            /// closes this activity.
            /// </summary>
            public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
            {
                if (aux == null)
                {
                    aux = new Auxiliar(contextWebCadastrar);
                }
                CadastrarActivity.progressBar.Visibility = Android.Views.ViewStates.Gone;
                view.StopLoading();
                aux.ChamarErrorConexao(failingUrl);
                contextWebCadastrar.Finish();
            }
        }
    }
}
