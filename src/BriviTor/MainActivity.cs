using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using BriviTor.ClassActivity;
using ClassLibrary.Gerenciar;

namespace BriviTor
{
    /// <summary>
    /// Login screen, the launcher: Entrar opens the web app, which signs the user in itself.
    /// It stays under the screens it opens, so Auxiliar.ChamarLogin (ClearTop) returns to it.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true, Icon = "@drawable/vazio", Theme = "@style/Theme.NoTitle", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainActivity : AppCompatActivity
    {
        private Button btnEntrar;
        private Button btnCadastrar;
        private Button btnFAQ;
        private Button btnLembrar;
        private Auxiliar aux;
        private AuxiliarLib auxLib;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Main);

            btnEntrar = FindViewById<Button>(Resource.Id.btnEntrar);
            btnCadastrar = FindViewById<Button>(Resource.Id.btnCadastrar);
            btnFAQ = FindViewById<Button>(Resource.Id.btnFAQ);
            btnLembrar = FindViewById<Button>(Resource.Id.btnLembrar);

            aux = new Auxiliar(this);
            auxLib = new AuxiliarLib(this);

            btnEntrar.Click += delegate
            {
                Entrar();
            };
            btnCadastrar.Click += delegate
            {
                aux.ChamarCadastrar();
            };
            btnFAQ.Click += delegate
            {
                aux.ChamarFAQ();
            };
            btnLembrar.Click += delegate
            {
                aux.ChamarLembrar();
            };
        }

        /*
         Descrição
             Metodo que abre o webApp no login, ou a tela de erro de conexão quando offline
             */
        private void Entrar()
        {
            if (!auxLib.ValidarConexao())
            {
                aux.ChamarErrorConexao("Login");
            }
            else
            {
                aux.ChamarWebApp(Constante.URL_LOGIN);
            }
        }
    }
}
