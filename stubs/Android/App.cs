// Stand-in for the Android host: the activity, context, intent and system-service types of
// Mono.Android and the v4 support library that the app calls, with Xamarin.Android's names and
// signatures, each doing its part on the shared Device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }
    }
}

namespace Android.App
{
    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public ActionBar ActionBar { get; } = new ActionBar();
        public Window Window { get; } = new Window();

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }

        public void SetContentView(int layoutResID) => Window.DecorView = Device.Inflate(this, layoutResID);

        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        /// <summary>
        /// Removes the activity from the stack at once, with no OnPause, OnStop or OnDestroy,
        /// unlike Android, which finishes it later through those callbacks.
        /// </summary>
        public void Finish() => Device.Activities.Remove(this);

        public void StartActivityForResult(Intent intent, int requestCode) => Device.Start(intent, this, requestCode);

        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        /// <summary>
        /// Back finishes the activity on key down here, while Android finishes it on key up through
        /// OnBackPressed.
        /// </summary>
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back) return false;
            Finish();
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
    }

    public class ActionBar
    {
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
    }

    public class Dialog : Java.Lang.Object
    {
        public void Show() => Device.Dialog = (AlertDialog)this;
    }

    public class AlertDialog : Dialog
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public readonly Dictionary<string, EventHandler<DialogClickEventArgs>> Buttons = new Dictionary<string, EventHandler<DialogClickEventArgs>>();

        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();
            public Builder(Context context) { }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons[text] = handler; return this; }
            /// <summary>
            /// Negative buttons share the positive buttons' map, keyed by text, so two buttons with
            /// the same text overwrite each other, unlike Android, which keeps the two kinds apart.
            /// </summary>
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(text, handler);
            public Builder SetCancelable(bool cancelable) { dialog.Cancelable = cancelable; return this; }
            public AlertDialog Create() => dialog;
        }
    }

    public class DownloadManager : Java.Lang.Object
    {
        /// <summary>
        /// Nothing is downloaded: the request is only logged, and the returned id is the event
        /// count rather than a download id from Android.
        /// </summary>
        public long Enqueue(Request request)
        {
            Device.Events.Add($"download: {request.uri} -> {request.destination}");
            return Device.Events.Count;
        }

        public class Request
        {
            internal readonly Net.Uri uri;
            internal string destination;
            public Request(Net.Uri uri) { this.uri = uri; }
            public Request SetDestinationInExternalPublicDir(string dirType, string subPath) { destination = dirType + "/" + subPath; return this; }
        }
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity", ClipboardService = "clipboard", DownloadService = "download";

        public PackageManager PackageManager { get; } = new PackageManager();
        public Resources Resources { get; } = new Resources();
        public ApplicationInfo ApplicationInfo { get; } = new ApplicationInfo();
        public ContentResolver ContentResolver { get; } = new ContentResolver();

        /// <summary>
        /// An intent without a class is only logged and never throws, unlike Android, which throws
        /// ActivityNotFoundException when no app handles it.
        /// </summary>
        public void StartActivity(Intent intent) => Device.Start(intent, this as App.Activity, null);

        /// <summary>
        /// An unknown service name gives a DownloadManager here, while Android gives null.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name switch
        {
            ConnectivityService => new Net.ConnectivityManager(),
            ClipboardService => new ClipboardManager(),
            _ => new App.DownloadManager(),
        };

        /// <summary>
        /// A null type throws from Path.Combine here, while Android returns the app's top external
        /// files folder.
        /// </summary>
        public Java.IO.File GetExternalFilesDir(string type) =>
            new Java.IO.File(Directory.CreateDirectory(Path.Combine(Device.Root, "external", type)).FullName);
    }

    public class ContentResolver { }

    [Flags]
    public enum ActivityFlags { ClearTop = 67108864, NewTask = 268435456 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW", ActionDial = "android.intent.action.DIAL",
            ActionGetContent = "android.intent.action.GET_CONTENT", ActionChooser = "android.intent.action.CHOOSER",
            ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE", ExtraIntent = "android.intent.extra.INTENT",
            CategoryOpenable = "android.intent.category.OPENABLE";

        internal readonly Type Component;
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(Context packageContext, Type type) { Component = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Net.Uri uri) : this(action) { Data = uri; }

        public string Action { get; }
        public Net.Uri Data { get; internal set; }
        public ClipData ClipData { get; internal set; }
        public ActivityFlags Flags { get; private set; }
        public string Type { get; private set; }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);
        Intent Put(string name, object value) { extras[name] = value; return this; }
        public string GetStringExtra(string name) => extras.GetValueOrDefault(name) as string;
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent AddCategory(string category) => Put(category, true);
        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).PutExtra(ExtraIntent, target);

        public override string ToString() =>
            string.Join(" ", new object[] { Action, Data, Type }.Concat(extras.Select(e => $"{e.Key}={e.Value}")).Where(o => o != null));
    }

    public class ClipData : Java.Lang.Object
    {
        readonly Item[] items;
        internal ClipData(Item[] items) { this.items = items; }
        public static ClipData NewPlainText(string label, string text) => new ClipData(new[] { new Item(text) });
        public int ItemCount => items.Length;
        public Item GetItemAt(int index) => items[index];

        public class Item
        {
            public Item(string text) { Text = text; }
            public Item(Net.Uri uri) { Uri = uri; }
            public string Text { get; }
            public Net.Uri Uri { get; }
        }
    }

    public class ClipboardManager : Java.Lang.Object
    {
        static ClipData clip;
        public ClipData PrimaryClip
        {
            get => clip;
            set { clip = value; Device.Events.Add("clipboard: " + value.GetItemAt(0).Text); }
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    public enum ScreenOrientation { Unspecified = -1, Portrait = 1 }
    [Flags] public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }
    [Flags] public enum ApplicationInfoFlags { Debuggable = 2 }
    [Flags] public enum PackageInfoFlags { Activities = 1 }

    public class ApplicationInfo
    {
        public ApplicationInfoFlags Flags { get; set; }
    }

    public class PackageInfo
    {
        public string PackageName { get; set; }
    }

    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            Device.Installed.Contains(packageName) ? new PackageInfo { PackageName = packageName } : throw new NameNotFoundException();

        public class NameNotFoundException : Exception { }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public string GetString(int id) => Device.String(id);
    }
}

