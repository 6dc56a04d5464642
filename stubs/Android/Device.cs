// Stand-in for the Android host: the device itself. One shared object holds the activity stack,
// the open dialog, network, installed packages, permissions, pending results and what the app did
// outside itself (Events); the runner (stubs/Device) and the tests drive the app through it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Webkit;

namespace Android
{
    /// <summary>
    /// Launch finds the app's Resource class and its launcher activity by reflection. Later calls
    /// act on the top activity, or answer the permission or result request the app left pending.
    /// </summary>
    public static class Device
    {
        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly HashSet<string> Installed = new HashSet<string>();
        public static readonly HashSet<string> Granted = new HashSet<string>();
        public static readonly List<string> Events = new List<string>();
        public static readonly string Root = Directory.CreateTempSubdirectory("device").FullName;
        public static bool Online = true;
        public static AlertDialog Dialog;
        public static Java.Lang.Object Received;
        static Type resource;
        static (Activity caller, int code) pendingResult;
        static (Activity caller, string[] permissions, int code) pendingPermission;

        // The app's personal and data folders (SpecialFolder.Personal, LocalApplicationData) lie on the device.
        static Device()
        {
            System.Environment.SetEnvironmentVariable("HOME", Root);
            Directory.CreateDirectory(Path.Combine(Root, "Documents"));
            Directory.CreateDirectory(Path.Combine(Root, ".local", "share"));
        }

        public static Activity Top => Activities.LastOrDefault();

        public static void Reset()
        {
            Activities.Clear();
            Installed.Clear();
            Granted.Clear();
            Events.Clear();
            Online = true;
            Dialog = null;
            Received = null;
        }

        /* Starts the activity that the app marks MainLauncher. */
        public static Activity Launch(Assembly app)
        {
            resource = app.GetTypes().First(t => t.Name == "Resource");
            Start(new Intent(null, app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)), null, null);
            return Top;
        }

        internal static void Start(Intent intent, Activity caller, int? requestCode)
        {
            if (intent.Component == null)
            {
                // An intent without a component is only recorded here, and a result request is
                // kept for Result. Android instead resolves it to another app, and throws
                // ActivityNotFoundException when none matches.
                Events.Add("outside: " + intent);
                if (requestCode != null) pendingResult = (caller, requestCode.Value);
                return;
            }
            int index = Activities.FindIndex(a => a.GetType() == intent.Component);
            if ((intent.Flags & ActivityFlags.ClearTop) != 0 && index >= 0) Activities.RemoveRange(index, Activities.Count - index);
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            Activities.Add(activity);
            // Only OnCreate runs, synchronously and with no saved state. Android calls OnCreate,
            // OnStart and OnResume later, from the main loop.
            activity.OnCreate(null);
        }

        internal static void AskPermissions(Activity caller, string[] permissions, int code)
        {
            pendingPermission = (caller, permissions, code);
            Events.Add("permission asked: " + permissions[0]);
        }

        public static void Permit(bool grant)
        {
            var (caller, permissions, code) = pendingPermission;
            if (grant) Granted.UnionWith(permissions);
            caller.OnRequestPermissionsResult(code, permissions, permissions.Select(p => grant ? Permission.Granted : Permission.Denied).ToArray());
        }

        /* The app that was opened for a result answers: no URI, one (Data) or several (ClipData). */
        public static void Result(Result result, params string[] uris)
        {
            var data = uris.Length == 0 ? null : new Intent();
            if (uris.Length == 1) data.Data = Net.Uri.Parse(uris[0]);
            if (uris.Length > 1) data.ClipData = new ClipData(uris.Select(u => new ClipData.Item(Net.Uri.Parse(u))).ToArray());
            pendingResult.caller.OnActivityResult(pendingResult.code, result, data);
        }

        public static void Press(string label)
        {
            var dialog = Dialog;
            Dialog = null;
            dialog.Buttons[label]?.Invoke(dialog, new DialogClickEventArgs(0));
        }

        public static void Back()
        {
            if (Dialog != null)
            {
                if (Dialog.Cancelable) Dialog = null;
                return;
            }
            Top.OnKeyDown(Keycode.Back, new KeyEvent());
        }

        public static void Up() => Top.OnOptionsItemSelected(new MenuItem { ItemId = Resource.Id.Home });

        public static void Tap(int id) => Top.FindViewById<View>(id).PerformClick();

        public static void Type(int id, string text) => Top.FindViewById<Widget.EditText>(id).Text = text;

        /* The page follows a link: the client may take it, else the WebView loads it. */
        public static void Link(string url)
        {
            var web = Find<WebView>();
            if (!web.Client.ShouldOverrideUrlLoading(web, url)) web.LoadUrl(url);
        }

        public static void Error()
        {
            var web = Find<WebView>();
            web.Client.OnReceivedError(web, ClientError.Connect, "net::ERR_CONNECTION_REFUSED", web.Url);
        }

        /* The page's file input asks for files. */
        public static void Upload()
        {
            var web = Find<WebView>();
            web.Chrome.OnShowFileChooser(web, new FileCallback(), null);
        }

        static T Find<T>() where T : View => Top.Window.DecorView.All().OfType<T>().First();

        public static int Value(string kind, string name) => (int)resource.GetNestedType(kind).GetField(name).GetValue(null);

        public static string Name(string kind, int value) => resource.GetNestedType(kind).GetFields().First(f => (int)f.GetValue(null) == value).Name;

        static string ResourcePath(params string[] parts) => Path.Combine(new[] { AppContext.BaseDirectory, "Resources" }.Concat(parts).ToArray());

        /// <summary>
        /// Reads only the default strings.xml, unlike Android, which picks the values folder that
        /// matches the device's locale.
        /// </summary>
        internal static string String(int id) =>
            XElement.Load(ResourcePath("values", "strings.xml")).Elements("string").First(s => (string)s.Attribute("name") == Name("String", id)).Value;

        internal static View Inflate(Context context, int layout) => Build(context, XElement.Load(ResourcePath("layout", Name("Layout", layout) + ".xml")));

        static View Build(Context context, XElement element)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            string name = element.Name.LocalName;
            var names = name.Contains('.') ? new[] { name } : new[] { "Android.Widget.", "Android.Webkit.", "Android.Views." }.Select(p => p + name);
            var type = names.Select(n => typeof(View).Assembly.GetTypes().FirstOrDefault(t => t.FullName.Equals(n, StringComparison.OrdinalIgnoreCase))).First(t => t != null);
            var view = (View)Activator.CreateInstance(type);
            view.Context = context;
            // Only the id and text attributes are taken from the layout, while Android's inflater
            // applies every attribute.
            var id = (string)element.Attribute(android + "id");
            if (id != null) view.Id = Value("Id", id.Split('/')[1]);
            if (view is Widget.TextView text) text.Text = (string)element.Attribute(android + "text");
            view.Children.AddRange(element.Elements().Select(e => Build(context, e)));
            return view;
        }

        class MenuItem : IMenuItem
        {
            public int ItemId { get; set; }
        }

        class FileCallback : Java.Lang.Object, IValueCallback
        {
            public void OnReceiveValue(Java.Lang.Object value)
            {
                Received = value;
                Events.Add("page received: " + (value?.ToString() ?? "null"));
            }
        }
    }
}
