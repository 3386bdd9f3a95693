using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Samples.DirectX.UtilityToolkit;
using Microsoft.MSRA.MS2.LLK.Data;
using Microsoft.MSRA.MS2.LLK.UI;

namespace Microsoft.MSRA.MS2.LLK
{
	/// <summary>
	/// Callback interface.
	/// </summary>
	public class LLKFramework : IFrameworkCallback, IDeviceCreation
	{
		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="f">an instance of <see cref="Framework"/></param>
		public LLKFramework(Framework f)
		{
			// The framework is kept so device warnings, the window handle and the window form can
			// be reached from every callback.
			this.sampleFramework = f;
		}

		#region IFrameworkCallback 成员

		/// <summary>
		/// Determines whether the device be acceptable.
		/// </summary>
		/// <param name="caps"><see cref="Caps"/></param>
		/// <param name="adapterFormat"><see cref="Microsoft.DirectX.Direct3D.Format"/></param>
		/// <param name="backBufferFormat"><see cref="Microsoft.DirectX.Direct3D.Format"/></param>
		/// <param name="windowed">If the subject device is windowed.</param>
		/// <returns>The result.</returns>
		public bool IsDeviceAcceptable(Microsoft.DirectX.Direct3D.Caps caps, Microsoft.DirectX.Direct3D.Format adapterFormat, Microsoft.DirectX.Direct3D.Format backBufferFormat, bool windowed)
		{
			// Only adapter and back buffer formats that allow blending after the pixel shader on
			// textures are accepted, so the translucent tiles and overlays can be drawn.
			if (!Microsoft.DirectX.Direct3D.Manager.CheckDeviceFormat(caps.AdapterOrdinal, caps.DeviceType, adapterFormat, Microsoft.DirectX.Direct3D.Usage.QueryPostPixelShaderBlending, Microsoft.DirectX.Direct3D.ResourceType.Textures, backBufferFormat))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Modifies the device settings.
		/// </summary>
		/// <param name="settings">Device settings to be modified.</param>
		/// <param name="caps"><see cref="Caps"/></param>
		public void ModifyDeviceSettings(DeviceSettings settings, Microsoft.DirectX.Direct3D.Caps caps)
		{
			// The default presentation interval waits for vertical retrace, which caps the frame
			// rate at the display refresh rate.
			settings.presentParams.PresentationInterval = Microsoft.DirectX.Direct3D.PresentInterval.Default;
			Microsoft.DirectX.Direct3D.DeviceCaps devCaps = caps.DeviceCaps;

			// This application is designed to work on a pure device by not using 
			// any get methods, so create a pure device if supported and using HWVP.
			if ((devCaps.SupportsHardwareTransformAndLight == false) ||
				(caps.VertexShaderVersion < new System.Version( 1, 1 )))
			{
				// Hardware transform and lighting plus vertex shader 1.1 are both needed for
				// hardware vertex processing; missing either one falls back to software.
				settings.BehaviorFlags = Microsoft.DirectX.Direct3D.CreateFlags.SoftwareVertexProcessing;
			}
			else
			{
				settings.BehaviorFlags = Microsoft.DirectX.Direct3D.CreateFlags.HardwareVertexProcessing;
			}

			// A pure device is only requested together with hardware vertex processing, because a
			// pure device cannot be combined with software vertex processing.
			if (caps.DeviceCaps.SupportsPureDevice && (settings.BehaviorFlags & Microsoft.DirectX.Direct3D.CreateFlags.HardwareVertexProcessing) != 0)
			{
				settings.BehaviorFlags |= Microsoft.DirectX.Direct3D.CreateFlags.PureDevice;
			}

			// If displaying on the reference render, let the user know.
			if (settings.DeviceType == Microsoft.DirectX.Direct3D.DeviceType.Reference)
			{
				Utility.DisplaySwitchingToRefWarning(this.sampleFramework, "LLKProject_Managed");
			}
		}
		#endregion


		#region IDeviceCreation 成员

		/// <summary>
		/// Called when the device is created, this code sets up the camera and the sound
		/// and creates the device resources of the game windows.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e"><see cref="DeviceEventArgs"/></param>
		private void OnCreateDevice(object sender, DeviceEventArgs e)
		{
			// The camera sits five units back on the negative z axis and looks at the origin.
			this.camera.SetViewParameters(new Microsoft.DirectX.Vector3(0.0f, 0.0f, -5.0f), Microsoft.DirectX.Vector3.Empty);

			// Sound is set up here because this is the first point at which the framework window
			// handle exists, and the DirectSound cooperative level needs that handle.
			Sounder.GetSounder().Init(this.sampleFramework.Window.Handle);

			Sounder.GetSounder().PlayBackground(SoundeDataDefinition.SOUND_START_BG);

			// Only the welcome, playing and option windows are created in InitializeApplication,
			// so the end windows may still be null here and are checked first.
			if (WindowManager.WelcomeWindow != null)
			{
				WindowManager.WelcomeWindow.OnCreateDevice(e.Device);
			}

			if (WindowManager.PlayingWindow != null)
			{
				WindowManager.PlayingWindow.OnCreateDevice(e.Device);
			}

			if (WindowManager.EndWindow != null)
			{
				WindowManager.EndWindow.OnCreateDevice(e.Device);
			}

			if (WindowManager.EndMissionWindow != null)
			{
				WindowManager.EndMissionWindow.OnCreateDevice(e.Device);
			}

			// The border and option windows are always created at startup, so they are used
			// without a null check.
			WindowManager.BorderWindow.OnCreateDevice(e.Device);

			WindowManager.OptionWindow.OnCreateDevice(e.Device);


		}


		/// <summary>
		/// Called during the initialization of a device as well as when a device is resized.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e"><see cref="DeviceEventArgs"/></param>
		private void OnResetDevice(object sender, DeviceEventArgs e)
		{
			Microsoft.DirectX.Direct3D.SurfaceDescription d = e.BackBufferDescription;

			// Setup the camera's projection parameters
			float fAspectRatio = (float)d.Width / d.Height;
			// The field of view is pi over 4, about 45 degrees; the near plane at 0.1 and the far
			// plane at 1000 set the depth range.
			this.camera.SetProjectionParameters((float)Math.PI / 4, fAspectRatio, 0.1f, 1000.0f);
			this.camera.SetWindow(d.Width, d.Height);

			if (WindowManager.WelcomeWindow != null)
			{
				WindowManager.WelcomeWindow.OnResetDevice(e.Device);
			}

			if (WindowManager.PlayingWindow != null)
			{
				WindowManager.PlayingWindow.OnResetDevice(e.Device);
			}

			if (WindowManager.EndWindow != null)
			{
				WindowManager.EndWindow.OnResetDevice(e.Device);
			}

			if (WindowManager.EndMissionWindow != null)
			{
				WindowManager.EndMissionWindow.OnResetDevice(e.Device);
			}

			WindowManager.BorderWindow.OnResetDevice(e.Device);

			WindowManager.OptionWindow.OnResetDevice(e.Device);

		}


		/// <summary>
		/// Device lost callback.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e"><see cref="System.EventArgs"/></param>
		private void OnLostDevice(object sender, System.EventArgs e)
		{
			// Each window releases its device-dependent resources here so the framework can reset
			// the device; any window that keeps one would make the reset fail.
			if (WindowManager.WelcomeWindow != null)
			{
				WindowManager.WelcomeWindow.OnLostDevice();
			}

			if (WindowManager.PlayingWindow != null)
			{
				WindowManager.PlayingWindow.OnLostDevice();
			}

			if (WindowManager.EndWindow != null)
			{
				WindowManager.EndWindow.OnLostDevice();
			}

			if (WindowManager.EndMissionWindow != null)
			{
				WindowManager.EndMissionWindow.OnLostDevice();
			}

			WindowManager.BorderWindow.OnLostDevice();

			WindowManager.OptionWindow.OnLostDevice();

		}


		/// <summary>
		/// Deviced destroyed callback.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnDestroyDevice(object sender, System.EventArgs e)
		{
			// Nothing at this momnet.
		}
		#endregion


		/// <summary>
		/// This event will be fired immediately after directx Init.
		/// </summary>
		public void InitializeApplication()
		{
			// Settings must be loaded before any window is created, because the sound volumes and
			// the game mode are read from WindowManager.GameMode.
			WindowManager.LoadSettings();

			WindowManager.CreateWindow("GameWindow_Welcome");
			WindowManager.CreateWindow("GameWindow_Border");
			WindowManager.CreateWindow("GameWindow_Option");
			WindowManager.CreateWindow("GameWindow_Playing");

			WindowManager.WelcomeWindow.InitApplication(this.sampleFramework);
			WindowManager.BorderWindow.InitApplication(this.sampleFramework);
			WindowManager.OptionWindow.InitApplication(this.sampleFramework);
			WindowManager.PlayingWindow.InitApplication(this.sampleFramework);

			// The welcome window must be active before the first frame, because OnFrameMove and
			// OnFrameRender use ActiveWindow without a null check.
			WindowManager.ActiveWindow = WindowManager.WelcomeWindow;
		}


		/// <summary>
		/// Called once per frame, the call updates the camera and the active window.
		/// </summary>
		/// <param name="device">Render device.</param>
		/// <param name="appTime">Current time in seconds.</param>
		/// <param name="elapsedTime">Time elapsed since the previous frame(in seconds).</param>
		public void OnFrameMove(Microsoft.DirectX.Direct3D.Device device, double appTime, float elapsedTime)
		{
			this.camera.FrameMove(elapsedTime);

			WindowManager.ActiveWindow.OnFrameMove(device, elapsedTime);
		}


		/// <summary>
		/// Called once per frame, the call is the entry point for 3d rendering.
		/// This event handler should only render;
		/// </summary>
		/// <param name="device">Render device.</param>
		/// <param name="appTime">Current time in seconds.</param>
		/// <param name="elapsedTime">Time elapsed since the previous frame(in seconds).</param>
		public void OnFrameRender(Microsoft.DirectX.Direct3D.Device device, double appTime, float elapsedTime)
		{
			bool beganScene = false;

			// A window that became active after startup may not have gone through init or device
			// creation yet, so both are done lazily on its first rendered frame.
			if (!WindowManager.ActiveWindow.Inited)
			{
				WindowManager.ActiveWindow.InitApplication(sampleFramework);
			}

			if (!WindowManager.ActiveWindow.Created)
			{
				WindowManager.ActiveWindow.OnCreateDevice(device);
				WindowManager.ActiveWindow.OnResetDevice(device);
			}

			// Colour and depth are cleared before BeginScene; the depth buffer is reset to 1.0,
			// the far plane.
			device.Clear(Microsoft.DirectX.Direct3D.ClearFlags.Target | Microsoft.DirectX.Direct3D.ClearFlags.ZBuffer, 0x002D32AA, 1.0f, 0);

			// EndScene is only called when BeginScene has succeeded, so an exception thrown during
			// drawing does not leave a scene open.
			try
			{
				// Render the scene
				device.BeginScene();
				beganScene = true;

				// Draw order sets layering: first the active window, then the option overlay, then
				// the border on top.
				WindowManager.ActiveWindow.OnFrameRender(device, elapsedTime);

				if(WindowManager.GameMode.OptionsUp)
					WindowManager.OptionWindow.OnFrameRender(device, elapsedTime);

				WindowManager.BorderWindow.OnFrameRender(device, elapsedTime);
			}
			finally
			{
				if (beganScene)
				{
					device.EndScene();
				}
			}
		}


		/// <summary>
		/// Window procedure callback.
		/// </summary>
		/// <param name="hWnd">Window handle</param>
		/// <param name="msg">Message.</param>
		/// <param name="wParam">WPARAM.</param>
		/// <param name="lParam">LPARAM</param> 
		/// <param name="noFurtherProcessing">Indicates whether message was handled. If the 
		/// application sets this value to true, framework won't process this message.</param>
		/// <returns>Always zero.</returns>
		public IntPtr OnMsgProc(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam, IntPtr lParam, ref bool noFurtherProcessing)
		{
			// Pass messages to dialog resource manager calbacks.
			
			if (WindowManager.GameMode.OptionsUp)
			{
				// When the options overlay is up it gets input first and the active window gets
				// none, which makes the overlay modal.
				noFurtherProcessing = WindowManager.OptionWindow.OnMsgProc(hWnd, msg, wParam, lParam);

				if (noFurtherProcessing)
				{
					return IntPtr.Zero;
				}

				if (msg == NativeMethods.WindowMessage.LeftButtonDown)
				{
					Point ptScreen = new Point(Cursor.Position.X, Cursor.Position.Y);	//screen coordonates
					Point ptClient = sampleFramework.Window.PointToClient(ptScreen);	//client coordinates relative to the game window
					WindowManager.OptionWindow.OnMouseDown(ptClient);
				}

				if (msg == NativeMethods.WindowMessage.LeftButtonUp)
				{
					WindowManager.OptionWindow.OnMouseUp();
				}

			}
			else
			{
				if (WindowManager.ActiveWindow != null)
				{
					noFurtherProcessing = WindowManager.ActiveWindow.OnMsgProc(hWnd, msg, wParam, lParam);
					if (noFurtherProcessing)
					{
						return IntPtr.Zero;
					}
				}
			}

			// The border window sees every message that the active window or the options overlay
			// did not take.
			noFurtherProcessing = WindowManager.BorderWindow.OnMsgProc(hWnd, msg, wParam, lParam);

			if (noFurtherProcessing)
			{
				return IntPtr.Zero;
			}

			camera.HandleMessages(hWnd, msg, wParam, lParam);

			// Cursor.Position is read instead of lParam, then converted to client coordinates
			// relative to the game window.
			if (msg == NativeMethods.WindowMessage.LeftButtonDown)
			{
				Point ptScreen = new Point(Cursor.Position.X, Cursor.Position.Y);	//screen coordonates
				Point ptClient = sampleFramework.Window.PointToClient(ptScreen);	//client coordinates relative to the game window

				// Clicks only reach the active window while the options overlay is closed; the
				// border always gets the mouse down.
				if(!WindowManager.GameMode.OptionsUp)
				WindowManager.ActiveWindow.OnMouseClick(ptClient);
				WindowManager.BorderWindow.OnMouseDown(ptClient);
			}

			if (msg == NativeMethods.WindowMessage.RightButtonUp)
			{
				Point ptScreen = new Point(Cursor.Position.X, Cursor.Position.Y);	//screen coordonates
				Point ptClient = sampleFramework.Window.PointToClient(ptScreen);	//client coordinates relative to the game window
				WindowManager.BorderWindow.OnRightMouseUp(ptClient);
			}

			if (msg == NativeMethods.WindowMessage.LeftButtonUp)
			{
				WindowManager.BorderWindow.OnMouseUp();
			}

			// The framework treats this return value as the message result and only acts on it
			// when noFurtherProcessing is true.
			return IntPtr.Zero;
		}


		/// <summary>
		/// Handles the mouse move event of the game window.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e"><see cref="MouseEventArgs"/></param>
		private void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Point ptScreen = new Point(Cursor.Position.X, Cursor.Position.Y);	//screen coordonates
			Point ptClient = sampleFramework.Window.PointToClient(ptScreen);	//client coordinates relative to the game window

			WindowManager.BorderWindow.OnMouseMove(ptClient);

			if (WindowManager.GameMode.OptionsUp)
			{
				WindowManager.OptionWindow.OnMouseMove(ptClient);
			}
			else
			{
				WindowManager.ActiveWindow.OnMouseMove(ptClient);
			}
		}


