// Stand-in for the Java bindings the app uses (Java.Lang, Java.IO, Java.Util): plain .NET types.
using System;
using System.Collections.Generic;

namespace Java.Lang
{
    /// <summary>Base of every bound Java type; nothing to release here.</summary>
    public class Object : IDisposable
    {
        public virtual void Dispose() { }
    }

    public class Class : Object
    {
        public Type Type { get; private set; }
        public static Class FromType(Type type) => new Class { Type = type };
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public File(File dir, string name) : this(System.IO.Path.Combine(dir?.Path ?? "", name)) { }
        public string Path { get; }
        public string Name => System.IO.Path.GetFileName(Path);
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
        /// <summary>
        /// Always returns true, while Java's mkdirs returns false when the directory already exists
        /// or could not be made.
        /// </summary>
        public bool Mkdirs() { System.IO.Directory.CreateDirectory(Path); return true; }
        public override string ToString() => Path;
    }
}

namespace Java.Util
{
    public class HashMap : Java.Lang.Object
    {
        public Dictionary<string, object> Map { get; } = new Dictionary<string, object>();
        public object Put(object key, object value) { Map[key.ToString()] = value; return value; }
    }
}

namespace Java.Util.Logging
{
    public class Logger : Java.Lang.Object { }
}
