// Stand-in for Xamarin's Java interop layer as src/ uses it: Java.Lang (the Object every Android
// class derives from, JavaSystem, IllegalStateException), Java.IO.File (returned by
// GetExternalFilesDir), and the namespaces Java.Util / Java.Net that src/ imports but does not use.
// No Java.Lang.Exception/Thread/Math/String here: two files import Java.Lang beside System.
using System;

namespace Java.Lang
{
    /// <summary>Root of every stand-in Android class (as Java.Lang.Object is in Xamarin).</summary>
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class IllegalStateException : System.Exception
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }

    public static class JavaSystem
    {
        /// <summary>Milliseconds since the Unix epoch, as System.currentTimeMillis().</summary>
        public static long CurrentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public override string ToString() => Path;
    }
}

namespace Java.Util
{
    internal static class NamespaceMarker { }
}

namespace Java.Net
{
    internal static class NamespaceMarker { }
}

namespace Xamarin.Android
{
    internal static class NamespaceMarker { }
}