		/// <summary>
		/// Handles the key down event of the game window.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e"><see cref="KeyEventArgs"/></param>
		private void OnKeyEvent(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// WE ARENT HANDLING THIS MESSAGE AT THIS MOMENT.
		}

		/// <summary>
		/// Called when the game window loses the focus.
		/// </summary>
		/// <param name="sender"><see cref="Control"/></param>
		/// <param name="e"><see cref="System.EventArgs"/></param>
		private void OnLostFocus(object sender, System.EventArgs e)
		{
			
			// Only a game that is being played is paused here, and the flag records that this
			// pause came from losing focus.
			if (WindowManager.GameMode.Mode == GAME_MODE.GAME_PLAYING)
			{
				WindowManager.GameMode.Mode = GAME_MODE.GAME_PAUSE;
				m_FocusChangeFlag = true;
			}

			Sounder.GetSounder().PauseBackground();
		}


		/// <summary>
		/// Called when the game window gets the focus.
		/// </summary>
		/// <param name="sender"><see cref="Control"/></param>
		/// <param name="e"><see cref="System.EventArgs"/></param>
		private void OnGetFocus(object sender, System.EventArgs e)
		{
			// The game only resumes if it was this focus loss that paused it, so a pause the
			// player chose remains in place.
			if (WindowManager.GameMode.Mode == GAME_MODE.GAME_PAUSE &&
				m_FocusChangeFlag == true)
			{
				WindowManager.GameMode.Mode = GAME_MODE.GAME_PLAYING;
				m_FocusChangeFlag = false;
			}

			Sounder.GetSounder().ResumeBackground();
		}


