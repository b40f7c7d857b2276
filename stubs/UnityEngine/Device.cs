// Stand-in for what the Unity player and the device report (Application, Screen, Camera, Input,
// SystemInfo, Network): values the host may set, or read from this machine. Nothing is drawn.
// Input.mousePosition follows the first touch while there are touches, as on a device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WSAPlayerARM = 20,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get; set; }
        public static bool isPlaying { get; set; } = true;
        public static string productName { get; set; } = "Game";
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-stand-in");

        /// <summary>
        /// The last URL OpenURL was asked to open (there is no browser here).
        /// </summary>
        public static string openedUrl { get; private set; }

        public static NetworkReachability internetReachability
        {
            get
            {
                return NetworkInterface.GetIsNetworkAvailable()
                    ? NetworkReachability.ReachableViaLocalAreaNetwork
                    : NetworkReachability.NotReachable;
            }
        }

        public static void OpenURL(string url)
        {
            openedUrl = url;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 160;
        public static int refreshRate { get; set; } = 60;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height, refreshRate = refreshRate }; }
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly bool[] _held = new bool[3];
        static readonly bool[] _down = new bool[3];
        static readonly bool[] _up = new bool[3];
        static Vector3 _mousePosition;

        /// <summary>
        /// The touches of this frame; the host sets them.
        /// </summary>
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        /// <summary>
        /// While the host holds touches, the first touch's position, as the mouse simulated with
        /// touches reads on a device; otherwise the position the host set.
        /// </summary>
        public static Vector3 mousePosition
        {
            get { return touches.Length > 0 ? (Vector3)touches[0].position : _mousePosition; }
            set { _mousePosition = value; }
        }

        /// <summary>
        /// The host presses or releases a mouse button; Down and Up tell of it for this frame.
        /// </summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (_held[button] != pressed)
            {
                _held[button] = pressed;
                (pressed ? _down : _up)[button] = true;
            }
        }

        public static bool GetMouseButton(int button) { return _held[button]; }
        public static bool GetMouseButtonDown(int button) { return _down[button]; }
        public static bool GetMouseButtonUp(int button) { return _up[button]; }

        internal static void EndFrame()
        {
            Array.Clear(_down, 0, 3);
            Array.Clear(_up, 0, 3);
        }
    }

    public class Camera : Behaviour
    {
        public float nearClipPlane = 0.3f;
        public bool orthographic = true;
        public float orthographicSize = 5;
        public float fieldOfView = 60;

        public static Camera main { get { return Engine.MainCamera(); } }

        /// <summary>
        /// The size in pixels of what the camera renders; the host sets it.
        /// </summary>
        public int pixelWidth { get; set; } = 1920;
        public int pixelHeight { get; set; } = 1080;
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        /// <summary>
        /// For a camera looking along +z from its position: x and y in 0..1 across the view, z the
        /// distance in front of the camera.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            float halfHeight = orthographic
                ? orthographicSize
                : viewport.z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float halfWidth = halfHeight * aspect;
            Vector3 p = transform.position;
            return new Vector3(p.x + (viewport.x * 2 - 1) * halfWidth, p.y + (viewport.y * 2 - 1) * halfHeight, p.z + viewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            return ViewportToWorldPoint(new Vector3(screen.x / pixelWidth, screen.y / pixelHeight, screen.z));
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return Environment.MachineName; } }

        public static string deviceUniqueIdentifier
        {
            get
            {
                return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
            }
        }

        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }

        public static string processorType
        {
            get { return ProcInfo("/proc/cpuinfo", "model name") ?? "unknown"; }
        }

        public static int systemMemorySize
        {
            get
            {
                string kb = ProcInfo("/proc/meminfo", "MemTotal");
                return kb == null ? 0 : (int)(long.Parse(kb.Split(' ')[0]) / 1024);
            }
        }

        // No graphics device on this machine.
        public static string graphicsDeviceName { get { return null; } }
        public static string graphicsDeviceVersion { get { return null; } }
        public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.Null; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int graphicsMemorySize { get { return 0; } }

        static string ProcInfo(string file, string key)
        {
            if (!File.Exists(file))
            {
                return null;
            }
            string line = File.ReadLines(file).FirstOrDefault(l => l.StartsWith(key));
            return line?.Substring(line.IndexOf(':') + 1).Trim();
        }
    }

    public struct NetworkPlayer
    {
        public string ipAddress
        {
            get
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    foreach (UnicastIPAddressInformation unicast in nic.GetIPProperties().UnicastAddresses)
                    {
                        IPAddress address = unicast.Address;
                        if (address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address))
                        {
                            return address.ToString();
                        }
                    }
                }
                return IPAddress.Loopback.ToString();
            }
        }
    }

    public static class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Null = 4,
    }
}
