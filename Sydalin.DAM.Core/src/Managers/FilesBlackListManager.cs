/*
 * Keeps a set of file-path hashes on disk, one hex SHA-256 per line. Hashes read from the file
 * when the object is built are the only ones Contains checks, while AddFilePath and RemoveFilePath
 * change a separate set for files opened in this session. SaveHash writes both sets together, so
 * paths added now count only for an instance built after that write. Each member takes the lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Keeps the black list in the paths provider's black_list.dat, a hash of each file's path a
    /// line, read when made.
    /// </summary>
    public class FilesBlackListManager : IFilePathsModel
    {
        private readonly string _blackListFilePath;
        /// <summary>
        /// Read from the file once in the constructor and never changed after that.
        /// </summary>
        private readonly HashSet<string> _savedHashes = new HashSet<string>();
        /// <summary>
        /// Files opened in this session; they reach the file only through SaveHash.
        /// </summary>
        private readonly HashSet<string> _openingHashes = new HashSet<string>();
        private readonly object _sync = new object();

        public FilesBlackListManager(IDAMPathsProvider pathsProvider)
        {
            _blackListFilePath = pathsProvider.GetBlackListFilePath();
            if (File.Exists(_blackListFilePath))
            {
                // Blank lines are skipped, so a trailing newline adds no empty hash.
                _savedHashes.UnionWith(File.ReadAllLines(_blackListFilePath).Where(line => line.Length > 0));
            }
        }

        public bool Contains(string filePath)
        {
            lock (_sync)
            {
                return _savedHashes.Contains(GetHash(filePath));
            }
        }

        public void AddFilePath(string filePath)
        {
            lock (_sync)
            {
                _openingHashes.Add(GetHash(filePath));
            }
        }

        public void RemoveFilePath(string filePath)
        {
            lock (_sync)
            {
                _openingHashes.Remove(GetHash(filePath));
            }
        }

        /// <summary>
        /// Nothing is ever removed from the file: a hash stays if it was saved before, even when it
        /// has been removed from the session set.
        /// </summary>
        public void SaveHash()
        {
            lock (_sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_blackListFilePath));
                File.WriteAllLines(_blackListFilePath, _savedHashes.Union(_openingHashes));
            }
        }

        /// <summary>
        /// The path is compared without regard to case, as Windows does.
        /// </summary>
        private static string GetHash(string filePath)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(filePath.ToUpperInvariant()));
                // The hash is 32 bytes written as 64 upper-case hex digits without separators, for
                // example bytes 0A 1B give "0A1B".
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }
    }
}
