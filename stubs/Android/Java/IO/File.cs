// Stand-in for Java.IO.File (Mono.Android's Java binding): a path in the phone's file system.
using System;
using System.Collections.Generic;
using System.IO;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        static readonly List<string> DeleteAtExit = new List<string>();

        static File()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                lock (DeleteAtExit)
                    foreach (var path in DeleteAtExit)
                        System.IO.File.Delete(path);
            };
        }

        public File(string pathname)
        {
            AbsolutePath = Path.GetFullPath(pathname);
        }

        public string AbsolutePath { get; }

        public bool Exists() => System.IO.File.Exists(AbsolutePath) || Directory.Exists(AbsolutePath);

        /// <summary>
        /// Only a file is deleted here; a directory gives false, while Java's delete also removes
        /// an empty directory.
        /// </summary>
        public bool Delete()
        {
            if (!System.IO.File.Exists(AbsolutePath))
                return false;
            System.IO.File.Delete(AbsolutePath);
            return true;
        }

        /// <summary>The file is deleted when the app's process ends.</summary>
        public void DeleteOnExit()
        {
            lock (DeleteAtExit)
                DeleteAtExit.Add(AbsolutePath);
        }

        /// <summary>Sets the owner's read permission, as Java's setReadable(readable, ownerOnly: true).</summary>
        public bool SetReadable(bool readable)
        {
            if (!System.IO.File.Exists(AbsolutePath))
                return false;
            var mode = System.IO.File.GetUnixFileMode(AbsolutePath);
            System.IO.File.SetUnixFileMode(AbsolutePath, readable ? mode | UnixFileMode.UserRead : mode & ~UnixFileMode.UserRead);
            return true;
        }

        /// <summary>
        /// Gives the absolute path, while Java's toString gives the pathname as it was passed in.
        /// </summary>
        public override string ToString() => AbsolutePath;
    }
}
