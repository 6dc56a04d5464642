/*
 * Hosts a WebView that loads the URL passed in the URL extra and filters every navigation.
 * MyWebapp sends both ShouldOverrideUrlLoading and OnPageStarted through ValidacaoShouldAndStart.
 * That method hands certain links to other apps or AuxiliarLib helpers (store links, app schemes,
 * phone numbers, maps, PDFs, clipboard copies, logout) and lets a set of site routes load in
 * place. CustomWebChromeClient serves the page's file inputs by offering camera or gallery,
 * storing the page callback in mUploadMessage and, for photos, the file path in the static
 * pictureFilePath. OnActivityResult later turns the returned data or that file into URIs for the
 * callback.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using ClassLibrary.Dao;
using ClassLibrary.Gerenciar;
using BriviTor.Gerenciar;

namespace BriviTor.ClassActivity
{
    /// <summary>
    /// Handling orientation and screen-size changes here keeps the activity from being recreated on
    /// rotation, so the loaded page and any pending upload callback survive.
    /// </summary>
    [Activity(Theme = "@style/Theme.NoTitle",
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class WebViewActivity : Activity
    {
        /// <summary>
        /// Serves the page's file inputs and keeps the owning activity so it can start intents and
        /// pass the callback on to OnActivityResult.
        /// </summary>
        public class CustomWebChromeClient : WebChromeClient
        {
            private Android.App.AlertDialog.Builder alerta;
            private Dialog caixaAlerta;
            WebViewActivity WebViewActivity;

            public CustomWebChromeClient(WebViewActivity activity)
            {
                this.WebViewActivity = activity;
            }
            public override bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
            {
                Android.Content.PM.Permission PermissionExterno = ContextCompat.CheckSelfPermission(this.WebViewActivity, Android.Manifest.Permission.WriteExternalStorage);
                // Permission is read once, before the request. A denied value therefore makes the
                // method return false right after asking, and the callback is not taken.
                if (PermissionExterno.ToString() == "Denied")
                {
                    ActivityCompat.RequestPermissions(this.WebViewActivity, new String[] { Android.Manifest.Permission.WriteExternalStorage }, 0);
                }
                if (PermissionExterno.ToString() == "Denied")
                {
                    return false;
                }
                    // The activity holds the callback until OnActivityResult or the camera failure
                    // path delivers a value and clears it.
                    this.WebViewActivity.mUploadMessage = filePathCallback;
                alerta = new Android.App.AlertDialog.Builder(this.WebViewActivity);
                alerta.SetTitle("Enviar Imagem");
                alerta.SetMessage("Deseja enviar imagem da galeria ou tirar uma foto?");
                // Camera: a target file is created first so the camera writes the image there.
                // OnActivityResult finds that file through pictureFilePath when the result has no
                // data.
                alerta.SetPositiveButton("Camera", (senderAlert, args) =>
                    {
                        Intent takePictureIntent = new Intent(MediaStore.ActionImageCapture);
                        takePictureIntent.PutExtra(MediaStore.ExtraFinishOnCompletion, true);
                        Java.IO.File photoFile = null;
                        try
                        {
                            photoFile = getPictureFile();
                        }
                        catch (Exception ex)
                        {
                            // On failure the page callback gets null, which releases the file
                            // input, and the reference is dropped.
                            Android.Widget.Toast.MakeText(this.WebViewActivity, "A foto não pode ser criada, tente novamente!", Android.Widget.ToastLength.Short).Show();
                            this.WebViewActivity.mUploadMessage.OnReceiveValue(null);
                            this.WebViewActivity.mUploadMessage = null;
                            return;
                        }
                        if (photoFile != null)
                        {

                            // The authority must match a FileProvider declared for the app or
                            // GetUriForFile throws. The content URI lets the camera app write into
                            // this app's folder.
                            Android.Net.Uri photoURI = FileProvider.GetUriForFile(this.WebViewActivity, "com.elberio.BriviTor.fileprovider",
                                photoFile);
                            takePictureIntent.PutExtra(MediaStore.ExtraOutput, photoURI);
                            this.WebViewActivity.StartActivityForResult(takePictureIntent, FILECHOOSER_RESULTCODE);
                        }
                    });

                // Gallery: ACTION_GET_CONTENT with multiple selection and any MIME type. Several
                // picks come back in ClipData and a single pick in Data.
                alerta.SetNegativeButton("Galeria", (senderAlert, args) =>
                    {
                        Intent contentSelectionIntent = new Intent(Intent.ActionGetContent);
                        contentSelectionIntent.PutExtra(Intent.ExtraAllowMultiple, true);
                        contentSelectionIntent.AddCategory(Intent.CategoryOpenable);
                        contentSelectionIntent.SetType("*/*");
                        this.WebViewActivity.StartActivityForResult(Intent.CreateChooser(contentSelectionIntent, "File Chooser"), FILECHOOSER_RESULTCODE);
                    });
                // Since the dialog cannot be dismissed without a choice, the stored callback is
                // not left waiting by a dismissed dialog.
                alerta.SetCancelable(false);
                caixaAlerta = alerta.Create();
                caixaAlerta.Show();

                return true;
            }

            /// <summary>
            /// Produces 14 digits, from year down to seconds, used in the photo file prefix.
            /// </summary>
            private static string GetTimestamp(DateTime value)
            {
                return value.ToString("yyyyMMddHHmmss");
            }

            private Java.IO.File getPictureFile()
            {
                string timestamp = GetTimestamp(DateTime.Now);
                string imageFileName = "IMG_" + timestamp ;
                // Uses the app-specific Pictures folder on external storage.
                Java.IO.File storageDir = this.WebViewActivity.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures);
                // CreateTempFile adds a random part between prefix and suffix, so two photos taken
                // in the same second still get different names.
                Java.IO.File image = Java.IO.File.CreateTempFile(
                    imageFileName,  /* prefix */
                    ".jpg",         /* suffix */
                    storageDir      /* directory */
                );

                // Stored in the activity's static field because OnActivityResult runs on the
                // activity, not on this client.
                WebViewActivity.pictureFilePath = image.AbsolutePath;
                return image;
            }

            public override void OnPermissionRequest(PermissionRequest request)
            {
                base.OnPermissionRequest(request);
            }
        }
        /// <summary>
        /// Navigation filter. aux and auxLib are created on first use, and primeiraVez with
        /// urlInicial record the first URL this client handles.
        /// </summary>
        public class MyWebapp : WebViewClient
        {
            public Activity contextWebLoadActivity;
            private string urlInicial;
            private int primeiraVez;
            Auxiliar aux;
            AuxiliarLib auxLib = null; 

            public MyWebapp(Activity contextWebLoadActivity)
            {
                this.contextWebLoadActivity = contextWebLoadActivity;
            }

            /// <summary>
            /// Returning true keeps the WebView from loading the URL; false lets it load.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                return ValidacaoShouldAndStart(view, url, null);
            }

            /// <summary>
            /// The same checks run when any page starts, which also covers LoadUrl calls that skip
            /// ShouldOverrideUrlLoading. The return value is dropped here, so intercepting branches
            /// stop the load themselves.
            /// </summary>
            public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                ValidacaoShouldAndStart(view, url, favicon);
            }

            public override void OnPageFinished(WebView view, string url)
            {
                // Hides the spinner that ValidacaoShouldAndStart shows at the start of each
                // navigation.
                progressBar.Visibility = ViewStates.Invisible;
                base.OnPageFinished(view, url);
            }

            public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
            {
                try
                {

                    if (aux == null)
                    {
                        aux = new Auxiliar(contextWebLoadActivity);
                    }
                    // Stops the failed load, opens the connection error screen with the failing
                    // URL and closes this activity.
                    view.StopLoading();
                    aux.ChamarErrorConexao(failingUrl);
                    contextWebLoadActivity.Finish();

                }
                catch (Exception ex)
                {
                    var raven = new RavenClass(Constante.RAVENCONDOPRO);
                    raven.EnvioErro(ex, auxLib.ObtemDados());
                }
            }

            #region Method auxiliar

            /// <summary>
            /// Returns false for the WebView to load the URL and true when it was handled
            /// elsewhere. Tests run in order and the first match wins; for example, a tel: link is
            /// dialed even if it also contains Index.
            /// </summary>
            public bool ValidacaoShouldAndStart(WebView view, string url, Android.Graphics.Bitmap favicon)
            {

                // Shown for every URL. Most intercepting branches hide it again, and loads that go
                // ahead rely on OnPageFinished to hide it.
                progressBar.Visibility = ViewStates.Visible;

                if (aux == null)
                {
                    aux = new Auxiliar(contextWebLoadActivity);
                }
                if (auxLib == null)
                {
                    auxLib = new AuxiliarLib(contextWebLoadActivity);
                }
                try
                {
                    // Redirects the bare Home address to Home/Index but does not return, so the
                    // tests below still run for the original URL.
                    if (url.Equals("http://app.provider.example/Home/") ||
                        url.Equals("http://app.provider.example/Home"))
                    {
                    
                        view.StopLoading();
                       view.LoadUrl("http://app.provider.example/Home/Index");
                    }


                    // Store and ASSEMBLEIALINKLIVE links go to whatever app handles ACTION_VIEW
                    // for them, outside the WebView.
                    if (url.Contains("https://play.google.com/store/apps/") || url.Contains("ASSEMBLEIALINKLIVE"))
                    {
                        contextWebLoadActivity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
                        progressBar.Visibility = ViewStates.Invisible;
                        view.StopLoading();

                        return true;
                    }
                    #region URL do Zoom
                    else if (url.StartsWith("zoomus://"))
                    {
                        if (aux.IsAppInstalled("us.zoom.videomeetings"))
                        {
                            contextWebLoadActivity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
                            progressBar.Visibility = ViewStates.Invisible;
                            view.StopLoading();
                           return true;
                        }
                        else
                        {
                            contextWebLoadActivity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=us.zoom.videomeetings&hl=pt_BR")));
                            progressBar.Visibility = ViewStates.Invisible;
                            view.StopLoading();
                            return true;
                        }
                    }
                    #endregion
                    #region URL do WhatsApp
                    else if (url.Equals("https://api.whatsapp.com/send?phone=5500000000000&text=Ol%C3%A1%2C%20gostaria%20de%20informa%C3%A7%C3%B5es%20sobre%20produtos%20e%20servi%C3%A7os%20de%20Conveni%C3%AAncias"))
                    {
                        // Only this exact URL is sent out; other links to the same host continue
                        // to the later checks.
                        contextWebLoadActivity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://api.whatsapp.com/send?phone=5500000000000&text=Ol%C3%A1%2C%20gostaria%20de%20informa%C3%A7%C3%B5es%20sobre%20produtos%20e%20servi%C3%A7os%20de%20Conveni%C3%AAncias")));
                        progressBar.Visibility = ViewStates.Invisible;
                       view.StopLoading();
                        return true;
                   }
                    #endregion
                    #region URL do número de telefone
                    else if (url.Contains("tel:"))
                    {
                       
                        view.StopLoading();
                        progressBar.Visibility = ViewStates.Invisible;
                        // Any URL containing tel: is passed whole to ChamarTelefone.
                        auxLib.ChamarTelefone(url);

                        return true;
                    }
                    #endregion
                  
                    // The first URL to reach this point is kept in urlInicial, which the logout
                    // branch checks for publica.
                    if (primeiraVez == 0)
                    {
                        urlInicial = url;
                        primeiraVez = 1;
                    }
                    // This check returns true. Home/ on either host is replaced by the app host's
                    // Home/Index, and that Index URL then passes the allowed-route test below when
                    // its own load starts.
                    if (url.Equals("http://app.provider.example/Home/") ||
                        url.Equals("http://m.provider.example/Home/"))
                    {
                        view.StopLoading();
                        view.LoadUrl("http://app.provider.example/Home/Index");

                        return true;
                    }

                    // This runs only after the external handlers, so store, phone and similar
                    // links are dispatched even offline. Without a connection, the error screen
                    // replaces this activity.
                    if (!auxLib.ValidarConexao())
                    {
                        view.StopLoading();
                        aux.ChamarErrorConexao(url);
                        contextWebLoadActivity.Finish();
                        return true;
                    }

                    // Any URL containing Logout or Sair ends the session here instead of loading.
                    if (url.Contains("Logout") || url.Contains("Sair"))
                    {
                        // Unless the first URL contained publica, the Autologin database is
                        // cleared and MainLib.InativarNIU runs before the login screen opens.
                        if (!urlInicial.Contains("publica"))
                        {
                            var _db = new Database();
                            _db.CriarDatabase("Autologin");
                            var _main = new MainLib(contextWebLoadActivity);
                            _main.InativarNIU();
                            _db.DeletarTodos();
                        }
                        aux.ChamarLogin();
                        contextWebLoadActivity.Finish();
                        view.StopLoading();
                        return true;

                    }

                    #region Abrir PDF no próprio dispositivo

                    // Attachment links are downloaded with auxLib.startDownload once storage
                    // permission is held.
                    if (url.Contains("https://apianexo.provider.example/api/anexo/arquivo?id")
                       )
                    {
                       
                       

                        view.StopLoading();
                        progressBar.Visibility = ViewStates.Invisible;
                        var PermissionExterno = ContextCompat.CheckSelfPermission(contextWebLoadActivity, Android.Manifest.Permission.WriteExternalStorage);
                        if (PermissionExterno.ToString() == "Denied")
                        {
                            // The URL is sent as a second entry of the permissions array.
                            // OnRequestPermissionsResult reads it back from permissions[1] and, if
                            // permission is granted, opens it with ChamarPDF.
                            ActivityCompat.RequestPermissions(contextWebLoadActivity, new String[] { Android.Manifest.Permission.WriteExternalStorage, url }, 0);
                          
                        }
                        else
                        {
                            auxLib.startDownload(url);
                        }

                        return true;
                    }
                    #endregion
                    # region abrir navegador externo para LocAtivos

                    else if (url.Contains("latitude"))
                    {
                        progressBar.Visibility = ViewStates.Invisible;
                        view.StopLoading();
                        auxLib.ChamarMaps(url);
                        return true;
                    }
                    #endregion
                    #region abrir PDF seminotas e boletos
                    else if (url.Contains("dl=1"))
                    {
                        // The permission request does not block here. ChamarPDF runs straight
                        // away, and a later grant opens the URL again through
                        // OnRequestPermissionsResult.
                        var PermissionExterno = ContextCompat.CheckSelfPermission(contextWebLoadActivity, Android.Manifest.Permission.WriteExternalStorage);
                        if (PermissionExterno.ToString() == "Denied")
                        {
                            ActivityCompat.RequestPermissions(contextWebLoadActivity, new String[] { Android.Manifest.Permission.WriteExternalStorage, url }, 0);

                        }
                        progressBar.Visibility = ViewStates.Invisible;
                        view.StopLoading();
                        auxLib.ChamarPDF(url);

                        return true;

                    }
                    # region Copia boleto do digitavel do urlscan
                    else if(url.Contains("copy="))
                    {
                        progressBar.Visibility = ViewStates.Invisible;
                        view.StopLoading();
                        // Links with copy= hand the whole URL to CopiarBoletoUrl instead of
                        // loading.
                        auxLib.CopiarBoletoUrl(url);
                        return true;
                    }
                    #endregion
                    #endregion
                    else if (url.Contains("RedirectVinculo") ||
                             url.Contains("Autentica") ||
                             url.Contains("Index") ||
                             url.Contains("PainelAcessoAdm") ||
                             url.Contains("PainelAdm") ||
                             url.Equals("http://app.provider.example/") ||
                             url.Equals("http://m.provider.example/")
                       )
                    {

                        // Known site routes and the two bare host roots fall through to return
                        // false, so the WebView loads them in place.
                        base.OnPageStarted(view, url, favicon);
                    }
                    else if (auxLib.abrirNavegadorExterno(url))
                    {
                        progressBar.Visibility = ViewStates.Invisible;
                        view.StopLoading();
                        return true;
                    }

                }
                catch (Exception e)
                {
                    var raven = new RavenClass(Constante.RAVENCONDOPRO);
                    raven.EnvioErro(e, auxLib.ObtemDados());
                }

                // Reached by allowed routes, by URLs that abrirNavegadorExterno declines and after
                // any caught exception, so in each case the WebView loads the URL.
                return false;
            }

            #endregion
        }

        WebView webApp;
        public string url;
        /// <summary>
        /// Callback of the page's file input, set by CustomWebChromeClient and cleared once a
        /// result has been delivered.
        /// </summary>
        public IValueCallback mUploadMessage;
        /// <summary>
        /// Static so the nested MyWebapp can reach it without an activity reference; OnCreate sets
        /// it again for each new activity.
        /// </summary>
        static ProgressBar progressBar;

        /// <summary>
        /// Never assigned, so it stays 0. It is the request code for both camera and gallery
        /// launches and is what OnActivityResult compares against.
        /// </summary>
        static int FILECHOOSER_RESULTCODE;
        /// <summary>
        /// Static so the nested chrome client can set it. It keeps the last photo path until
        /// another photo replaces it.
        /// </summary>
        static string pictureFilePath;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.WebViewMain);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

           
            webApp = FindViewById<WebView>(Resource.Id.wbWebView);
            // Third-party cookies plus JavaScript, database and DOM storage let the site keep its
            // session and run its scripts inside the WebView.
            CookieManager c = CookieManager.Instance;
            c.SetAcceptThirdPartyCookies(webApp, true);
            webApp.Settings.JavaScriptEnabled = true;
            webApp.Settings.DatabaseEnabled = true;
            webApp.Settings.DomStorageEnabled = true;
            
         
           
            // Clears the cache, disk files included, and the history each time the activity is
            // created, so each launch loads from the network.
            webApp.ClearCache(true);
            webApp.ClearHistory();
            webApp.Settings.JavaScriptCanOpenWindowsAutomatically = true;
            webApp.SetWebViewClient(new WebViewClient());
            // Replaces the plain client set just above, so only MyWebapp receives navigation
            // callbacks.
            webApp.SetWebViewClient(new MyWebapp(this));
            webApp.SetWebChromeClient(new CustomWebChromeClient(this));
            // Remote debugging of page content is turned on only for debuggable builds.
            if ((ApplicationInfo.Flags & Android.Content.PM.ApplicationInfoFlags.Debuggable) != 0)
            {
                Android.Webkit.WebView.SetWebContentsDebuggingEnabled(true);
            }
            // A missing extra becomes an empty string, and then nothing is loaded.
            url = Intent.GetStringExtra("URL") ?? "";
            if (!string.IsNullOrEmpty(url))
            {
                webApp.LoadUrl(url);
            }

        }

        /// <summary>
        /// Completes the page's file input callback. A camera shot arrives as the file at
        /// pictureFilePath, and a gallery pick arrives as Data, or as ClipData when several files
        /// are chosen.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            Java.IO.File f = null;
            if (pictureFilePath != null)
            {
                f = new Java.IO.File(pictureFilePath);
            }
            
            // A cancel from either source sends null so the page's file input can be used again.
            if (resultCode == Result.Canceled) {
                mUploadMessage.OnReceiveValue(null);
                f = null;
                return;
            }

            if (requestCode == FILECHOOSER_RESULTCODE)
            {      
                    try
                    {
                        Android.Net.Uri[] results = null;

                        if (mUploadMessage == null)
                        {
                            return;
                        }

                        // The camera writes to ExtraOutput and may return no Intent, so the saved
                        // photo file is used instead.
                        if (data == null && f != null)
                        {
                            results = new[] { Android.Net.Uri.FromFile(f) };
                            mUploadMessage.OnReceiveValue(results);
                            f = null;
                            return;
                        }

                        // Several gallery picks arrive in ClipData and each item's Uri is copied
                        // in order; for example, three picks give an array of three URIs.
                        if (data.ClipData != null)
                        {
                            var count = data.ClipData.ItemCount;
                            results = new Android.Net.Uri[count];
                            for (var i = 0; i < count; i++)
                            {
                                var item = data.ClipData.GetItemAt(i);
                                var uri = item.Uri;
                                results[i] = uri;
                            }
                        }
                        else if (data.Data == null && f != null)
                        {
                            // A result with no Data falls back to the photo file.
                            results = new[] { Android.Net.Uri.FromFile(f) };
                            mUploadMessage.OnReceiveValue(results);
                            return;
                        }
                        else
                        {
                            // A single pick sends its Data URI, but only for Result.Ok; any other
                            // result code sends null.
                            results = data == null || resultCode != Result.Ok ? null : new[] { data.Data };
                        }

                        mUploadMessage.OnReceiveValue(results);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Eror OnActivityResult: " + e.Message);
                    }

                    // Reached after a normal delivery or a caught exception, so the next file
                    // input stores a new callback.
                    mUploadMessage = null;
                
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            var auxLib = new AuxiliarLib(this);
            try
            {
                        // Code 0 comes from the storage requests in ValidacaoShouldAndStart and
                        // OnShowFileChooser. Only a grant with a second array entry opens that
                        // entry through ChamarPDF, so the file chooser's one-entry request
                        // triggers nothing here.
                        if (requestCode == 0)
                        {
                            if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted && permissions.Length > 1) { auxLib.ChamarPDF(permissions[1]); }
                        }
                        else
                        {
                            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                        }

            }
            catch (Exception ex)
            {
                var raven = new RavenClass(Constante.RAVENCONDOPRO);
                raven.EnvioErro(ex, auxLib.ObtemDados());
            }
        }




        public override bool OnKeyDown(Android.Views.Keycode keyCode, KeyEvent e)
        {
            // Back first steps through the WebView's history. Only when no history is left does it
            // fall to the default, which closes the activity.
            if (keyCode == Keycode.Back && webApp.CanGoBack())
            {
                webApp.GoBack();
                return true;
            }

            return base.OnKeyDown(keyCode, e);
        }
    }

  

}
