// Stand-in for Unity's UnityEngine.SceneManagement: scenes by build index, each built by a
// builder that the start registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static readonly List<Action> builders = new List<Action>();
        private static int active;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        /// <summary>Removes every object of the current scene and builds the scene at that index.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Unload();
            active = sceneBuildIndex;
            builders[sceneBuildIndex]();
        }
    }
}
