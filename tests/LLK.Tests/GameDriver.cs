/*
 * Drives the game inside the test process the way Main does. WorkDir copies the shipped default
 * picture package, under its own name and under each extra name, into a fresh temporary folder and
 * makes that folder current. GameDriver then builds the framework, binds LLKFramework's handlers
 * to framework and window events by reflection, creates the window and device, and shows the form.
 * Tests advance frames by hand with Frame, feed window messages through Send and its pointer
 * helpers, and read rendered pixels with Pixel. Because game state is static, the constructor
 * clears WindowManager first, and Dispose stops clocks and clears it again before restoring the
 * folder, package path and error writer.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.MSRA.MS2.LLK;
using Microsoft.MSRA.MS2.LLK.Data;
using Microsoft.MSRA.MS2.LLK.Logic;
using Microsoft.MSRA.MS2.LLK.UI;
using Microsoft.Samples.DirectX.UtilityToolkit;
using WM = Microsoft.Samples.DirectX.UtilityToolkit.NativeMethods.WindowMessage;

namespace LLK.Tests
{
    // A temporary working folder (score files land here) holding a copy of the shipped package.
    class WorkDir : IDisposable
    {
        /// <summary>
        /// The GUID gives each instance its own folder, so score files written by one test never
        /// meet those of another.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "llk-jobs-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initialisers run before the constructor body, so these hold the values from before
        /// this WorkDir changed them; Dispose puts them back.
        /// </summary>
        readonly string oldDir = Environment.CurrentDirectory, oldPackagePath = PackageSetting.PackagePath;

        public WorkDir(params string[] extraPackages)
        {
            // The source is always the default package beside the test binaries. Each extra name
            // gets an identical copy, so WorkDir("Zeta") yields Packages/Zeta and
            // Packages/<default> with the same files.
            string src = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Packages", PackageSetting.DefaultPackageName);
            foreach (string name in extraPackages.Concat(new[] { PackageSetting.DefaultPackageName }))
                foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
                {
                    // Cutting src and its separator off the file path leaves the relative path,
                    // which is rebuilt under Dir.
                    string to = Path.Combine(Dir, "Packages", name, f.Substring(src.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.Copy(f, to);
                }
            // Switching the current directory makes relative paths the game writes, such as the
            // score files Job08 looks for in Dir, land in the temporary folder.
            Environment.CurrentDirectory = Dir;
            PackageSetting.PackagePath = ConfigurationManager.AppSettings["PackagePath"];
        }

        public virtual void Dispose()
        {
            // The old directory is made current again before the folder is deleted, because it
            // cannot remain the working directory while being removed on every platform.
            Environment.CurrentDirectory = oldDir;
            PackageSetting.PackagePath = oldPackagePath;
            ScoreManager.Init(0);
            Directory.Delete(Dir, true);
        }
    }

    // LLKFramework.Main up to MainLoop; frames and window messages are then sent as the frame
    // timer and GraphicsWindow send them.
    class GameDriver : WorkDir
    {
        // Mono keeps user.config under XDG_DATA_HOME, read once, at the settings' first use.
        public static readonly string SettingsDir = Path.Combine(Path.GetTempPath(), "llk-settings-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Points XDG_DATA_HOME at SettingsDir only while Settings.Default.Mode is first read. That
        /// single read fixes where user.config lives for the rest of the run, after which the
        /// variable is restored. GC.KeepAlive just evaluates the property without using it.
        /// </summary>
        static GameDriver()
        {
            string old = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SettingsDir);
            GC.KeepAlive(Microsoft.MSRA.MS2.LLK.Properties.Settings.Default.Mode);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", old);
        }

        public readonly Framework F = new Framework();
        public readonly LLKFramework App;
        /// <summary>
        /// Kept so that Dispose can stop this window's clock even after a later Start has put a new
        /// window in WindowManager.PlayingWindow.
        /// </summary>
        readonly GameWindow firstPlaying;
        /// <summary>
        /// Seconds passed to OnFrameMove and OnFrameRender, starting at 0 and summed over every
        /// Frame call.
        /// </summary>
        double time;
        readonly TextWriter oldError = Console.Error;
        readonly StringWriter errors = new StringWriter();   // Framework.WindowsProcedure logs and swallows handler failures

        public GameDriver(params string[] extraPackages) : base(extraPackages)
        {
            ClearGame();   // the game's state is static: start it as a new process would
            // Redirected before the app is built, so anything logged during construction also
            // makes the first Send throw.
            Console.SetError(errors);
            App = new LLKFramework(F);
            // Main's hooks: framework event -> LLKFramework handler.
            foreach (string hook in "Disposing:OnDestroyDevice DeviceLost:OnLostDevice DeviceCreated:OnCreateDevice DeviceReset:OnResetDevice DeActiveWindow:OnLostFocus ActiveWindow:OnGetFocus".Split(' '))
                Hook(hook.Split(':')[0], hook.Split(':')[1]);
            F.SetWndProcCallback(App.OnMsgProc);
            F.SetCallbackInterface(App);
            F.SetCursorSettings(true, true);
            App.InitializeApplication();
            F.Initialize(true, true, true);
            F.CreateWindow("Contoso Link-up");
            // KeyDown and MouseMove belong to F.Window, which exists only after CreateWindow, so
            // these two hooks cannot join the loop above.
            Hook("KeyDown", "OnKeyEvent", F.Window);
            Hook("MouseMove", "OnMouseMove", F.Window);
            // The stub sizes its back buffer to these 640 by 480 pixels, so Pixel coordinates are
            // client coordinates.
            F.CreateDevice(0, true, 640, 480, App);
            F.Window.FindForm().Icon = new Icon(Utility.FindMediaFile("Microsoft Link-up.ico"));
            firstPlaying = WindowManager.PlayingWindow;
            F.WindowForm.Show(); // as Application.Run in MainLoop does
        }

        /// <summary>
        /// Finds the event by name on source (F when null) and binds App's method of the given
        /// name, whatever its visibility, as a delegate of that event's own type. For example,
        /// Hook("KeyDown", "OnKeyEvent", F.Window) attaches App.OnKeyEvent to the window's KeyDown.
        /// CreateDelegate throws when the signatures differ.
        /// </summary>
        void Hook(string evt, string handler, object source = null)
        {
            EventInfo e = (source ?? F).GetType().GetEvent(evt);
            MethodInfo m = typeof(LLKFramework).GetMethod(handler, Any);
            e.AddEventHandler(source ?? F, Delegate.CreateDelegate(e.EventHandlerType, App, m));
        }

        /// <summary>
        /// The clocks run on their own timers (Job06 sees one tick with no frame sent), so both the
        /// first and the current playing window's clocks are stopped before anything else.
        /// Otherwise they could fire into the next test's game.
        /// </summary>
        public override void Dispose()
        {
            foreach (GameWindow w in new[] { firstPlaying, WindowManager.PlayingWindow })
                if (w != null) Clock(w).Stop();
            F.Dispose();
            F.WindowForm.Dispose();
            ClearGame();
            Console.SetError(oldError);
            base.Dispose();
        }

        // Disposes WindowManager's windows and drops them and its settings objects.
        static void ClearGame()
        {
            // Every non-public static field of WindowManager is disposed when it is IDisposable
            // and then set to null, so the next Drive starts as a new process would.
            foreach (FieldInfo f in typeof(WindowManager).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            {
                (f.GetValue(null) as IDisposable)?.Dispose();
                f.SetValue(null, null);
            }
        }

        /// <summary>
        /// Get and Set reach instance fields of any visibility, including those declared on a base
        /// class.
        /// </summary>
        public static object Get(object o, string name) { return Field(o, name).GetValue(o); }
        public static void Set(object o, string name, object value) { Field(o, name).SetValue(o, value); }
        /// <summary>
        /// Walks up BaseType until some class declares the name; a name no class has ends in a
        /// NullReferenceException once the walk passes object. Static fields are never found,
        /// because Any includes only instance bindings.
        /// </summary>
        static FieldInfo Field(object o, string name)
        {
            Type t = o.GetType();
            while (t.GetField(name, Any) == null) t = t.BaseType;
            return t.GetField(name, Any);
        }
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Invokes a protected On… method declared on the given type with one EventArgs. This
        /// raises an event without real input.
        /// </summary>
        static void Call(object o, Type type, string method, EventArgs e) { type.GetMethod(method, Any).Invoke(o, new object[] { e }); }

        // Frames, as the framework's frame timer runs them.
        public void Frame(float dt = 0.03f)
        {
            // Runs move, then render, then present, like the frame timer. Three default frames
            // leave time at 0.09 s.
            time += dt;
            App.OnFrameMove(F.Device, time, dt);
            App.OnFrameRender(F.Device, time, dt);
            F.Device.Present();
        }

        /// <summary>
        /// Takes the same lock that Device.Draw and Present take, so a read never overlaps drawing
        /// from another thread.
        /// </summary>
        public Color Pixel(int x, int y) { lock (F.Device) return ((Bitmap)Get(F.Device, "BackBuffer")).GetPixel(x, y); }

        // Window messages, with the pointer put where the message says it is.
        public void Send(WM msg, int wParam = 0, int x = 0, int y = 0)
        {
            // As in Windows mouse messages, lParam holds y in its high 16 bits and x in its low
            // ones. A click at (10, 17) gives 0x0011000A.
            Message m = Message.Create(F.Window.Handle, (int)msg, (IntPtr)wParam, (IntPtr)((y << 16) | x));
            F.WindowsProcedure(ref m);
            // errors is never cleared, so once anything has been logged every later Send throws as
            // well.
            if (errors.GetStringBuilder().Length > 0)
                throw new InvalidOperationException(msg + " failed: " + errors);
        }
        void Pointer(int x, int y) { Cursor.Position = F.Window.PointToScreen(new Point(x, y)); }
        public void Down(int x, int y) { Pointer(x, y); Send(WM.LeftButtonDown, 0, x, y); }
        public void Up(int x, int y) { Pointer(x, y); Send(WM.LeftButtonUp, 0, x, y); }
        public void Click(int x, int y) { Down(x, y); Up(x, y); }
        public void Click(Point p) { Click(p.X, p.Y); }
        public void Key(Keys key) { Send(WM.KeyDown, (int)key); }
        public void Move(int x, int y)
        {
            Pointer(x, y);
            Send(WM.MouseMove, 0, x, y);
            // The message alone does not reach App.OnMouseMove, which is hooked to the control's
            // MouseMove event, so Control.OnMouseMove is raised too.
            Call(F.Window, typeof(System.Windows.Forms.Control), "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
        }
        // The Form's Activated/Deactivate, which the framework turns into ActiveWindow/DeActiveWindow.
        public void RaiseFocus(bool active) { Call(F.WindowForm, typeof(Form), active ? "OnActivated" : "OnDeactivate", EventArgs.Empty); }

        // Welcome screen: open a combo box and click one of its rows; rows below the drop height
        // (the mode combo shows one) are scrolled to with the mouse wheel, as the framework's combo wants.
        public void Choose(int comboId, int index)
        {
            // Combo bounds are relative to the welcome dialog, so adding the dialog's location
            // gives client coordinates. Clicking 10 px inside, at half height, opens the list.
            Dialog d = (Dialog)Get(WindowManager.WelcomeWindow, "m_UIButton");
            var c = d.GetComboBox(comboId);
            Rectangle b = (Rectangle)Get(c, "bounds");
            b.Offset((Point)Get(d, "location"));
            Click(b.X + 10, b.Y + b.Height / 2);
            // At least one row is assumed visible. The wheel loops send one notch (±120 in
            // wParam's high word) at a time until firstRow <= index < firstRow + rows. The row is
            // then clicked below the box: with index 3, firstRow 2 and a row height of 20, that is
            // b.Bottom + 30.
            int row = (int)Get(c, "rowHeight"), rows = Math.Max(1, (int)Get(c, "dropHeight") / row);
            while (index >= (int)Get(c, "firstRow") + rows) Send(WM.MouseWheel, -120 << 16, b.X, b.Y);
            while (index < (int)Get(c, "firstRow")) Send(WM.MouseWheel, 120 << 16, b.X, b.Y);
            Click(b.X + 10, b.Bottom + (index - (int)Get(c, "firstRow")) * row + row / 2);
        }
        /// <summary>
        /// Clicks the welcome screen at (499, 150), then renders one frame so the playing window
        /// has been drawn once.
        /// </summary>
        public void Start() { Click(499, 150); Frame(); }

        // The playing window's state.
        public static GameWindow_Playing Playing { get { return WindowManager.PlayingWindow; } }
        /// <summary>
        /// These accessors read the current playing window's private fields by name, so they follow
        /// WindowManager.PlayingWindow as it is replaced.
        /// </summary>
        public static BlockManager Board { get { return (BlockManager)Get(Playing, "m_BlockManager"); } }
        public static TimeManager Clock(GameWindow w = null) { return (TimeManager)Get(w ?? Playing, "m_TimeManager"); }
        public static ScoreEvaluater Score { get { return (ScoreEvaluater)Get(Playing, "m_ScoreEvaluater"); } }
        /// <summary>
        /// Reads the text of static text id inside the Dialog held in the named field of window.
        /// </summary>
        public static string Text(object window, string dialog, int id) { return (string)Get(((Dialog)Get(window, dialog)).GetStaticText(id), "text"); }
        /// <summary>
        /// The board starts at (32, 73) with cells 48 wide and 47 high; adding half a cell gives
        /// the centre. Horizon 2 and Vertical 1 give (152, 143).
        /// </summary>
        public static Point Cell(BlockPosition b) { return new Point(32 + b.Horizon * 48 + 24, 73 + b.Vertical * 47 + 23); }
        /// <summary>
        /// Scans the 8×8 matrix row by row; BlockMatrix is indexed [vertical, horizontal] while
        /// BlockPosition takes (horizontal, vertical).
        /// </summary>
        public static BlockPosition[] Tiles()
        {
            return (from v in Enumerable.Range(0, 8) from h in Enumerable.Range(0, 8)
                    where Board.BlockMatrix[v, h].BlockStatus == Status.ENTITY select new BlockPosition(h, v)).ToArray();
        }
        public static int Value(BlockPosition b) { return Board.BlockMatrix[b.Vertical, b.Horizon].ComparedValue; }
        /// <summary>
        /// Gives 64 comma-joined values, with -1 for a cell that holds no tile, so comparing two
        /// snapshots reveals any removal or move.
        /// </summary>
        public static string Layout()
        {
            return string.Join(",", from v in Enumerable.Range(0, 8) from h in Enumerable.Range(0, 8) let b = Board.BlockMatrix[v, h]
                                    select b.BlockStatus == Status.ENTITY ? b.ComparedValue : -1);
        }
        // Takes pairs off the board (no clicks) until one pair is left.
        public static void ClearToLastPair()
        {
            // Each pass either shuffles a deadlocked board or removes the hinted pair straight
            // through BlockManager, bypassing clicks and scoring. From 64 tiles, taking two at a
            // time, it stops with exactly two.
            while (Tiles().Length > 2)
            {
                if (Board.Deadlock()) Board.Shuffle();
                else Board.EliminateTwoBlock(Board.HintBlockPair[0], Board.HintBlockPair[1]);
            }
        }
    }
}
