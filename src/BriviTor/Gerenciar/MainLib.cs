using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.Provider;
using ClassLibrary.Gerenciar;

namespace BriviTor.Gerenciar
{
    /// <summary>
    /// Calls to the provider's REST API.
    /// </summary>
    public class MainLib
    {
        private static readonly HttpClient cliente = new HttpClient();
        private Context context;

        public MainLib(Context context)
        {
            this.context = context;
        }

        /*
         Descrição
             Metodo que envia um formulario de um campo para a API
             Parametros
                 1- Caminho na API
                 2- Nome do campo
                 3- Valor do campo
                 */
        public Task<HttpResponseMessage> Postar(String caminho, String campo, String valor)
        {
            var formulario = new FormUrlEncodedContent(new Dictionary<string, string> { { campo, valor } });
            return cliente.PostAsync(Constante.URL_API + caminho, formulario);
        }

        /*
         Descrição
             Metodo que inativa o NIU do dispositivo na API, para que ele deixe de receber notificações
             */
        public Task<HttpResponseMessage> InativarNIU()
        {
            var niu = Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId);
            return Postar("api/niu/inativar", "niu", niu);
        }
    }
}
