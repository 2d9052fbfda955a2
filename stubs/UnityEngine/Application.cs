// Stand-in for the Unity engine: Application (data folder and platform) and RuntimePlatform.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Env PERSISTENT_DATA_PATH if set, else &lt;current dir&gt;/persistent; created on use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>Settable by the host (Unity's is read-only).</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, Android = 11
    }
}
