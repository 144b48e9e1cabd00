// Stand-in for the Windows Runtime: Windows.System (the launcher keeps each address it is asked to open).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Windows.System
{
    public static class Launcher
    {
        private static readonly List<Uri> s_launchedUris = new List<Uri>();

        /// <summary>Host state: every address asked for, in order.</summary>
        public static IReadOnlyList<Uri> LaunchedUris
        {
            get
            {
                lock (s_launchedUris)
                {
                    return s_launchedUris.ToArray();
                }
            }
        }

        public static Task<bool> LaunchUriAsync(Uri uri)
        {
            lock (s_launchedUris)
            {
                s_launchedUris.Add(uri);
            }
            return Task.FromResult(true);
        }
    }
}
