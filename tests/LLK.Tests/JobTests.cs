/*
 * Checks the game's jobs end to end, one test each. Every test builds a fresh GameDriver through
 * Drive, which disposes the previous one. It then plays with clicks at fixed client coordinates,
 * keys and frames, and checks WindowManager's static state, private fields read by name and
 * rendered pixels. Clocks and the help opener run on their own, so the tests that depend on them
 * sleep or poll instead of sending frames.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.MSRA.MS2.LLK.Data;
using Microsoft.MSRA.MS2.LLK.Logic;
using Microsoft.MSRA.MS2.LLK.UI;
using Microsoft.Samples.DirectX.UtilityToolkit;
using Xunit;
using static LLK.Tests.GameDriver;
using Settings = Microsoft.MSRA.MS2.LLK.Properties.Settings;

namespace LLK.Tests
{
    // One test per job of DESIGN.md, each through LLKFramework as Main joins it (see GameDriver).
    public class JobTests : IDisposable
    {
        // Welcome combo ids, toolbar button ids, and client points of buttons.
        const int ModeCombo = 0, LevelCombo = 1, SchemeCombo = 2, PackageCombo = 3, HintButton = 9, ShuffleButton = 10;
        /// <summary>
        /// Client coordinates: the hint button on the playing toolbar, Main menu on the end window,
        /// and Continue on the mission-complete window.
        /// </summary>
        static readonly Point HintButtonAt = new Point(260, 42), MainMenuAt = new Point(100, 77), ContinueAt = new Point(85, 57);

        GameDriver d;
        /// <summary>
        /// Disposing first restores the folder and static state before the next driver copies
        /// packages and clears WindowManager. Job12 relies on this to start a second game within
        /// one test.
        /// </summary>
        GameDriver Drive(params string[] extraPackages) { d?.Dispose(); return d = new GameDriver(extraPackages); }
        public void Dispose() { d?.Dispose(); }

        static GameMode Game { get { return WindowManager.GameMode; } }
        static int Remaining() { return Clock().GetRemainingTime(); }
        static void Shows(GameWindow window, GAME_MODE mode)
        {
            Assert.Same(window, WindowManager.ActiveWindow);
            Assert.Equal(mode, Game.Mode);
        }
        // Tile centres on the diagonal: several pictures while the board shows, one colour when hidden.
        int BoardColours() { return Enumerable.Range(0, 8).Select(i => d.Pixel(56 + i * 48, 96 + i * 47)).Distinct().Count(); }

        [Fact]
        public void Job01_Start_CreatesWindowAndDevice_WelcomeRendersAFrame()
        {
            Drive();
            Form form = d.F.WindowForm;
            Assert.Equal(new object[] { "Contoso Link-up", FormBorderStyle.None, new Size(640, 480) }, new object[] { form.Text, form.FormBorderStyle, form.ClientSize });
            Assert.NotNull(d.F.Device);
            Assert.Same(WindowManager.WelcomeWindow, WindowManager.ActiveWindow);
            d.Frame();
            // A 16×12 grid at 40 px spacing, 20 px in from the edges, gives 192 samples spread
            // over the whole 640×480 client area.
            int[] samples = (from x in Enumerable.Range(0, 16) from y in Enumerable.Range(0, 12) select d.Pixel(x * 40 + 20, y * 40 + 20).ToArgb()).Distinct().ToArray();
            Assert.True(samples.Length > 2, "the welcome screen, its controls and the frame are drawn");
            Assert.DoesNotContain(Color.FromArgb(255, 0x2D, 0x32, 0xAA).ToArgb(), samples);   // the clear colour
        }

        [Fact]
        public void Job02_WelcomeChoicesAndStart_OpenTheBoardOfThatLevelWithThoseSettings()
        {
            // The extra "Zeta" package gives the package combo a second entry to choose.
            Drive("Zeta");
            d.Choose(ModeCombo, 1);      // mission
            d.Choose(LevelCombo, 2);     // difficult: level 3
            d.Choose(SchemeCombo, 3);    // stone: background 4
            d.Choose(PackageCombo, 1);   // "Zeta" (names are sorted)
            d.Start();
            GameConfig c = WindowManager.Config;
            // Combo indexes become config values one higher for level and scheme (2 gives level 3,
            // 3 gives background 4). MoveDirect 1 is the first mission direction that Job09 counts
            // from.
            Assert.Equal(new[] { 1, 3, 4, 1, 1 }, new[] { c.Mode, c.Level, c.UIScheme, c.ImagePackage, c.MoveDirect });
            Shows(Playing, GAME_MODE.GAME_PLAYING);
            Assert.Equal(64, Tiles().Length);
            Assert.Equal(20, Tiles().Select(Value).Distinct().Count());   // level 3 deals 20 pictures
            // TotalTime is in milliseconds: 3 minutes is 180000.
            Assert.Equal(180000, (int)Get(Clock(), "TotalTime"));          // and gives 3 minutes
            Assert.EndsWith("Zeta", (string)Get(Get(Playing, "m_dataFacade"), "m_packagePath"));
        }

        [Fact]
        public void Job03_LinkingEqualLinkableTiles_RemovesThemAndScores_APairThatDoesNotLinkStays()
        {
            Drive().Start();
            // Copied so the positions stay fixed whatever the board later does with its hint
            // array.
            BlockPosition[] pair = Board.HintBlockPair.ToArray();   // a linkable pair, as Hint shows it
            int value = Value(pair[0]), ofValue = Tiles().Count(t => Value(t) == value);
            d.Click(Cell(pair[0]));
            d.Click(Cell(pair[1]));
            // Removing the pair leaves 64 - 2 = 62 tiles.
            Assert.Equal(62, Tiles().Length);
            Assert.Equal(ofValue - 2, Tiles().Count(t => Value(t) == value));
            Assert.True(Score.Score > 0);
            Assert.Equal(Score.Score.ToString(), Text(Playing, "m_UIText", 7));
            float score = Score.Score;
            string layout = Layout();
            // Tiles with different pictures never link, so after both clicks the layout and the
            // score must be exactly as before.
            BlockPosition a = Tiles()[0], b = Tiles().First(t => Value(t) != Value(a));
            d.Click(Cell(a));
            d.Click(Cell(b));
            Assert.Equal(layout, Layout());
            Assert.Equal(score, Score.Score);
        }

        [Fact]
        public void Job04_Hint_ShowsALinkablePairForAPointAndAHint_NoneLeftDoesNothing()
        {
            Drive().Start();   // level 2: two hints
            // Starting from 10 makes each hint's one-point cost visible: 10, then 9, then 8.
            Score.Score = 10;
            BlockPosition[] hint = Board.HintBlockPair;
            Point at = Cell(hint[0]);
            // The pixel is read after a frame, so it shows the tile as drawn without a hint.
            d.Frame();
            Color before = d.Pixel(at.X, at.Y);
            d.Click(HintButtonAt);
            // 0.2 s stays inside the 0.6 s a hint is shown, so the frame around the tile is still
            // drawn.
            d.Frame(0.2f);
            Assert.True(Board.IsLinkBlock(hint[0], hint[1]));
            Assert.NotEqual(before, d.Pixel(at.X, at.Y));   // drawn framed
            Assert.Equal(new[] { 9f, 1f }, new[] { Score.Score, Game.HintNumber });
            d.Key(Keys.F6);
            d.Frame(1f);   // a hint shows for 0.6 s
            Assert.Equal(new[] { 8f, 0f }, new[] { Score.Score, Game.HintNumber });
            // With no hints left, F6 changes neither the score nor the count, and after the 1 s
            // frame no hint time remains.
            d.Key(Keys.F6);
            Assert.Equal(new[] { 8f, 0f }, new[] { Score.Score, Game.HintNumber });
            Assert.True((float)Get(Playing, "m_HintTime") <= 0);
        }

        [Fact]
        public void Job05_Shuffle_KeepsTheTilesButMovesThem_CostsFivePointsAndAShuffle()
        {
            Drive().Start();   // level 2: two shuffles
            Score.Score = 20;
            // Sorted values compare the pictures as a multiset, so only their positions may
            // change.
            int[] values = Tiles().Select(Value).OrderBy(v => v).ToArray();
            string layout = Layout();
            d.Key(Keys.F7);
            Assert.Equal(values, Tiles().Select(Value).OrderBy(v => v).ToArray());
            Assert.NotEqual(layout, Layout());
            // Starting from 20, one shuffle leaves 20 - 5 = 15 points and one of the two shuffles.
            Assert.Equal(new[] { 15f, 1f }, new[] { Score.Score, Game.ShuffleNumber });
        }

        [Fact]
        public void Job06_Pause_HidesTheBoardStopsTheClockDisablesHintAndShuffle_ResumeUndoesIt()
        {
            Drive().Start();
            Dialog toolbar = (Dialog)Get(Playing, "m_UIToolBarButton");
            // The first F4 pauses and the second resumes; the same checks run with the expected
            // values flipped.
            foreach (bool paused in new[] { true, false })
            {
                d.Key(Keys.F4);
                d.Frame();
                Assert.Equal(paused ? GAME_MODE.GAME_PAUSE : GAME_MODE.GAME_PLAYING, Game.Mode);
                Assert.Equal(!paused, toolbar.GetButton(HintButton).IsEnabled);
                Assert.Equal(!paused, toolbar.GetButton(ShuffleButton).IsEnabled);
                // The diagonal points are the cells at (i, i); i = 1 gives (104, 143). A paused
                // board shows the same colour at all eight.
                Assert.Equal(paused, BoardColours() == 1);
                int left = Remaining();
                Thread.Sleep(350);   // the clock ticks every 100 ms
                Assert.Equal(paused, Remaining() == left);
            }
        }

        [Fact]
        public void Job07_OptionsPanel_MenuPausesAndOpensIt_SlidersSetVolumes_RestartBackAndQuitCloseIt()
        {
            Drive().Start();
            d.Key(Keys.F3);
            d.Frame();
            Assert.True(Game.OptionsUp);
            Assert.Equal(GAME_MODE.GAME_PAUSE, Game.Mode);
            // Panel dialog at (140,134): music slider at y 139..169, effects at 184..214, x 260..475.
            d.Down(270, 154); d.Move(450, 154); d.Up(450, 154);
            d.Down(450, 199); d.Move(262, 199); d.Up(262, 199);
            Assert.InRange(Game.MusicVolume, 85, 100);
            Assert.InRange(Game.EffectsVolume, 0, 10);
            string layout = Layout();
            // A non-zero score makes Restart's reset to 0 visible, and the saved layout shows a
            // fresh deal.
            Score.Score = 7;
            d.Click(320, 254);   // Restart
            Assert.False(Game.OptionsUp);
            Shows(Playing, GAME_MODE.GAME_PLAYING);
            Assert.NotEqual(layout, Layout());
            Assert.Equal(0, Score.Score);
            d.Key(Keys.F3);
            d.Click(220, 299);   // Back to game
            Assert.False(Game.OptionsUp);
            Shows(Playing, GAME_MODE.GAME_PLAYING);
            d.Key(Keys.F3);
            d.Click(420, 299);   // Quit
            Assert.False(Game.OptionsUp);
            Shows(WindowManager.WelcomeWindow, GAME_MODE.GAME_WAITING);
        }

        [Fact]
        public void Job08_TimeRunsOut_EndScreenShowsScoreRankAndTopList_MainMenuReturnsToWelcome()
        {
            Drive();
            // Two earlier scores, 500 and 50, put 123 in second place, and the top list reads 500,
            // 123, 50.
            ScoreManager.Init(0);
            ScoreManager.SubmitScore(500);
            ScoreManager.SubmitScore(50);
            d.Start();
            // After this score is set, the loop pins the remaining time at 100 ms and waits up to
            // 40 × 50 ms = 2 s for the clock's own timer to open the end window.
            Score.Score = 123;
            for (int i = 0; i < 40 && WindowManager.ActiveWindow != WindowManager.EndWindow; i++)
            {
                if (Remaining() > 100) Set(Clock(), "m_RemainingTime", 100);   // the clock's next tick ends the game
                Thread.Sleep(50);
            }
            GameWindow end = WindowManager.EndWindow;
            Assert.Same(end, WindowManager.ActiveWindow);
            d.Frame();
            Assert.Equal("Leisure mode\nYour score: 123    Rank: 2", Text(end, "m_ScoreTextPanel", 2));
            Assert.Equal("No. 1\nNo. 2\nNo. 3\n", Text(end, "m_ScoreListPanel", 4));
            // The score column of the top list is one of static texts 5 or 6, so either may hold
            // it.
            Assert.Contains("500\n123\n50\n", new[] { 5, 6 }.Select(id => Text(end, "m_ScoreListPanel", id)));
            // The score file lands in d.Dir because WorkDir made that folder the current
            // directory.
            Assert.True(File.Exists(Path.Combine(d.Dir, "LeisureScores.xml")));
            d.Click(MainMenuAt);
            Shows(WindowManager.WelcomeWindow, GAME_MODE.GAME_WAITING);
        }

        [Fact]
        public void Job08_TheClockOfAReplacedGame_DoesNotEndTheNextGame()
        {
            Drive().Start();
            GameWindow_Playing first = Playing;
            d.Key(Keys.F3);
            d.Click(420, 299);   // Quit
            // The quit game's clock is set to end within 100 ms. If its timer still reached the
            // new game, the 400 ms sleep would see that game finish.
            Set(Clock(first), "m_RemainingTime", 100);
            d.Choose(LevelCombo, 0);
            d.Start();
            Assert.NotSame(first, Playing);
            Thread.Sleep(400);
            Shows(Playing, GAME_MODE.GAME_PLAYING);
        }

        [Fact]
        public void Job09_MissionMode_ClearedBoardsOpenMissionComplete_ContinuePlaysTheNextDirection_SixthEnds()
        {
            Drive().Choose(ModeCombo, 1);
            d.Start();
            // Accumulates the mission scores, to compare against TotalScores after each mission.
            int total = 0;
            for (int mission = 1; mission <= 6; mission++)
            {
                // Each mission plays the next direction: mission n has MoveDirect n.
                Assert.Equal(mission, WindowManager.Config.MoveDirect);
                // The board is emptied without clicks down to one pair, whose two clicks then
                // finish the mission through the normal path.
                ClearToLastPair();
                BlockPosition[] last = Tiles();
                d.Click(Cell(last[0]));
                d.Click(Cell(last[1]));
                if (mission == 6) break;
                GameWindow done = WindowManager.EndMissionWindow;
                Assert.Same(done, WindowManager.ActiveWindow);
                Assert.True(Game.LastMissionScore > 0);
                // C# evaluates arguments left to right, so the expected value uses the old total
                // before total is updated. With total 0 and a mission score of 40, TotalScores
                // must be 40, and total becomes 40.
                Assert.Equal(total + Game.LastMissionScore, total = Game.TotalScores);
                Assert.Equal("Mission " + mission + " complete!", Text(done, "m_UIButton", 8));
                Assert.Equal("Mission score: " + Game.LastMissionScore + "\n\nTotal score: " + total, Text(done, "m_UIButton", 2));
                d.Frame();
                d.Click(ContinueAt);
                Shows(Playing, GAME_MODE.GAME_PLAYING);
                Assert.Equal(64, Tiles().Length);
            }
            Assert.Equal(GAME_MODE.GAME_FINISH, Game.Mode);
            d.Frame();   // the game plays its finish sound (1.5 s), then ends
            Assert.Same(WindowManager.EndWindow, WindowManager.ActiveWindow);
            Assert.StartsWith("Mission mode", Text(WindowManager.EndWindow, "m_ScoreTextPanel", 2));
            Assert.True(File.Exists(Path.Combine(d.Dir, "MissionScores.xml")));
        }

        [Fact]
        public void Job10_WindowFrame_QuestionMarkOpensHelp_DraggingTheTopStripMovesIt_MinusMinimisesIt_XClosesIt()
        {
            Form form = Drive().F.WindowForm;
            // "?" hands Help.html beside LLK.exe to the desktop's opener: here one that writes down its argument.
            string opener = Path.Combine(d.Dir, "xdg-open"), opened = Path.Combine(d.Dir, "opened"), path = Environment.GetEnvironmentVariable("PATH");
            // The script writes its first argument into opened. Putting Dir first on PATH makes it
            // the xdg-open that is found.
            File.WriteAllText(opener, "#!/bin/sh\nprintf %s \"$1\" > " + opened + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + opener).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", d.Dir + ":" + path);
            try
            {
                d.Click(580, 17);
                // The opener runs as a separate process, so the test waits up to 50 × 100 ms = 5 s
                // for a non-empty file. PATH is restored in finally even if the click throws.
                for (int i = 0; i < 50 && !(File.Exists(opened) && new FileInfo(opened).Length > 0); i++) Thread.Sleep(100);
            }
            finally { Environment.SetEnvironmentVariable("PATH", path); }
            // The opener must receive the full path of Help.html in the directory of the game's
            // assembly.
            Assert.Equal(Path.Combine(Path.GetDirectoryName(typeof(GameWindow).Assembly.Location), "Help.html"), File.ReadAllText(opened));
            Point at = form.Location;
            // Dragging the top strip from (200, 10) to (230, 25) must move the form by exactly
            // (30, 15).
            d.Down(200, 10); d.Move(230, 25); d.Up(230, 25);
            Assert.Equal(new Point(at.X + 30, at.Y + 15), form.Location);
            d.Click(600, 17);   // "-"
            // Without a window manager (Xvfb) X never iconifies the window and Mono reports
            // Normal; Mono keeps the state asked for in Form.window_state.
            FieldInfo asked = typeof(Form).GetField("window_state", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(FormWindowState.Minimized, asked != null ? asked.GetValue(form) : form.WindowState);
            // The flag is set only if clicking "X" actually closes the form.
            bool closed = false;
            form.FormClosed += delegate { closed = true; };
            d.Click(620, 17);   // "X"
            Assert.True(closed);
        }

        [Fact]
        public void Job11_LosingFocusPausesARunningGame_GettingItBackResumes_APlayerPauseStays()
        {
            Drive().Start();
            // Losing focus pauses a running game and regaining it resumes. After the player's own
            // F4 pause, a focus round trip must leave the game paused.
            d.RaiseFocus(false);
            Assert.Equal(GAME_MODE.GAME_PAUSE, Game.Mode);
            d.RaiseFocus(true);
            Assert.Equal(GAME_MODE.GAME_PLAYING, Game.Mode);
            d.Key(Keys.F4);
            d.RaiseFocus(false);
            d.RaiseFocus(true);
            Assert.Equal(GAME_MODE.GAME_PAUSE, Game.Mode);
        }

        [Fact]
        public void Job12_SettingsSavedOnExit_AreReadBackAtTheNextStart()
        {
            try
            {
                Drive().Choose(ModeCombo, 1);
                d.Choose(LevelCombo, 3);
                d.Choose(SchemeCombo, 2);
                d.Start();
                // Volumes are set directly on the game, since only their saving and reading back
                // are under test here.
                Game.MusicVolume = 33;
                Game.EffectsVolume = 77;
                WindowManager.SaveSettings();   // as Main does after its loop
                // The file lands under SettingsDir because GameDriver's static constructor fixed
                // the settings location there.
                Assert.NotEmpty(Directory.GetFiles(SettingsDir, "user.config", SearchOption.AllDirectories));
                Settings.Default.Reload();      // forget what is in memory: read the file
                // Disposes the first driver and starts a new game, which reads its configuration
                // from the reloaded settings.
                Drive();
                GameConfig c = WindowManager.Config;
                // Expected values: mode 1, level 4 (index 3), scheme 3 (index 2), and package 0,
                // the default and only package here.
                Assert.Equal(new[] { 1, 4, 3, 0, 33, 77 }, new[] { c.Mode, c.Level, c.UIScheme, c.ImagePackage, Game.MusicVolume, Game.EffectsVolume });
                Dialog welcome = (Dialog)Get(WindowManager.WelcomeWindow, "m_UIButton");
                // The welcome combos must show the restored values as their selected data, not
                // just hold them in the config.
                Assert.Equal(new object[] { 1, 4, 3 }, new[] { ModeCombo, LevelCombo, SchemeCombo }.Select(id => welcome.GetComboBox(id).GetSelectedData()));
            }
            finally
            {
                // Resetting and deleting the settings folder keep later tests starting from
                // default settings.
                Settings.Default.Reset();
                if (Directory.Exists(SettingsDir)) Directory.Delete(SettingsDir, true);
            }
        }

        [Fact]
        public void Job13_PicturePackages_CreateSaveLoadListRemove_DataFacadeLoadsByIndexAndFallsBack()
        {
            // Only the folder is needed: packages are managed without any game window or device.
            using (new WorkDir())
            {
                string def = PackageSetting.DefaultPackageName, root = Path.GetFullPath(PackageSetting.PackagePath);
                Assert.Equal(new[] { def }, PicPackageManager.GetAllPackageName());
                Assert.True(PicPackageManager.CreateEmptyPackage("Amber"));
                // Creating a package whose name already exists returns false.
                Assert.False(PicPackageManager.CreateEmptyPackage("Amber"));
                Assert.Equal(0, PicPackageManager.LoadPackage("Amber").Count);
                PicPackage package = PicPackageManager.LoadPackage(def);
                int all = package.Count;
                package.PicEntities.RemoveAt(0);
                // With the first entry removed, "Amber" holds one picture fewer than the default
                // package.
                Assert.True(PicPackageManager.SavePackage(package, "Amber"));
                Assert.Equal(all - 1, PicPackageManager.LoadPackage("Amber").Count);
                DataFacade data = new DataFacade();
                // Package names are listed with "Amber" ahead of the default, which gives the
                // indexes 0 and 1 used below.
                Assert.Equal(new[] { "Amber", def }, data.GetAllPackageName());
                data.LoadPackage(0);
                Assert.Equal(all - 1, data.Count);
                // After the first entry is removed, entry 0 is the default package's second
                // picture, with its icon path resolved under Amber.
                Assert.Equal(Path.Combine(root, "Amber", "Icons", "02.png"), data.GetEntity(0).IconPath);
                data.LoadPackage(2);   // no such index: the default package
                Assert.Equal(all, data.Count);
                Assert.Equal(Path.Combine(root, def, "Icons", "01.png"), data.GetEntity(0).IconPath);
                // After removal, only the default package is listed again.
                Assert.True(PicPackageManager.RemovePackage("Amber"));
                Assert.Equal(new[] { def }, PicPackageManager.GetAllPackageName());
            }
        }
    }
}
