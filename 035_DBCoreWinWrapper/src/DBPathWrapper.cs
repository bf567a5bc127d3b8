/*
 * Pairs a native path object with its OS path string. OSPath holds the string and derives the file
 * name from it, and PathHandle owns the native shared-pointer block. DBPathWrapper holds both, and
 * before releasing the handle it resets the pointer and clears the string reference.
 */
using System;
using std;
using dbcore;
using System.IO;

namespace DBCoreWinWrapper
{
    public class OSPath : IDisposable
    {
        /// <summary>
        /// Set once in the constructor and exposed read-only through WinPath. A null path is
        /// accepted.
        /// </summary>
        private string _windowsPath;

        public string WinPath
        {
            get { return _windowsPath; }
        }

        /// <summary>
        /// Follows System.IO.Path rules and returns the text after the last directory separator.
        /// For example, C:\Photos\a.jpg gives a.jpg, and a null path gives null.
        /// </summary>
        public string GetFileName()
        {
            return System.IO.Path.GetFileName(_windowsPath);
        }

        public OSPath(string path)
        {
            _windowsPath = path;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public sealed unsafe partial class PathHandle : IDisposable
    {
        private PathSharedPtr* pPtr;

        public DBPath* op_MemberSelection()
        {
            return *(DBPath**)pPtr;
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                DestructPointer();
            }
            else
            {
                FinalizePointer();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public PathSharedPtr* GetPointer()
        {
            return pPtr;
        }

        public void reset()
        {
            Module1.ResetPathPointer(pPtr);
        }
    }

    public unsafe partial class DBPathWrapper : IDisposable
    {
        internal readonly PathHandle path;
        private DBVolumeWrapper _volume;
        private OSPath _osPath;

        public OSPath Path
        {
            get { return _osPath; }
            private set { _osPath = value; }
        }

        /// <summary>
        /// Resets the native pointer, then drops the OSPath reference. The OSPath is not disposed,
        /// which costs nothing because its Dispose does no work.
        /// </summary>
        private void _reset()
        {
            path.reset();
            Path = null;
            _osPath = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    _reset();
                }
                finally
                {
                    // destruct members
                    ((IDisposable)path).Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
