/*
 * Shows a confirmation screen locked to portrait. The text comes from the msgEmail intent extra,
 * or a fixed Portuguese notice when the extra is absent or empty. The button opens the login
 * screen through Auxiliar and closes this activity.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using ClassLibrary.Dao;
using ClassLibrary.Gerenciar;

namespace BriviTor.ClassActivity
{
    [Activity(Theme = "@style/Theme.NoTitle", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SenhaSucessoActivity : AppCompatActivity
    {
        public string msgEmail;
        TextView textViewTexto;
        Button btnLogin;
        Auxiliar aux;

        protected override void OnCreate(Bundle savedInstanceState)
        {
           
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.SenhaSucesso);
            textViewTexto = FindViewById<TextView>(Resource.Id.textViewTexto);
            btnLogin = FindViewById<Button>(Resource.Id.btnLogin);
            // The null-coalescing operator turns a missing extra into an empty string, so the
            // check below needs only one test.
            msgEmail = this.Intent.GetStringExtra("msgEmail") ?? "";
            
            aux = new Auxiliar(this);

            if (!string.IsNullOrEmpty(msgEmail))
            {
                textViewTexto.Text = msgEmail;

            }
            else
            {
                textViewTexto.Text = "Seus dados foram enviados para o e-mail informado. Tente novamente com as informações enviadas para seu e-mail.";
            }

            btnLogin.Click += (e, o) =>
            {
                aux.ChamarLogin();
                // Finishing removes this screen from the back stack, so Back from the login screen
                // does not return here.
                this.Finish();
            };


        }

    }

}