		/// <summary>
		/// This is the single main entry point for our game.
		/// </summary>
		/// <returns></returns>
		[STAThread]
		static int Main()
		{
			// Callbacks are hooked before CreateDevice so that the create and reset events are
			// seen on the first device.
			Application.EnableVisualStyles();

			using (Framework sampleFramework = new Framework())
			{
				LLKFramework theApp = new LLKFramework(sampleFramework);

				// Hook the app's callback function.
				sampleFramework.Disposing += new System.EventHandler(theApp.OnDestroyDevice);
				sampleFramework.DeviceLost += new System.EventHandler(theApp.OnLostDevice);
				sampleFramework.DeviceCreated += new DeviceEventHandler(theApp.OnCreateDevice);
				sampleFramework.DeviceReset += new DeviceEventHandler(theApp.OnResetDevice);

				sampleFramework.DeActiveWindow += new EventHandler(theApp.OnLostFocus);
				sampleFramework.ActiveWindow += new EventHandler(theApp.OnGetFocus);

				sampleFramework.SetWndProcCallback(new WndProcCallback(theApp.OnMsgProc));
				sampleFramework.SetCallbackInterface(theApp);

				try
				{
					// Init the SDK.
					// show the cursor and clip it when in full screen.
					sampleFramework.SetCursorSettings(true, true);
					// Initialize the running resource ane the default user setting.
					theApp.InitializeApplication();
					sampleFramework.Initialize(true, true, true);
					sampleFramework.CreateWindow("Contoso Link-up");
					sampleFramework.Window.KeyDown += new KeyEventHandler(theApp.OnKeyEvent);
					sampleFramework.Window.MouseMove += new MouseEventHandler(theApp.OnMouseMove);
					sampleFramework.CreateDevice(0, true, 640, 480, theApp);

					#region -- disable the border of window --

					// The region clips the 640x480 client area to a rectangle with corners rounded
					// by arcs 16 pixels wide; the numbers must follow the size passed to
					// CreateDevice.
					System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
					//设置窗体的圆角率
					int roundness = 16;
					//添加好边 上边
					gp.AddArc(0, 0, roundness, roundness, 180, 90);
					//上边 右边
					gp.AddArc(640 - roundness, 0, roundness, roundness, 270, 90);
					//右边 下边
					gp.AddArc(640 - roundness, 480 - roundness, roundness, roundness, 0, 90);
					//下边 左边
					gp.AddArc(0, 480 - roundness, roundness, roundness, 90, 90);
					//设置窗体的不可见区域
					sampleFramework.WindowForm.Region = new System.Drawing.Region(gp);

					#endregion -- disable the border of window --
					//设置窗口图标
					sampleFramework.Window.FindForm().Icon = new Icon(Utility.FindMediaFile("Microsoft Link-up.ico"));

					// Pass control to the sample framework for handling the message pump
                    // and dispatching render calls.
					sampleFramework.MainLoop();
				}
				catch
				{
					// A failure never returns 0, so a caller can tell it apart from a normal exit.
					return (0 == sampleFramework.ExitCode ? 1 : sampleFramework.ExitCode);
				}

				//保存设置
				WindowManager.SaveSettings();
				return sampleFramework.ExitCode;

			}
		}


		private Framework sampleFramework;					// The sample framework
		private bool m_FocusChangeFlag;						// Game paused by losing the focus
		private ModelViewerCamera camera = new ModelViewerCamera();	// The camera
	}
}
