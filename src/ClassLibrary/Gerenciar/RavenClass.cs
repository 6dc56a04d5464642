using System;
using System.Collections.Generic;
using Sentry;

namespace ClassLibrary.Gerenciar
{
    /// <summary>
    /// Sends caught exceptions, with the device data, to one Sentry DSN.
    /// </summary>
    public class RavenClass
    {
        private string dsn;

        public RavenClass(string dsn)
        {
            this.dsn = dsn;
        }

        /*
         Descrição
             Metodo que envia o erro com os dados do dispositivo
             Parametros
                 1- O erro capturado
                 2- Os dados do dispositivo (AuxiliarLib.ObtemDados)
                 */
        public void EnvioErro(Exception ex, Dictionary<string, string> dados)
        {
            var cliente = new SentryClient(new SentryOptions { Dsn = dsn });
            var evento = new SentryEvent(ex);
            foreach (var dado in dados)
            {
                evento.SetExtra(dado.Key, dado.Value);
            }
            cliente.CaptureEvent(evento);
            cliente.Flush(TimeSpan.FromSeconds(5));
        }
    }
}
