// Stand-in for Unity's Application, Screen, Cursor, Resources and Time (engine not available here): backed by the Engine.
namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName { get { return Engine.levelName; } }

        public static void LoadLevel(string name)
        {
            if (Engine.CanLoad(name)) Engine.RequestLoad(name);
            else Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
        }

        public static void Quit() { Engine.Quit(); }
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; }
        /// <summary>
        /// Fixed at 1920 by 1080 whatever fullScreen holds, where Unity reports the real screen or
        /// window size.
        /// </summary>
        internal static int width { get { return 1920; } }
        internal static int height { get { return 1080; } }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.Prefab(path); }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.FrameStep; } }
        public static float smoothDeltaTime { get { return Engine.FrameStep; } }
        public static float fixedDeltaTime { get { return Engine.FrameStep; } }
        internal static float time { get { return (float)Engine.Now; } }
        public static float timeSinceLevelLoad { get { return (float)((Engine.frame - Engine.levelFrame) * (double)Engine.FrameStep); } }
    }
}
