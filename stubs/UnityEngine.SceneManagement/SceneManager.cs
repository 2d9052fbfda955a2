// Stand-in for the Unity engine: SceneManager (the scenes are builders the host registers by name).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>Host call: build makes the scene's objects (the build settings' scene list).</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Ends every object of the current scene (EngineHost.Reset), then builds the named scene.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!scenes.TryGetValue(sceneName, out Action build))
            {
                Debug.Log("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            EngineHost.Reset();
            EngineHost.BuildScene(build);
        }
    }
}
