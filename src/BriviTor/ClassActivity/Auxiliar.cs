using Android.App;
using Android.Content;
using System;
using ClassLibrary.Gerenciar;

namespace BriviTor.ClassActivity
{
    /// <summary>
    /// Screen navigation and dialog helpers bound to one Context.
    /// </summary>
    public class Auxiliar
    {
        private Context context;
        private AuxiliarLib AuxiliarLib;
        /*
         Descrição
             Classe de construtor da classe auxiliar
             */
        public Auxiliar(Context context)
        {
            // Every Chamar method starts its activity from this context, so it needs to be an
            // Activity; a plain application context cannot start activities without a new-task
            // flag.
            this.context = context;
            AuxiliarLib = new AuxiliarLib(context);
        }

        /*
         Descrição
             Metodo que chama tela de erro de conexão
             */
        public void ChamarErrorConexao(String url)
        {
            Intent it = new Intent(context, typeof(ErroConexaoActivity));
            // ErroConexaoActivity reads this "URL" extra to decide where its retry button goes;
            // the value "Login" sends it to the login screen.
            it.PutExtra("URL", url);
            context.StartActivity(it);
        }

        /*
         Descrição
             Metodo que chama tela de Login
             */
        public void ChamarLogin()
        {
            Intent it = new Intent(context, typeof(MainActivity));
            // ClearTop removes any screens above an existing MainActivity in the task, so
            // returning to login also closes the screens opened after it.
            it.SetFlags(ActivityFlags.ClearTop);
            context.StartActivity(it);
        }

        /*
         Descrição
             Metodo que chama o webApp
             */
        public void ChamarWebApp(String url)
        {
            Intent it = new Intent(context, typeof(WebViewActivity));
            it.PutExtra("URL", url);
            context.StartActivity(it);
        }

        /*
         Descrição
             Metodo que chama a tela de esqueci minha senha
             */
        public void ChamarLembrar()
        {
            Intent it = new Intent(context, typeof(LembrarSenhaActivity));
            context.StartActivity(it);
        }

        /*
         Descrição
             Metodo que chama a mensagem de esqueci minha senha
             */
        public void ChamarLembrarSucesso(String msgEmail)
        {
            Intent it = new Intent(context, typeof(SenhaSucessoActivity));
            it.PutExtra("msgEmail", msgEmail);
            context.StartActivity(it);
        }

        /*
         Descrição
             Metodo que chama a tela de FAQ
             */
        public void ChamarFAQ()
        {
            Intent it = new Intent(context, typeof(FAQActivity));
            context.StartActivity(it);
        }

        /*
        Descrição
            Metodo que chama a tela de cadastrar
            */
        public void ChamarCadastrar()
        {
            Intent it = new Intent(context, typeof(CadastrarActivity));
            context.StartActivity(it);
        }

        /*
         Descrição
             Metodo que mostra mensagem de erro e redirecionamento das telas
             Parametros
                 1- Titulo da mensagem
                 2- Corpo da mensagem
                 3- O botão da mensagem vai ter
                 */
        public void ExibirMsg(String titulo, String mensagem, String botao)
        {
            try
            {
                var alert = new AlertDialog.Builder(context);

                alert.SetTitle(titulo);

                alert.SetMessage(mensagem);

                // Only the IRLOGIN button opens the login screen; TENTENOV and any other text only
                // close the dialog.
                if (botao == Constante.IRLOGIN)
                {
                    alert.SetPositiveButton(botao, (senderAlert, args) =>
                    {
                        ChamarLogin();
                    });
                }
                else if (botao == Constante.TENTENOV)
                {
                    alert.SetPositiveButton(botao, (senderAlert, args) =>
                    {

                    });
                }
                else
                {
                    alert.SetPositiveButton(botao, (senderAlert, args) =>
                    {
                    });
                }
                Dialog dialog = alert.Create();
                dialog.Show();
            }
            catch (Exception ex)
            {
                new RavenClass(Constante.RAVENICONDOMINIO).EnvioErro(ex,AuxiliarLib.ObtemDados());
            }
        }

        /*
        Descrição
            Metodo que mostra mensagem email
            Parametros
                1- Titulo da mensagem
                2- Corpo da mensagem
                3- O botão da mensagem vai ter
                */
        public void MostrarMensagemEmail(String titulo, String mensagem, String btn)
        {
            try
            {
                var alert = new AlertDialog.Builder(context);

                alert.SetTitle(titulo);

                alert.SetMessage(mensagem);

                // Both "Login" and "Ok" show a button labelled Constante.OK; any other value
                // leaves the dialog with no button.
                switch (btn)
                {
                    case "Login":
                        alert.SetPositiveButton(Constante.OK, (senderAlert, args) =>
                        {
                            ChamarLogin();
                        });
                        break;
                    case "Ok":
                        alert.SetPositiveButton(Constante.OK, (senderAlert, args) =>
                        {

                        });
                        break;
                }

                Dialog dialog = alert.Create();
                dialog.Show();
            }
            catch (Exception ex)
            {
                // This dialog reports errors under RAVENCONDOPRO, while ExibirMsg uses
                // RAVENICONDOMINIO.
                new RavenClass(Constante.RAVENCONDOPRO).EnvioErro(ex,AuxiliarLib.ObtemDados());
            }
        }

        // verifica se aplicativo esta instalado
        public bool IsAppInstalled(string packageName)
        {
            var pm = context.PackageManager;
            bool installed;
            try
            {
                // GetPackageInfo throws NameNotFoundException for a package that is not installed;
                // any other exception still reaches the caller.
                pm.GetPackageInfo(packageName, Android.Content.PM.PackageInfoFlags.Activities);
                installed = true;
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException)
            {
                installed = false;
            }
            return installed;
        }
    }
}
