// Replacement for the provider's REST API, which cannot be reached from here: an HttpListener on
// 127.0.0.1 answering the two calls the app makes. Registered e-mails are listed in emails.txt.
// Run alone with `dotnet run --project stubs/Api -- PORT`; the runner and the tests start it in-process.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

/// <summary>
/// Answers two form-encoded POST routes on a loopback HttpListener, one request at a time: password
/// reminders are checked against emails.txt after lowercasing, NIU inactivations are recorded in
/// Inativos for tests to read, and any other route gets 404.
/// </summary>
public static class Api
{
    public static readonly ConcurrentDictionary<string, bool> Inativos = new ConcurrentDictionary<string, bool>();

    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]));
        Thread.Sleep(Timeout.Infinite);
    }

    public static void Start(int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Console.WriteLine($"api: listening on http://127.0.0.1:{port}/");
        Task.Run(async () =>
        {
            while (true) Answer(await listener.GetContextAsync());
        });
    }

    static void Answer(HttpListenerContext context)
    {
        var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
        var (status, message) = (context.Request.HttpMethod, context.Request.Url.AbsolutePath) switch
        {
            ("POST", "/api/senha/lembrar") => Lembrar(form["email"]),
            ("POST", "/api/niu/inativar") => Inativar(form["niu"]),
            _ => (404, "Recurso não encontrado."),
        };
        Console.WriteLine($"api: {context.Request.HttpMethod} {context.Request.Url.AbsolutePath} {form} -> {status}");
        var body = Encoding.UTF8.GetBytes(message);
        context.Response.StatusCode = status;
        context.Response.ContentType = "text/plain; charset=utf-8";
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }

    static (int, string) Lembrar(string email)
    {
        var registrados = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "emails.txt"));
        if (string.IsNullOrEmpty(email) || Array.IndexOf(registrados, email.ToLowerInvariant()) < 0)
            return (404, $"O e-mail {email} não está cadastrado.");
        Console.WriteLine($"api: mail to {email}: Seus dados de acesso foram enviados a pedido do aplicativo.");
        return (200, $"Os dados de acesso foram enviados para {email}.");
    }

    static (int, string) Inativar(string niu)
    {
        if (string.IsNullOrEmpty(niu)) return (400, "NIU não informado.");
        Inativos[niu] = true;
        Console.WriteLine($"api: NIU {niu} inactive, no more notifications to it");
        return (200, $"NIU {niu} inativado.");
    }
}