namespace Android.OS
{
    public class Bundle { }

    public interface IParcelable { }

    public enum BuildVersionCodes
    {
        Base = 1, Base11, Cupcake, Donut, Eclair, Eclair01, EclairMr1, Froyo, Gingerbread, GingerbreadMr1,
        Honeycomb, HoneycombMr1, HoneycombMr2, IceCreamSandwich, IceCreamSandwichMr1, JellyBean, JellyBeanMr1,
        JellyBeanMr2, Kitkat, KitkatWatch, Lollipop, LollipopMr1, M, N, NMr1, O, OMr1, P, Q,
    }

    public static class Build
    {
        public static string Model => "Stand-in device";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.M;
            public static string Sdk => ((int)SdkInt).ToString();
        }
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures", DirectoryDownloads = "Download";
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object, IParcelable
    {
        readonly string uriString;
        Uri(string uriString) { this.uriString = uriString; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public override string ToString() => uriString;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Device.Online ? new NetworkInfo() : null;
    }

    public class NetworkInfo
    {
        public bool IsConnected => Device.Online;
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE", ExtraOutput = "output",
            ExtraFinishOnCompletion = "android.intent.extra.finishOnCompletion";
    }

    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            /// <summary>
            /// Gives one fixed ID on every call and null for any other setting, unlike Android,
            /// which reads the device's settings.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? "5f3c9a2e7b1d4068" : null;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object { }
}

namespace Android.Media
{
    // Only named by a using of the app; nothing of it is called.
    public class MediaScannerConnection { }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) =>
            Device.AskPermissions(activity, permissions, requestCode);
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Device.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
    }

    public class FileProvider
    {
        /// <summary>
        /// The URI is built from the authority and file name only, with no check against the
        /// provider's configured paths, which Android makes and throws on.
        /// </summary>
        public static Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Net.Uri.Parse($"content://{authority}/{Path.GetFileName(file.AbsolutePath)}");
    }
}

namespace Java.Lang
{
    public class Object
    {
        object[] array;

        public static implicit operator Object(Object[] value) => value == null ? null : new Object { array = value };

        public override string ToString() => array != null ? string.Join(", ", array.Select(o => o?.ToString())) : base.ToString();
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string pathname) { AbsolutePath = Path.GetFullPath(pathname); }

        public string AbsolutePath { get; }

        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            // The prefix is not checked, while Java throws for a prefix under three characters;
            // Java also uses .tmp for a null suffix.
            var path = Path.Combine(directory.AbsolutePath, prefix + Random.Shared.NextInt64() + suffix);
            System.IO.File.Create(path).Dispose();
            return new File(path);
        }
    }
}

namespace Java.Util
{
    // Only named by a using of the app; nothing of it is called.
    public class Locale : Java.Lang.Object { }
}
