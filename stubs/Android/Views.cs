// Stand-in for the Android host: the views, widgets, WebView and v7 support types that the app
// calls, with Xamarin.Android's names and signatures. Views are built by the Device from the
// layout files; the WebView runs its clients as a page load would.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    /// <summary>
    /// Imitates the Android views, widgets, WebView and support types that the app touches: views
    /// form a tree searched by Id, and the WebView and RecyclerView call their clients and adapters
    /// synchronously.
    /// </summary>
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum Keycode { Back = 4 }
    public enum WindowManagerFlags { DrawsSystemBarBackgrounds = int.MinValue }

    public class KeyEvent { }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public class Window
    {
        public View DecorView { get; internal set; }
        /// <summary>
        /// The flags are ignored in this stub, while Android applies them to the window.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags) { }
    }

    public class View : Java.Lang.Object
    {
        public readonly List<View> Children = new List<View>();
        public int Id { get; set; }
        public Context Context { get; internal set; }
        public ViewStates Visibility { get; set; }
        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public T FindViewById<T>(int id) where T : View => (T)All().FirstOrDefault(v => v.Id == id);

        public IEnumerable<View> All() => Children.SelectMany(c => c.All()).Prepend(this);
    }

    public class ViewGroup : View { }

    public class LayoutInflater
    {
        Context context;

        public static LayoutInflater From(Context context) => new LayoutInflater { context = context };

        /// <summary>
        /// With attachToRoot true, this stub still returns the inflated view, whereas Android
        /// returns root.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Device.Inflate(context, resource);
            if (attachToRoot) root.Children.Add(view);
            return view;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum ToastLength { Short = 0, Long = 1 }

    public class LinearLayout : ViewGroup { }
    public class TextView : View { public string Text { get; set; } }
    public class Button : TextView { }
    public class EditText : TextView { }
    public class ProgressBar : View { }
    public class Toolbar : ViewGroup { }

    public class Toast
    {
        string text;
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
        public void Show() => Device.Events.Add("toast: " + text);
    }
}

namespace Android.Webkit
{
    using Android.Views;

    public enum ClientError { Unknown = -1, HostLookup = -2, Connect = -6 }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class PermissionRequest : Java.Lang.Object { }

    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DatabaseEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
    }

    public class CookieManager
    {
        public static CookieManager Instance { get; } = new CookieManager();
        public void SetAcceptThirdPartyCookies(WebView webview, bool accept) { }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;
        public virtual void OnPermissionRequest(PermissionRequest request) { }

        public abstract class FileChooserParams : Java.Lang.Object { }
    }

    public class WebView : ViewGroup
    {
        internal WebViewClient Client = new WebViewClient();
        internal WebChromeClient Chrome = new WebChromeClient();
        readonly List<string> history = new List<string>();
        int loads, stopped;

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }

        public static void SetWebContentsDebuggingEnabled(bool enabled) { }
        public void SetWebViewClient(WebViewClient client) => Client = client;
        public void SetWebChromeClient(WebChromeClient client) => Chrome = client;
        public void ClearCache(bool includeDiskFiles) { }
        public void ClearHistory() => history.Clear();
        public void StopLoading() => stopped = loads;
        public bool CanGoBack() => history.Count > 1;

        /* The page starts; it finishes unless it was stopped or a newer load came in between. */
        public void LoadUrl(string url)
        {
            // Unlike Android's asynchronous load, here both client callbacks run before LoadUrl
            // returns.
            int load = ++loads;
            Url = url;
            Client.OnPageStarted(this, url, null);
            if (load != loads || stopped == load) return;
            if (history.LastOrDefault() != url) history.Add(url);
            Client.OnPageFinished(this, url);
        }

        public void GoBack()
        {
            history.RemoveAt(history.Count - 1);
            LoadUrl(history[^1]);
        }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar
    {
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
        public void SetDisplayShowTitleEnabled(bool showTitle) { }
        public void SetDefaultDisplayHomeAsUpEnabled(bool enabled) { }
    }

    public class AppCompatActivity : Android.App.Activity
    {
        public ActionBar SupportActionBar { get; private set; }
        /// <summary>
        /// The toolbar is ignored, and the ActionBar's setters do nothing, whereas Android makes
        /// the toolbar the action bar.
        /// </summary>
        public void SetSupportActionBar(Widget.Toolbar toolbar) => SupportActionBar = new ActionBar();
    }
}

namespace Android.Support.V7.Widget
{
    using Android.Views;

    public class Toolbar : ViewGroup { }

    public class RecyclerView : ViewGroup
    {
        Adapter adapter;

        public void SetLayoutManager(LayoutManager layout) { }

        public void SetAdapter(Adapter adapter)
        {
            this.adapter = adapter;
            adapter.recycler = this;
            Bind();
        }

        /* Lays out every item: a holder created and bound for each. */
        internal void Bind()
        {
            // Android's RecyclerView binds only the visible rows and reuses holders, whereas here
            // each notify rebuilds a child for every item.
            Children.Clear();
            for (int i = 0; i < adapter.ItemCount; i++)
            {
                var holder = adapter.OnCreateViewHolder(this, 0);
                adapter.OnBindViewHolder(holder, i);
                Children.Add(holder.ItemView);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView recycler;
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public void NotifyDataSetChanged() => recycler?.Bind();
            public void NotifyItemInserted(int position) => recycler?.Bind();
            public void NotifyItemRemoved(int position) => recycler?.Bind();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
        }

        public abstract class LayoutManager : Java.Lang.Object { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1;
        public LinearLayoutManager(Context context) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { }
    }
}
