// Stand-in for the Unity player loop (see Core.cs). The host fills BuildList with a builder for each
// scene, which makes the objects that the scene file would hold, and then asks for frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>By build index: the scene's name and the host's builder of its objects.</summary>
        public static readonly List<(string name, Action build)> BuildList = new List<(string name, Action build)>();

        /// <summary>The objects of the loaded scene.</summary>
        public static readonly List<GameObject> Objects = new List<GameObject>();

        public static string SceneName { get; private set; }

        public static int SceneIndex { get; private set; }

        internal static float time;
        private static readonly List<Coroutine> routines = new List<Coroutine>();
        private static int pendingScene = -1;
        private static AsyncOperation pendingLoad;

        /// <summary>True while a routine runs or a scene load waits for the next frame.</summary>
        public static bool Busy => pendingScene >= 0 || routines.Exists(r => !r.done);

        public static void RunUntilIdle()
        {
            while (Busy) Frame();
        }

        /// <summary>One frame: a pending load takes effect, time moves on, the routines resume.</summary>
        public static void Frame()
        {
            if (pendingScene >= 0) SwitchScene();
            time += Time.deltaTime;
            foreach (var routine in routines.ToArray())
            {
                if (!routine.done && !routine.AtEndOfFrame && routine.Ready) routine.Step();
            }
            foreach (var routine in routines.ToArray())
            {
                if (!routine.done && routine.AtEndOfFrame) routine.Step();
            }
            routines.RemoveAll(r => r.done);
        }

        internal static AsyncOperation Load(int buildIndex)
        {
            pendingScene = buildIndex;
            return pendingLoad = new AsyncOperation();
        }

        internal static Coroutine Start(Coroutine routine)
        {
            routines.Add(routine);
            routine.Step();
            return routine;
        }

        internal static void Stop(MonoBehaviour owner)
        {
            foreach (var routine in routines.Where(r => r.owner == owner)) routine.done = true;
        }

        /// <summary>Drops the old scene with its routines, builds the new one, then Awake and Start.</summary>
        private static void SwitchScene()
        {
            var load = pendingLoad;
            var (name, build) = BuildList[SceneIndex = pendingScene];
            pendingScene = -1;
            routines.ForEach(r => r.done = true);
            Objects.Clear();
            SceneName = name;
            build();
            var behaviours = Objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
            behaviours.ForEach(b => Send(b, "Awake"));
            behaviours.ForEach(b => Send(b, "Start"));
            load.isDone = true;
        }

        private static void Send(MonoBehaviour behaviour, string message) =>
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Loads take effect on the next frame that the host runs.</summary>
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Player.Load(sceneBuildIndex);

        public static void LoadScene(int sceneBuildIndex) => Player.Load(sceneBuildIndex);

        public static void LoadScene(string sceneName) => Player.Load(Player.BuildList.FindIndex(s => s.name == sceneName));
    }
}
