using System;

namespace ClassLibrary.Gerenciar
{
    /// <summary>
    /// Dialog labels, Sentry DSNs and the provider's addresses.
    /// </summary>
    public static class Constante
    {
        public const string OK = "Ok";
        public const string IRLOGIN = "Ir para o login";
        public const string TENTENOV = "Tentar novamente";

        public const string RAVENICONDOMINIO = "https://chavecondominio@sentry.provider.example/1";
        public const string RAVENCONDOPRO = "https://chavecondopro@sentry.provider.example/2";

        public const string URL_LOGIN = "http://app.provider.example/";
        public const string URL_CADASTRAR = "http://app.provider.example/Cadastro/Index?campanha=";

        /*
         Descrição
             Endereço da API; a variável de ambiente URL_API aponta para outro servidor
             */
        public static string URL_API
        {
            get { return Environment.GetEnvironmentVariable("URL_API") ?? "https://api.provider.example/"; }
        }
    }
}
