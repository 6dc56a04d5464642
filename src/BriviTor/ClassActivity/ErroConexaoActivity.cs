/*
 * Shows a connection-error screen whose button retries, once connectivity returns, the URL the
 * screen was started with. The URL comes from the "URL" extra. The value "Login" opens the login
 * screen, and any other value is opened in WebViewActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.OS;
using Android.Support.V4.App;
using Android.Widget;
using ClassLibrary.Gerenciar;

namespace BriviTor.ClassActivity
{

    /// <summary>
    /// NoHistory keeps this screen off the back stack once the user leaves it.
    /// </summary>
    [Activity(Theme = "@style/Theme.NoTitle",NoHistory =true)]
    public class ErroConexaoActivity : Activity
    {
        private Button tenta;
        private string urlRecarrega;
        private Auxiliar aux;
        private AuxiliarLib auxLib;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Set our view from the "erroconexao" layout resource        
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.erroconexao);

            tenta = FindViewById<Button>(Resource.Id.bttnRecarrega);

            // A missing extra becomes an empty string, which a retry then hands to ChamarWebApp
            // like any other URL.
            string url = this.Intent.GetStringExtra("URL") ?? "";
            urlRecarrega = url;

            aux = new Auxiliar(this);
            auxLib = new AuxiliarLib(this);

            tenta.Click += delegate
            {
                Recarregar();
            };
        }

        //Recarrega a tela do link passado anteriormente
        private void Recarregar()
        {
            try
            {
                // While the device is offline the tap does nothing and the screen stays open.
                if (!auxLib.ValidarConexao())
                {
                    return;
                }
                else
                {
                    if (urlRecarrega == "Login")
                    {
                        aux.ChamarLogin();
                    }
                    else
                    {
                        aux.ChamarWebApp(urlRecarrega);
                    }
                    Finish();
                }
            }
            catch (ArgumentNullException ex)
            {
                // Only ArgumentNullException is caught; it is reported together with the data from
                // AuxiliarLib.ObtemDados.
                new RavenClass(Constante.RAVENCONDOPRO).EnvioErro(ex,auxLib.ObtemDados());
            }
        }
    }
}
