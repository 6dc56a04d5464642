// The runner: plays the device's part for BriviTor on the Android stand-in (stubs/Android). It
// starts the API replacement (stubs/Api) on a free loopback port unless URL_API is set, launches
// the app's MainLauncher activity, then reads one command a line from standard input and prints
// the screen and what happened outside the app after each. `help` lists the commands.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Android;
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;

// Drives the app from standard input: unless URL_API is set, it starts Api on a free loopback port
// and points URL_API there, then launches the app; after each command it prints the top activity's
// views with a nonzero Id, any dialog, and the events, which it then clears.
const string Help = "tap ID | type ID TEXT | press LABEL | link URL | error | upload | result ok|canceled [URI...] | grant | deny | back | up | offline | online | install PACKAGE | screen | quit";

if (Environment.GetEnvironmentVariable("URL_API") == null)
{
    var probe = new TcpListener(IPAddress.Loopback, 0);
    probe.Start();
    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
    probe.Stop();
    Api.Start(port);
    Environment.SetEnvironmentVariable("URL_API", $"http://127.0.0.1:{port}/");
}

Device.Launch(typeof(BriviTor.MainActivity).Assembly);
Print();
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    var words = line.Trim().Split(' ');
    string rest = string.Join(' ', words.Skip(1));
    try
    {
        switch (words[0])
        {
            case "tap": Device.Tap(Device.Value("Id", rest)); break;
            case "type": Device.Type(Device.Value("Id", words[1]), string.Join(' ', words.Skip(2))); break;
            case "press": Device.Press(rest); break;
            case "link": Device.Link(rest); break;
            case "error": Device.Error(); break;
            case "upload": Device.Upload(); break;
            case "result": Device.Result(words[1] == "ok" ? Result.Ok : Result.Canceled, words.Skip(2).ToArray()); break;
            case "grant": Device.Permit(true); break;
            case "deny": Device.Permit(false); break;
            case "back": Device.Back(); break;
            case "up": Device.Up(); break;
            case "offline": Device.Online = false; break;
            case "online": Device.Online = true; break;
            case "install": Device.Installed.Add(rest); break;
            case "screen": break;
            default: Console.WriteLine(Help); continue;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine($"!! {e.GetType().Name}: {e.Message}");
    }
    Print();
}

static void Print()
{
    var top = Device.Top;
    Console.WriteLine("== " + (top == null ? "(app closed)" : top.GetType().Name));
    foreach (var view in top?.Window.DecorView?.All().Where(v => v.Id != 0) ?? Enumerable.Empty<View>())
    {
        string shown = view is TextView text ? $"\"{text.Text}\"" : view is WebView web ? web.Url : "";
        string hidden = view.Visibility == ViewStates.Visible ? "" : $" ({view.Visibility})";
        Console.WriteLine($"   {Device.Name("Id", view.Id)} {view.GetType().Name}{hidden} {shown}");
    }
    var dialog = Device.Dialog;
    if (dialog != null)
        Console.WriteLine($"   dialog \"{dialog.Title}\": {dialog.Message} [{string.Join("] [", dialog.Buttons.Keys)}]");
    foreach (var happened in Device.Events) Console.WriteLine("   > " + happened);
    Device.Events.Clear();
}
