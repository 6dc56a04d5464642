/*
 * Forgot-password screen: the send button checks that an e-mail was typed and that the device is
 * online, then posts the trimmed address as the single form field "email" to api/senha/lembrar
 * through MainLib. A success status shows the server's reply through Auxiliar and closes the
 * screen. Any other status shows the reply as an e-mail-not-found message. Exceptions go to Sentry
 * with the device data from AuxiliarLib.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using BriviTor.Gerenciar;
using ClassLibrary.Gerenciar;

namespace BriviTor.ClassActivity
{
    /// <summary>
    /// Forgot password: sends the e-mail to the API, which mails the access data.
    /// </summary>
    [Activity(Theme = "@style/Theme.NoTitle", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class LembrarSenhaActivity : AppCompatActivity
    {
        private EditText edtEmail;
        private Button btnEnviar;
        private Auxiliar aux;
        private AuxiliarLib auxLib;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.LembrarSenha);

            edtEmail = FindViewById<EditText>(Resource.Id.edtEmail);
            btnEnviar = FindViewById<Button>(Resource.Id.btnEnviar);

            aux = new Auxiliar(this);
            auxLib = new AuxiliarLib(this);

            btnEnviar.Click += delegate
            {
                Enviar();
            };
        }

        /*
         Descrição
             Metodo que envia o e-mail para a API lembrar a senha
             */
        private void Enviar()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(edtEmail.Text))
                {
                    aux.ExibirMsg("E-mail", "Informe o e-mail cadastrado.", Constante.TENTENOV);
                    return;
                }
                if (!auxLib.ValidarConexao())
                {
                    aux.ChamarErrorConexao("Login");
                    return;
                }

                // Result blocks until the response arrives, and the next line blocks until its
                // body arrives, so the status and the message are read in order; a failed request
                // surfaces here as an exception.
                var resposta = new MainLib(this).Postar("api/senha/lembrar", "email", edtEmail.Text.Trim()).Result;
                var mensagem = resposta.Content.ReadAsStringAsync().Result;
                if (resposta.IsSuccessStatusCode)
                {
                    aux.ChamarLembrarSucesso(mensagem);
                    Finish();
                }
                else
                {
                    aux.MostrarMensagemEmail("E-mail não encontrado", mensagem, "Ok");
                }
            }
            catch (Exception ex)
            {
                // A caught error is only sent to Sentry: the screen stays open and the user gets
                // no message.
                new RavenClass(Constante.RAVENCONDOPRO).EnvioErro(ex, auxLib.ObtemDados());
            }
        }
    }
}
