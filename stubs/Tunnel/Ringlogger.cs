// Stand-in for the tunnel service's ring log, written from the client's calls alone: a text file that
// every writer in the process appends one line to, and a reader follows by line number.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Tunnel
{
    public class Ringlogger
    {
        /// <summary>The cursor that follows from the oldest line in the log.</summary>
        public const uint CursorAll = 0;

        private static readonly object fileLock = new object();
        private readonly string file;
        private readonly string tag;

        public Ringlogger(string file, string tag)
        {
            this.file = file;
            this.tag = tag;
        }

        public void Write(string line)
        {
            lock (fileLock)
                File.AppendAllText(file, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}: [{tag}] {line}\n");
        }

        /// <summary>
        /// Returns the lines written since cursor and moves cursor past them.
        /// </summary>
        public List<string> FollowFromCursor(ref uint cursor)
        {
            string[] lines;
            lock (fileLock)
                lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
            List<string> followed = lines.Skip((int)cursor).ToList();
            cursor += (uint)followed.Count;
            return followed;
        }
    }
}
