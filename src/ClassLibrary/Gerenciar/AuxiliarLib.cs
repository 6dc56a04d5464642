using System;
using System.Collections.Generic;
using System.Net;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Widget;
using BriviTor.ConstantesGlobals;

namespace ClassLibrary.Gerenciar
{
    /// <summary>
    /// Device work bound to one Context: network, device data and what opens outside the app.
    /// </summary>
    public class AuxiliarLib
    {
        private Context context;

        /*
         Descrição
             Classe de construtor da classe auxiliar da biblioteca
             */
        public AuxiliarLib(Context context)
        {
            this.context = context;
        }

        /*
         Descrição
             Metodo que verifica se o dispositivo tem conexão com a internet
             */
        public bool ValidarConexao()
        {
            var conexao = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            var rede = conexao.ActiveNetworkInfo;
            return rede != null && rede.IsConnected;
        }

        /*
         Descrição
             Metodo que obtem os dados do dispositivo enviados com cada erro
             */
        public Dictionary<string, string> ObtemDados()
        {
            return new Dictionary<string, string>
            {
                { "Modelo", Build.Model },
                { "VersaoAndroid", new AndroidVersionName().Name() ?? Build.VERSION.Sdk }
            };
        }

        /*
         Descrição
             Metodo que chama o discador com o telefone do link
             */
        public void ChamarTelefone(String url)
        {
            context.StartActivity(new Intent(Intent.ActionDial, Android.Net.Uri.Parse(url)));
        }

        /*
         Descrição
             Metodo que abre o mapa fora do aplicativo
             */
        public void ChamarMaps(String url)
        {
            context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
        }

        /*
         Descrição
             Metodo que abre o PDF fora do aplicativo
             */
        public void ChamarPDF(String url)
        {
            context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
        }

        /*
         Descrição
             Metodo que baixa o anexo para a pasta Downloads
             */
        public void startDownload(String url)
        {
            var nome = "anexo_" + url.Substring(url.LastIndexOf('=') + 1) + ".pdf";
            var request = new DownloadManager.Request(Android.Net.Uri.Parse(url));
            request.SetDestinationInExternalPublicDir(Android.OS.Environment.DirectoryDownloads, nome);
            ((DownloadManager)context.GetSystemService(Context.DownloadService)).Enqueue(request);
        }

        /*
         Descrição
             Metodo que copia a linha digitavel do boleto (valor depois de copy=)
             */
        public void CopiarBoletoUrl(String url)
        {
            var codigo = WebUtility.UrlDecode(url.Substring(url.IndexOf("copy=") + 5).Split('&')[0]);
            var clipboard = (ClipboardManager)context.GetSystemService(Context.ClipboardService);
            clipboard.PrimaryClip = ClipData.NewPlainText("boleto", codigo);
            Toast.MakeText(context, "Código do boleto copiado", ToastLength.Short).Show();
        }

        /*
         Descrição
             Metodo que abre no navegador os links fora do dominio do provedor
             Retorno
                 true quando abriu o navegador; false deixa a pagina no WebView
                 */
        public bool abrirNavegadorExterno(String url)
        {
            var host = new System.Uri(url).Host;
            if (host == "provider.example" || host.EndsWith(".provider.example"))
            {
                return false;
            }
            context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
            return true;
        }
    }
}
