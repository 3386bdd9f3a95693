using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);

    /// <summary>
    /// Receives every window message; setting noFurtherProcessing makes the return value the
    /// message result.
    /// </summary>
    public delegate IntPtr WndProcCallback(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam, IntPtr lParam, ref bool noFurtherProcessing);

    /// <summary>
    /// Called once per frame: first to update, then to draw.
    /// </summary>
    public interface IFrameworkCallback
    {
        void OnFrameMove(Device device, double appTime, float elapsedTime);
        void OnFrameRender(Device device, double appTime, float elapsedTime);
    }

    /// <summary>
    /// Lets the application refuse a device and change the settings it is created with.
    /// </summary>
    public interface IDeviceCreation
    {
        bool IsDeviceAcceptable(Caps caps, Format adapterFormat, Format backBufferFormat, bool windowed);
        void ModifyDeviceSettings(DeviceSettings settings, Caps caps);
    }

    /// <summary>
    /// What the device is created with; a class so ModifyDeviceSettings changes the framework's
    /// copy.
    /// </summary>
    public class DeviceSettings
    {
        public int AdapterOrdinal;
        public DeviceType DeviceType;
        public CreateFlags BehaviorFlags;
        public PresentParameters presentParams = new PresentParameters();
    }

    public class DeviceEventArgs : EventArgs
    {
        public readonly Device Device;
        public readonly SurfaceDescription BackBufferDescription;

        public DeviceEventArgs(Device device, SurfaceDescription backBufferDescription)
        {
            Device = device;
            BackBufferDescription = backBufferDescription;
        }
    }

    /// <summary>
    /// The Windows message numbers in use. Mono hands the same numbers to WndProc, with the client
    /// position in lParam and the key code in wParam.
    /// </summary>
    public static class NativeMethods
    {
        public enum WindowMessage
        {
            KeyDown = 0x0100,
            MouseMove = 0x0200,
            LeftButtonDown = 0x0201,
            LeftButtonUp = 0x0202,
            LeftButtonDoubleClick = 0x0203,
            RightButtonUp = 0x0205,
            MouseWheel = 0x020A,
        }
    }

    /// <summary>
    /// Owns the window and the device and runs the frames from a Windows Forms timer.
    /// </summary>
    public class Framework : IDisposable
    {
        /// <summary>
        /// The smallest size the window may be given.
        /// </summary>
        public static readonly System.Drawing.Size MinWindowSize = new System.Drawing.Size(200, 150);

        public event DeviceEventHandler DeviceCreated;
        public event DeviceEventHandler DeviceReset;
        public event EventHandler DeviceLost;
        public event EventHandler Disposing;
        public event EventHandler ActiveWindow;
        public event EventHandler DeActiveWindow;

        private IFrameworkCallback callback;
        private WndProcCallback wndProc;
        private GraphicsWindow window;
        private Device device;
        private int exitCode;

        // Kept as given; the window is always windowed, so none of them changes anything yet.
        private bool showCursorWhenFullScreen, clipCursorWhenFullScreen;
        private bool parseCommandLine, handleDefaultHotkeys, showMsgBoxOnError;

        public System.Windows.Forms.Control Window
        {
            get { return window; }
        }

        public Form WindowForm
        {
            get { return window; }
        }

        public Device Device
        {
            get { return device; }
        }

        /// <summary>
        /// 0 after a normal close, not 0 after a frame failed.
        /// </summary>
        public int ExitCode
        {
            get { return exitCode; }
        }

        public void SetCallbackInterface(IFrameworkCallback callbackInterface)
        {
            callback = callbackInterface;
        }

        public void SetWndProcCallback(WndProcCallback wndProcCallback)
        {
            wndProc = wndProcCallback;
        }

        public void SetCursorSettings(bool showCursor, bool clipCursor)
        {
            showCursorWhenFullScreen = showCursor;
            clipCursorWhenFullScreen = clipCursor;
        }

        public void Initialize(bool parseCommandLine, bool handleDefaultHotkeys, bool showMsgBoxOnError)
        {
            this.parseCommandLine = parseCommandLine;
            this.handleDefaultHotkeys = handleDefaultHotkeys;
            this.showMsgBoxOnError = showMsgBoxOnError;
        }

        /// <summary>
        /// Creates the borderless window; the game draws its own frame.
        /// </summary>
        public void CreateWindow(string title)
        {
            window = new GraphicsWindow(this);
            window.Text = title;
            window.FormBorderStyle = FormBorderStyle.None;
            window.StartPosition = FormStartPosition.CenterScreen;
            window.Activated += delegate { if (ActiveWindow != null) ActiveWindow(this, EventArgs.Empty); };
            window.Deactivate += delegate { if (DeActiveWindow != null) DeActiveWindow(this, EventArgs.Empty); };
        }

        /// <summary>
        /// Creates the device on the window and raises DeviceCreated and DeviceReset.
        /// </summary>
        public void CreateDevice(int adapter, bool windowed, int width, int height, IDeviceCreation deviceCreation)
        {
            window.ClientSize = new System.Drawing.Size(width, height);

            Caps caps = Manager.GetDeviceCaps(adapter, DeviceType.Hardware);
            if (!deviceCreation.IsDeviceAcceptable(caps, Format.X8R8G8B8, Format.X8R8G8B8, windowed))
            {
                throw new NoCompatibleDevicesException();
            }

            DeviceSettings settings = new DeviceSettings();
            settings.AdapterOrdinal = adapter;
            settings.DeviceType = DeviceType.Hardware;
            settings.BehaviorFlags = CreateFlags.SoftwareVertexProcessing;
            settings.presentParams.Windowed = windowed;
            settings.presentParams.BackBufferWidth = width;
            settings.presentParams.BackBufferHeight = height;
            settings.presentParams.BackBufferFormat = Format.X8R8G8B8;
            deviceCreation.ModifyDeviceSettings(settings, caps);

            try
            {
                device = new Device(settings.AdapterOrdinal, settings.DeviceType, window, settings.BehaviorFlags, settings.presentParams);
            }
            catch (Exception e)
            {
                throw new CreatingDeviceException(e);
            }

            SurfaceDescription description = new SurfaceDescription();
            description.Width = settings.presentParams.BackBufferWidth;
            description.Height = settings.presentParams.BackBufferHeight;
            DeviceEventArgs args = new DeviceEventArgs(device, description);
            try
            {
                if (DeviceCreated != null)
                    DeviceCreated(this, args);
                if (DeviceReset != null)
                    DeviceReset(this, args);
            }
            catch (Exception e)
            {
                throw new CreatingDeviceObjectsException(e);
            }
        }

        /// <summary>
        /// Shows the window and runs frames until it closes. No frames are drawn while minimised.
        /// </summary>
        public void MainLoop()
        {
            Stopwatch clock = Stopwatch.StartNew();
            double lastTime = 0;

            Timer timer = new Timer();
            timer.Interval = 30;
            timer.Tick += delegate
            {
                double appTime = clock.Elapsed.TotalSeconds;
                float elapsedTime = (float)(appTime - lastTime);
                lastTime = appTime;
                if (window.WindowState == FormWindowState.Minimized)
                    return;

                try
                {
                    callback.OnFrameMove(device, appTime, elapsedTime);
                    callback.OnFrameRender(device, appTime, elapsedTime);
                    device.Present();
                }
                catch (Exception e)
                {
                    // A failing frame would fail again on every tick, so it ends the program.
                    Console.Error.WriteLine(e);
                    exitCode = 1;
                    timer.Stop();
                    window.Close();
                }
            };
            timer.Start();

            Application.Run(window);
            timer.Dispose();
        }

        /// <summary>
        /// GraphicsWindow hands every message here; it goes on to the WndProc callback.
        /// </summary>
        public void WindowsProcedure(ref Message m)
        {
            if (wndProc == null)
                return;

            bool noFurtherProcessing = false;
            try
            {
                IntPtr result = wndProc(m.HWnd, (NativeMethods.WindowMessage)m.Msg, m.WParam, m.LParam, ref noFurtherProcessing);
                if (noFurtherProcessing)
                    m.Result = result;
            }
            catch (Exception e)
            {
                // A failure in one message is reported and the game goes on.
                Console.Error.WriteLine(e);
            }
        }

        public void Dispose()
        {
            if (device == null)
                return;

            if (DeviceLost != null)
                DeviceLost(this, EventArgs.Empty);
            if (Disposing != null)
                Disposing(this, EventArgs.Empty);
            device.Dispose();
            device = null;
        }
    }

    public static class Utility
    {
        /// <summary>
        /// The full path of a media file beside the program or in its Media folder.
        /// </summary>
        public static string FindMediaFile(string name)
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string path in new string[] { Path.Combine(baseDirectory, name), Path.Combine(Path.Combine(baseDirectory, "Media"), name) })
            {
                if (File.Exists(path))
                    return Path.GetFullPath(path);
            }

            throw new MediaNotFoundException(new FileNotFoundException(name + " was not found.", name));
        }

        public static void DisplaySwitchingToRefWarning(Framework framework, string sampleName)
        {
            MessageBox.Show(framework.WindowForm, "No hardware device was found, so the reference device is in use. It draws very slowly.",
                sampleName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// Keeps the view, projection and window parameters it is given; the game reads no matrix
    /// from it, so none is computed.
    /// </summary>
    public class ModelViewerCamera
    {
        private Vector3 eye, lookAt;
        private float fieldOfView, aspectRatio, nearPlane, farPlane;
        private int width, height;

        public void SetViewParameters(Vector3 eyePosition, Vector3 lookAtPosition)
        {
            eye = eyePosition;
            lookAt = lookAtPosition;
        }

        public void SetProjectionParameters(float fov, float aspect, float near, float far)
        {
            fieldOfView = fov;
            aspectRatio = aspect;
            nearPlane = near;
            farPlane = far;
        }

        public void SetWindow(int windowWidth, int windowHeight)
        {
            width = windowWidth;
            height = windowHeight;
        }

        /// <summary>
        /// The camera does not move on its own.
        /// </summary>
        public void FrameMove(float elapsedTime)
        {
        }

        /// <summary>
        /// The camera is not driven by the mouse.
        /// </summary>
        public void HandleMessages(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam, IntPtr lParam)
        {
        }
    }
}
