// Stand-in for the Unity engine: Application, Screen and SystemInfo of a player on this machine.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        PS3 = 9,
        XBOX360 = 10,
        Android = 11,
        LinuxPlayer = 13,
        FlashPlayer = 15,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        WSAPlayerX86 = 18,
        WSAPlayerX64 = 19,
        WSAPlayerARM = 20,
        PS4 = 25,
        XboxOne = 27,
        tvOS = 31,
        Switch = 32,
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3,
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Each Debug.Log* line, as in Unity.</summary>
        public static event LogCallback logMessageReceived;

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            var handler = logMessageReceived;
            if (handler == null) return;
            try { handler(condition, stackTrace, type); }
            catch (Exception e) { Console.WriteLine("Exception in a log handler: " + e.Message); }
        }

        static readonly string s_base = Path.Combine(Path.GetTempPath(), "unity-standin");

        static string Dir(string sub)
        {
            var path = Path.Combine(s_base, sub);
            try { Directory.CreateDirectory(path); } catch { }
            return path.Replace('\\', '/');
        }

        internal static bool s_quitRequested;
        internal static readonly List<string> s_openedUrls = new List<string>();
        internal static readonly List<string> s_screenshots = new List<string>();

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }

        public static RuntimePlatform platform
        {
            get
            {
                // Reports the host OS as a desktop player. Unlike Unity, it never gives an editor,
                // mobile or console value, and isEditor and isMobilePlatform are fixed at false.
                if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
                if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// These paths are subfolders of one folder in the temp directory, created when read with
        /// any failure ignored, not the per-application locations Unity gives.
        /// </summary>
        public static string persistentDataPath { get { return Dir("persistent"); } }
        public static string temporaryCachePath { get { return Dir("cache"); } }
        public static string dataPath { get { return Dir("Data"); } }
        public static string streamingAssetsPath { get { return Dir("Data/StreamingAssets"); } }

        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version { get { return "1.0"; } }
        /// <summary>
        /// Fixed values here, where Unity reads the app settings, the network state and the OS
        /// language.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        /// <summary>Recorded for the host (EngineStandIn.QuitRequested); OnApplicationQuit is sent at the end of the frame.</summary>
        public static void Quit() { s_quitRequested = true; }

        /// <summary>Recorded for the host (EngineStandIn.OpenedUrls); nothing is opened.</summary>
        public static void OpenURL(string url) { s_openedUrls.Add(url); }

        /// <summary>Recorded; no image is written (nothing is drawn).</summary>
        public static void CaptureScreenshot(string filename) { s_screenshots.Add(filename); }
        /// <summary>
        /// superSize is ignored; Unity enlarges the capture by that factor.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize) { s_screenshots.Add(filename); }

        internal static void Reset()
        {
            s_quitRequested = false;
            s_openedUrls.Clear();
            s_screenshots.Clear();
            targetFrameRate = -1;
            runInBackground = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280x720 and 96 dpi, unlike Unity, which reports the actual screen or window.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static float dpi { get { return 96f; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        internal static void Reset()
        {
            orientation = ScreenOrientation.LandscapeLeft;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "0123456789abcdef0123456789abcdef"; } }
        public static string deviceModel { get { return "Stand-in PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static int systemMemorySize { get { return 8192; } }
        public static int graphicsMemorySize { get { return 2048; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static bool supportsImageEffects { get { return true; } }
    }
}
