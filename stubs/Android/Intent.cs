// Stand-in for Android's android.content.Intent and android.net.Uri: they keep the action, type and extras set on them for the activity stand-in to log.
using System.Collections.Generic;

namespace AndroidStandIns
{
    [JavaClass("android.content.Intent")]
    public class Intent
    {
        public const string ACTION_SEND = "android.intent.action.SEND";
        public const string EXTRA_STREAM = "android.intent.extra.STREAM";
        public const string EXTRA_INTENT = "android.intent.extra.INTENT";

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; }
        public string Type { get; private set; }
        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent setType(string type)
        {
            Type = type;
            return this;
        }

        public Intent putExtra(string name, object value)
        {
            Extras[name] = value;
            return this;
        }

        public static Intent createChooser(Intent target, string title)
        {
            return new Intent("android.intent.action.CHOOSER").putExtra(EXTRA_INTENT, target).putExtra("android.intent.extra.TITLE", title);
        }
    }

    [JavaClass("android.net.Uri")]
    public class Uri
    {
        private readonly System.Uri uri;

        private Uri(string text)
        {
            uri = new System.Uri(text);
        }

        public string Path => uri.LocalPath;

        public static Uri parse(string text)
        {
            // System.Uri throws on a relative or malformed string, whereas Android's Uri.parse
            // does no validation.
            return new Uri(text);
        }
    }
}
