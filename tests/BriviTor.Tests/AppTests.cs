// The app driven from its launcher through the stand-in device, against the API replacement.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.App;
using BuildVersionCodes = Android.OS.BuildVersionCodes;
using Build = Android.OS.Build;
using Android.Webkit;
using Android.Widget;
using BriviTor;
using Resource = BriviTor.Resource;
using BriviTor.ClassActivity;
using ClassLibrary.Dao;
using ClassLibrary.Gerenciar;
using SQLite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the app end to end through Device, against Api. A static constructor starts Api once and
/// sets URL_API. Each test's constructor resets Device and launches the app from its assembly. The
/// tests tap ids, follow links, toggle Online and answer permissions, then check the top activity,
/// the WebView's Url, Device.Events and Device.Dialog. All tests share the static Device and Api
/// state, so the assembly-level DisableTestParallelization keeps them from running at the same
/// time.
/// </summary>
public class AppTests
{
    /// <summary>
    /// Static field initializers run before the static constructor body, so the port is already
    /// chosen when Api.Start binds it.
    /// </summary>
    static readonly int apiPort = FreePort();

    /// <summary>
    /// Runs once, before the first test instance is built, so URL_API is set before any launch and
    /// the one Api listener serves every test.
    /// </summary>
    static AppTests()
    {
        Api.Start(apiPort);
        Environment.SetEnvironmentVariable("URL_API", $"http://127.0.0.1:{apiPort}/");
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so every test begins with a reset Device and a
    /// freshly launched app.
    /// </summary>
    public AppTests()
    {
        Device.Reset();
        Device.Launch(typeof(MainActivity).Assembly);
    }

    /// <summary>
    /// Binding port 0 lets the operating system pick an unused loopback port; the probe is stopped
    /// at once so that the caller can bind the same number.
    /// </summary>
    static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// This is the first WebView in the top activity's tree; First throws InvalidOperationException
    /// when the top screen has none.
    /// </summary>
    static WebView Web => Device.Top.Window.DecorView.All().OfType<WebView>().First();

    static string Text(int id) => Device.Top.FindViewById<TextView>(id).Text;

    /// <summary>
    /// Opens the web app at any address directly from the top activity through Auxiliar, without
    /// going through the Entrar button.
    /// </summary>
    static void OpenWebApp(string url) => new Auxiliar(Device.Top).ChamarWebApp(url);

    // J1
    [Fact]
    public void EntrarOpensTheWebAppOnlineAndTheErrorScreenOffline()
    {
        // Online, Entrar puts WebViewActivity over MainActivity at the login address; after Back
        // and going offline, the same tap opens the error screen, whose URL extra is the word
        // "Login" rather than an address.
        Device.Tap(Resource.Id.btnEntrar);
        Assert.Equal(Constante.URL_LOGIN, Web.Url);
        Assert.Equal(new[] { typeof(MainActivity), typeof(WebViewActivity) }, Device.Activities.Select(a => a.GetType()));

        Device.Back();
        Device.Online = false;
        Device.Tap(Resource.Id.btnEntrar);
        Assert.IsType<ErroConexaoActivity>(Device.Top);
        Assert.Equal("Login", Device.Top.Intent.GetStringExtra("URL"));
    }

    [Theory]
    [InlineData(Resource.Id.btnCadastrar, typeof(CadastrarActivity))]
    [InlineData(Resource.Id.btnFAQ, typeof(FAQActivity))]
    [InlineData(Resource.Id.btnLembrar, typeof(LembrarSenhaActivity))]
    public void LoginLeadsToItsScreens(int button, Type screen)
    {
        // Each row pairs a login-screen button with the activity that its tap must bring to the
        // top.
        Device.Tap(button);
        Assert.IsType(screen, Device.Top);
    }

    // J2
    [Theory]
    [InlineData(false, "http://app.provider.example/Home", "http://app.provider.example/Home/Index")]
    [InlineData(false, "https://play.google.com/store/apps/details?id=x", null, "outside: android.intent.action.VIEW https://play.google.com/store/apps/details?id=x")]
    [InlineData(false, "https://api.whatsapp.com/send?phone=5500000000000&text=Ol%C3%A1%2C%20gostaria%20de%20informa%C3%A7%C3%B5es%20sobre%20produtos%20e%20servi%C3%A7os%20de%20Conveni%C3%AAncias", null,
        "outside: android.intent.action.VIEW https://api.whatsapp.com/send?phone=5500000000000&text=Ol%C3%A1%2C%20gostaria%20de%20informa%C3%A7%C3%B5es%20sobre%20produtos%20e%20servi%C3%A7os%20de%20Conveni%C3%AAncias")]
    [InlineData(true, "zoomus://zoom.us/join?confno=1", null, "outside: android.intent.action.VIEW zoomus://zoom.us/join?confno=1")]
    [InlineData(false, "zoomus://zoom.us/join?confno=1", null, "outside: android.intent.action.VIEW https://play.google.com/store/apps/details?id=us.zoom.videomeetings&hl=pt_BR")]
    [InlineData(false, "tel:5550100", null, "outside: android.intent.action.DIAL tel:5550100")]
    [InlineData(false, "https://apianexo.provider.example/api/anexo/arquivo?id=42", null,
        "permission asked: android.permission.WRITE_EXTERNAL_STORAGE")]
    [InlineData(false, "http://app.provider.example/Mapa?latitude=1", null, "outside: android.intent.action.VIEW http://app.provider.example/Mapa?latitude=1")]
    [InlineData(false, "http://app.provider.example/Boleto?dl=1", null,
        "permission asked: android.permission.WRITE_EXTERNAL_STORAGE", "outside: android.intent.action.VIEW http://app.provider.example/Boleto?dl=1")]
    [InlineData(false, "http://app.provider.example/Boleto?copy=1234%205678", null, "clipboard: 1234 5678", "toast: Código do boleto copiado")]
    [InlineData(false, "http://app.provider.example/Conta/Extrato", "http://app.provider.example/Conta/Extrato")]
    [InlineData(false, "https://www.exemplo.org/", null, "outside: android.intent.action.VIEW https://www.exemplo.org/")]
    public void WebAppRoutesEachLink(bool zoomInstalled, string link, string page, params string[] events)
    {
        // A null page means the WebView stayed on the login address, and events lists in order
        // what left the app. For example, a zoomus link goes out unchanged only when
        // us.zoom.videomeetings is installed; otherwise the store page for that package is opened.
        if (zoomInstalled) Device.Installed.Add("us.zoom.videomeetings");
        Device.Tap(Resource.Id.btnEntrar);
        Device.Link(link);
        Assert.Equal(page ?? Constante.URL_LOGIN, Web.Url);
        // The whole sequence is compared, so an extra, missing or reordered event fails the row.
        Assert.Equal(events, Device.Events);
    }

    [Fact]
    public void PdfOpensOnceMoreAndAttachmentsDownloadWhenStorageIsGranted()
    {
        // The first Boleto download only asks for storage, and granting it then opens the page; an
        // attachment link after that is saved as Download/anexo_42.pdf, with no second permission
        // request.
        Device.Tap(Resource.Id.btnEntrar);
        Device.Link("http://app.provider.example/Boleto?dl=1");
        // The events are cleared so that each assert below sees only what the following grant or
        // link causes.
        Device.Events.Clear();
        Device.Permit(true);
        Assert.Equal(new[] { "outside: android.intent.action.VIEW http://app.provider.example/Boleto?dl=1" }, Device.Events);
        Device.Events.Clear();
        Device.Link("https://apianexo.provider.example/api/anexo/arquivo?id=42");
        Assert.Equal(new[] { "download: https://apianexo.provider.example/api/anexo/arquivo?id=42 -> Download/anexo_42.pdf" }, Device.Events);
    }

    [Theory]
    [InlineData("http://app.provider.example/Home/Index", 0)]
    [InlineData("http://app.provider.example/Conta/publica", 2)]
    public void LogoutEmptiesAutologinAndInactivatesTheNiuUnlessStartedOnAPublicPage(string start, int rowsLeft)
    {
        // Two logins are seeded in Autologin.db3 in the Personal folder, and Inativos is emptied,
        // so the row count and NIU check below start from known values.
        var banco = new SQLiteConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Autologin.db3"));
        banco.CreateTable<Autologin>();
        banco.DeleteAll<Autologin>();
        banco.Insert(new Autologin { Login = "maria" });
        banco.Insert(new Autologin { Login = "joao" });
        Api.Inativos.Clear();

        OpenWebApp(start);
        Device.Link("http://app.provider.example/Conta/Logout");

        Assert.IsType<MainActivity>(Device.Top);
        Assert.Single(Device.Activities);
        // Starting from Home/Index, logout deletes both rows and posts the NIU to Api; starting
        // from the public Conta page, both rows stay and nothing is posted.
        Assert.Equal(rowsLeft, banco.Table<Autologin>().Count());
        if (rowsLeft == 0)
            Assert.True(SpinWait.SpinUntil(() => Api.Inativos.ContainsKey("5f3c9a2e7b1d4068"), 5000));
        else
            Assert.Empty(Api.Inativos);
    }

    [Fact]
    public void BackWalksThePageHistory()
    {
        // The first Back steps the WebView's history back one page; with one page left, Back
        // closes WebViewActivity and MainActivity is on top again.
        OpenWebApp("http://app.provider.example/Home/Index");
        Device.Link("http://app.provider.example/Conta/Extrato");
        Device.Back();
        Assert.Equal("http://app.provider.example/Home/Index", Web.Url);
        Device.Back();
        Assert.IsType<MainActivity>(Device.Top);
    }

    // J3
    [Fact]
    public void FileUploadAsksStorageThenAnswersCameraGalleryAndCancel()
    {
        // Without storage permission, Upload shows no chooser and only asks for
        // WRITE_EXTERNAL_STORAGE; after the grant, each Upload offers Camera and Galeria.
        Device.Tap(Resource.Id.btnEntrar);
        Device.Upload();
        Assert.Null(Device.Dialog);
        Assert.Equal(new[] { "permission asked: android.permission.WRITE_EXTERNAL_STORAGE" }, Device.Events);
        Device.Permit(true);

        Device.Upload();
        Device.Press("Camera");
        Device.Result(Result.Ok);
        // Camera hands back one file URI for a photo that exists under
        // Device.Root/external/Pictures; Galeria passes on every chosen content URI, and a
        // canceled result gives null.
        var photo = new Uri(Device.Received.ToString());
        Assert.Equal("file", photo.Scheme);
        Assert.True(File.Exists(photo.LocalPath));
        Assert.Equal(Path.Combine(Device.Root, "external", "Pictures"), Path.GetDirectoryName(photo.LocalPath));

        Device.Upload();
        Device.Press("Galeria");
        Device.Result(Result.Ok, "content://media/1", "content://media/2");
        Assert.Equal("content://media/1, content://media/2", Device.Received.ToString());

        Device.Upload();
        Device.Press("Galeria");
        Device.Result(Result.Canceled);
        Assert.Null(Device.Received);
    }

    // J4
    [Fact]
    public void SignUpLoadsItsCampaignPageAndFallsToTheErrorScreenOffline()
    {
        // The sign-up page is URL_CADASTRAR followed by "app", and Back or Up closes it; offline,
        // the error screen carries that address and CadastrarActivity is not left on the stack.
        Device.Tap(Resource.Id.btnCadastrar);
        Assert.Equal(Constante.URL_CADASTRAR + "app", Web.Url);
        Device.Back();
        Assert.IsType<MainActivity>(Device.Top);

        Device.Tap(Resource.Id.btnCadastrar);
        Device.Up();
        Assert.IsType<MainActivity>(Device.Top);

        Device.Online = false;
        Device.Tap(Resource.Id.btnCadastrar);
        Assert.IsType<ErroConexaoActivity>(Device.Top);
        Assert.Equal(Constante.URL_CADASTRAR + "app", Device.Top.Intent.GetStringExtra("URL"));
        Assert.DoesNotContain(Device.Activities, a => a is CadastrarActivity);
    }

    // J5, and J2 offline
    [Fact]
    public void ErrorScreenRetriesOnlyOnline()
    {
        // Offline, the reload button keeps the error screen open; once online, a retry from the
        // "Login" extra leaves MainActivity as the only activity.
        Device.Online = false;
        Device.Tap(Resource.Id.btnEntrar);
        Device.Tap(Resource.Id.bttnRecarrega);
        Assert.IsType<ErroConexaoActivity>(Device.Top);
        Device.Online = true;
        Device.Tap(Resource.Id.bttnRecarrega);
        Assert.IsType<MainActivity>(Assert.Single(Device.Activities));

        Device.Tap(Resource.Id.btnEntrar);
        Device.Online = false;
        // A link followed offline opens the error screen, and a retry online returns to
        // WebViewActivity on that same page.
        Device.Link("http://app.provider.example/Conta/Extrato");
        Assert.IsType<ErroConexaoActivity>(Device.Top);
        Device.Online = true;
        Device.Tap(Resource.Id.bttnRecarrega);
        Assert.IsType<WebViewActivity>(Device.Top);
        Assert.Equal("http://app.provider.example/Conta/Extrato", Web.Url);
    }

    [Fact]
    public void LoadErrorOpensTheErrorScreenWithThePage()
    {
        // A load error takes WebViewActivity off the stack and opens the error screen, with the
        // failing page (here the login address) as its URL extra.
        Device.Tap(Resource.Id.btnEntrar);
        Device.Error();
        Assert.IsType<ErroConexaoActivity>(Device.Top);
        Assert.Equal(Constante.URL_LOGIN, Device.Top.Intent.GetStringExtra("URL"));
        Assert.DoesNotContain(Device.Activities, a => a is WebViewActivity);
    }

    // J6
    [Fact]
    public void FaqListsItsTwoEntriesAndClosesOnBackOrUp()
    {
        // The FAQ shows its two entries as four texts in order; Back and Up both return to
        // MainActivity.
        Device.Tap(Resource.Id.btnFAQ);
        var texts = Device.Top.Window.DecorView.All().OfType<TextView>().Select(t => t.Text);
        Assert.Equal(new[] { "Maria", "5550100100", "Joao", "5550100200" }, texts);
        Device.Back();
        Assert.IsType<MainActivity>(Device.Top);
        Device.Tap(Resource.Id.btnFAQ);
        Device.Up();
        Assert.IsType<MainActivity>(Device.Top);
    }

    // J7
    [Fact]
    public void ForgotPasswordAsksTheApi()
    {
        // An empty e-mail gives a dialog with only TENTENOV. An address missing from emails.txt
        // shows Api's 404 message with OK. Offline leads to the error screen with "Login". A
        // listed address opens SenhaSucessoActivity with Api's 200 message and removes
        // LembrarSenhaActivity.
        Device.Tap(Resource.Id.btnLembrar);
        Device.Tap(Resource.Id.btnEnviar);
        Assert.Equal(new[] { Constante.TENTENOV }, Device.Dialog.Buttons.Keys);

        Device.Press(Constante.TENTENOV);
        Device.Type(Resource.Id.edtEmail, "ninguem@exemplo.com.br");
        Device.Tap(Resource.Id.btnEnviar);
        Assert.Equal("O e-mail ninguem@exemplo.com.br não está cadastrado.", Device.Dialog.Message);
        Assert.Equal(new[] { Constante.OK }, Device.Dialog.Buttons.Keys);

        Device.Press(Constante.OK);
        Device.Online = false;
        Device.Tap(Resource.Id.btnEnviar);
        Assert.IsType<ErroConexaoActivity>(Device.Top);
        Assert.Equal("Login", Device.Top.Intent.GetStringExtra("URL"));

        Device.Back();
        Device.Online = true;
        Device.Type(Resource.Id.edtEmail, "maria@exemplo.com.br");
        Device.Tap(Resource.Id.btnEnviar);
        Assert.IsType<SenhaSucessoActivity>(Device.Top);
        Assert.Equal("Os dados de acesso foram enviados para maria@exemplo.com.br.", Text(Resource.Id.textViewTexto));
        Assert.DoesNotContain(Device.Activities, a => a is LembrarSenhaActivity);
    }

    // J8
    [Theory]
    [InlineData("Enviado.", "Enviado.")]
    [InlineData(null, "Seus dados foram enviados para o e-mail informado. Tente novamente com as informações enviadas para seu e-mail.")]
    public void PasswordSentShowsItsMessageAndReturnsToLogin(string message, string shown)
    {
        // With null, the screen shows a fixed default text instead of the message; the Login
        // button leaves MainActivity as the only activity.
        new Auxiliar(Device.Top).ChamarLembrarSucesso(message);
        Assert.Equal(shown, Text(Resource.Id.textViewTexto));
        Device.Tap(Resource.Id.btnLogin);
        Assert.IsType<MainActivity>(Assert.Single(Device.Activities));
    }

    // J9
    [Theory]
    [InlineData(false, Constante.IRLOGIN, Constante.IRLOGIN, true)]
    [InlineData(false, Constante.TENTENOV, Constante.TENTENOV, false)]
    [InlineData(false, "Fechar", "Fechar", false)]
    [InlineData(true, "Login", Constante.OK, true)]
    [InlineData(true, "Ok", Constante.OK, false)]
    public void DialogButtonsGoToLoginOrOnlyClose(bool email, string button, string label, bool login)
    {
        // In these rows, ExibirMsg labels its button as passed and goes to login only for IRLOGIN;
        // MostrarMensagemEmail always labels it OK and goes to login only when it is passed
        // "Login".
        Device.Tap(Resource.Id.btnLembrar);
        var aux = new Auxiliar(Device.Top);
        if (email) aux.MostrarMensagemEmail("Titulo", "Mensagem", button);
        else aux.ExibirMsg("Titulo", "Mensagem", button);
        Device.Press(label);
        Assert.Null(Device.Dialog);
        Assert.IsType(login ? typeof(MainActivity) : typeof(LembrarSenhaActivity), Device.Top);
    }

    // J10
    [Theory]
    [InlineData(BuildVersionCodes.LollipopMr1, "LOLLIPOP_MR1")]
    [InlineData(BuildVersionCodes.P, "28")]
    public async Task CaughtErrorReachesTheDsnWithTheDeviceData(BuildVersionCodes level, string version)
    {
        // A throwaway HttpListener plays the DSN's host, and the DSN's key, host:port and project
        // 7 lead the client to post to /api/7/envelope/.
        int port = FreePort();
        var sentry = new HttpListener();
        sentry.Prefixes.Add($"http://127.0.0.1:{port}/");
        sentry.Start();
        var received = sentry.GetContextAsync();
        // SdkInt is static, so it is set only for the send and reset to M in finally for later
        // tests; for example, LollipopMr1 is reported as "LOLLIPOP_MR1", while P is reported as
        // "28".
        Build.VERSION.SdkInt = level;
        try
        {
            new RavenClass($"http://chave@127.0.0.1:{port}/7").EnvioErro(new InvalidOperationException("falha de teste"), new AuxiliarLib(Device.Top).ObtemDados());
        }
        finally
        {
            Build.VERSION.SdkInt = BuildVersionCodes.M;
        }
        // The wait is capped at 10 seconds, so a send that never arrives throws TimeoutException
        // instead of hanging; the body is gunzipped only when Content-Encoding says gzip.
        var request = (await received.WaitAsync(TimeSpan.FromSeconds(10))).Request;
        Stream body = request.InputStream;
        if (request.Headers["Content-Encoding"] == "gzip") body = new GZipStream(body, CompressionMode.Decompress);
        string envelope = new StreamReader(body).ReadToEnd();
        sentry.Stop();

        Assert.Equal("/api/7/envelope/", request.Url.AbsolutePath);
        Assert.Contains("falha de teste", envelope);
        Assert.Contains("\"Modelo\":\"Stand-in device\"", envelope);
        Assert.Contains($"\"VersaoAndroid\":\"{version}\"", envelope);
    }
}
