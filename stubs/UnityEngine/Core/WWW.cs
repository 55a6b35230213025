// Stand-in for Unity's WWW (UnityEngine): reads local files (a path or file:// URL) synchronously.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// A download that only reaches local files; it is complete as soon as it is made.
    /// </summary>
    public class WWW
    {
        /// <summary>Reads the file at the path or file:// URL; anything else gives empty text and a warning.</summary>
        public WWW(string url)
        {
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
            text = "";
            if (File.Exists(path))
            {
                text = File.ReadAllText(path);
            }
            else
            {
                Debug.LogWarning("WWW: cannot read " + url);
            }
        }

        /// <summary>Whether the download is complete: always, as the file is read when the WWW is made.</summary>
        public bool isDone { get { return true; } }

        /// <summary>The file's text.</summary>
        public string text { get; private set; }
    }
}
