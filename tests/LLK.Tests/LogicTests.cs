/*
 * Exercises the tile-matching game logic and its scoring, timing, level and sound helpers through
 * their public methods, reading and writing private fields by reflection where no public member
 * exists. Board builds an 8-by-8 BlockManager from a compact text layout and fills its private
 * lookup fields to match the grid, and Render turns the grid back into the same text form. Tests
 * then call BlockManager methods in game order (link check, eliminate, refresh, deadlock) and
 * compare the rendered grid and the lookup dictionary against expectations. Tests that touch the
 * static WindowManager.GameMode reset it to null afterwards so other tests don't see a changed
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.MSRA.MS2.LLK.Logic;
using Microsoft.MSRA.MS2.LLK.UI;
using Xunit;

namespace LLK.Tests
{
    public class LogicTests
    {
        /// <summary>
        /// GetField returns null for a misspelled or non-instance field, so a wrong name in Get or
        /// Set throws NullReferenceException rather than failing an assertion.
        /// </summary>
        const BindingFlags Priv = BindingFlags.NonPublic | BindingFlags.Instance;
        static object Get(object o, string f) => o.GetType().GetField(f, Priv).GetValue(o);
        static void Set(object o, string f, object v) => o.GetType().GetField(f, Priv).SetValue(o, v);
        static BlockPosition P(int x, int y) => new BlockPosition(x, y);

        // Rows separated by '/', '.' = blank, any other char is a tile whose value is the char.
        static BlockManager Board(string layout)
        {
            // Missing rows or short rows are padded with blanks, so the layout only needs to spell
            // out up to the last tile; every one of the 64 cells gets a fresh Block.
            var bm = new BlockManager();
            var rows = layout.Split('/');
            var dict = new Dictionary<int, List<BlockPosition>>();
            var values = new List<int>();
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++)
                {
                    char c = y < rows.Length && x < rows[y].Length ? rows[y][x] : '.';
                    // The character itself becomes both ComparedValue and ImageID, so 'A' is
                    // stored as 65 and tiles match exactly when their characters match.
                    bm.BlockMatrix[y, x] = new Block { BlockStatus = c == '.' ? Status.BLANK : Status.ENTITY, ComparedValue = c, ImageID = c };
                    if (c == '.') continue;
                    // Values are recorded in first-seen order, scanning row by row from the
                    // top-left.
                    if (!dict.ContainsKey(c)) { dict[c] = new List<BlockPosition>(); values.Add(c); }
                    dict[c].Add(P(x, y));
                }
            // These private fields are set by hand so the dictionary of positions per value and
            // the value list agree with the matrix just built, and the game starts not completed.
            Set(bm, "m_BlockDictionary", dict);
            Set(bm, "m_ComparedValueList", values);
            Set(bm, "m_IsGameCompleted", false);
            return bm;
        }

        /// <summary>
        /// Trailing blanks in each row and trailing empty rows are trimmed, so a fully cleared
        /// board renders as the empty string.
        /// </summary>
        static string Render(BlockManager bm) => string.Join("/", Enumerable.Range(0, 8).Select(y => new string(
            Enumerable.Range(0, 8).Select(x => bm.BlockMatrix[y, x].BlockStatus == Status.BLANK ? '.' : (char)bm.BlockMatrix[y, x].ComparedValue).ToArray()).TrimEnd('.'))).TrimEnd('/');

        /// <summary>
        /// Index by the link path entry's Type as an integer, so these labels must follow the order
        /// of that type's values for the expected strings to hold.
        /// </summary>
        static readonly string[] Kind = { "H", "V", "TL", "TR", "BL", "BR" };

        [Theory]
        [InlineData("///XA..AX", 1, 3, 4, 3, "3,3H 2,3H")]                        // straight
        [InlineData("/.A//....A", 1, 1, 4, 3, "1,2V 3,3H 2,3H 1,3BL")]            // one turn
        [InlineData("/.A..X//.X..A", 1, 1, 4, 3, "3,2H 2,2H 1,2BL 4,2TR")]        // two turns (Z) inside
        [InlineData("AXXA/XXXX", 0, 0, 3, 0, "2,-1H 1,-1H 0,-1TL 3,-1TR")]        // through row -1
        [InlineData("//////XXXX/AXXA", 0, 7, 3, 7, "2,8H 1,8H 0,8BL 3,8BR")]      // through row 8
        [InlineData("XXXXX/XAXAX/XXXXX", 1, 1, 3, 1, null)]                       // walled in
        [InlineData("AB", 0, 0, 1, 0, null)]                                      // different values
        public void IsLinkBlock_FindsPathAndGetLinkPathDrawsIt(string layout, int x1, int y1, int x2, int y2, string path)
        {
            var bm = Board(layout);
            // Path strings list "x,y" plus kind for each cell the link passes through, excluding
            // the two tiles; rows -1 and 8 show the path may run just outside the grid.
            Assert.Equal(path != null, bm.IsLinkBlock(P(x1, y1), P(x2, y2)));
            if (path != null)
                Assert.Equal(path, string.Join(" ", bm.GetLinkPath().Select(p => $"{p.Position.Horizon},{p.Position.Vertical}{Kind[(int)p.Type]}")));
        }

        [Fact]
        public void Deadlock_TrueWithoutLinkablePair_ElseFalseWithHint()
        {
            // A sits at (0,0) and (1,1) with B on the other diagonal, so any route between a pair
            // needs three turns and none can link. Adding C at (0,2) and (2,2) gives a straight
            // link through the blank (1,2), which becomes the hint.
            Assert.True(Board("AB/BA").Deadlock());
            var bm = Board("AB/BA/C.C");
            Assert.False(bm.Deadlock());
            Assert.Equal(new[] { "0,2", "2,2" }, bm.HintBlockPair.Select(p => $"{p.Horizon},{p.Vertical}"));
        }

        // Two values of four cells each: draws empty one value's list before the other's.
        [Fact]
        public void Shuffle_TwoValuesLeft_KeepsEveryCellFiledUnderItsValue()
        {
            var bm = Board("AAAA/BBBB");
            // Repeated because shuffling is expected to vary between calls; each round checks that
            // both values still own four cells and that each recorded position holds that value.
            for (int i = 0; i < 20; i++)
            {
                bm.Shuffle();
                var dict = (Dictionary<int, List<BlockPosition>>)Get(bm, "m_BlockDictionary");
                Assert.Equal(new[] { 4, 4 }, dict.Values.Select(l => l.Count));
                foreach (var kv in dict)
                    foreach (var p in kv.Value)
                        Assert.Equal(kv.Key, bm.BlockMatrix[p.Vertical, p.Horizon].ComparedValue);
            }
        }

        [Fact]
        public void EliminateTwoBlock_BlanksCells_LastPairCompletesGame()
        {
            var bm = Board("A..A/BB");
            bm.EliminateTwoBlock(P(0, 0), P(3, 0));
            Assert.Equal("/BB", Render(bm));
            Assert.False(bm.Deadlock());
            Assert.False(bm.IsGameCompleted);
            // Only the B pair on row 1 remains, so the hint must point there.
            Assert.Equal(1, bm.HintBlockPair[0].Vertical);

            bm.EliminateTwoBlock(P(0, 1), P(1, 1));
            Assert.Equal("", Render(bm));
            // With no tiles left Deadlock reports false, the game is flagged complete and the hint
            // is cleared.
            Assert.False(bm.Deadlock());
            Assert.True(bm.IsGameCompleted);
            Assert.Null(bm.HintBlockPair[0]);
        }

        // Row pair Z at (1,1),(3,1); column pair Y at (6,1),(6,3), given lower cell first.
        [Theory]
        [InlineData(1, 1, 1, 3, 1, ".P.Q..D/A.B.C.Y/.R.S..E/......Y/......F//....KK")]   // stays
        [InlineData(2, 1, 1, 3, 1, ".P.Q..D/ARBSC.Y/......E/......Y/......F//....KK")]   // up: blanks to row 7
        [InlineData(3, 1, 1, 3, 1, "......D/APBQC.Y/.R.S..E/......Y/......F//....KK")]   // down: blanks to row 0
        [InlineData(4, 1, 1, 3, 1, ".P.Q..D/ABC.Y/.R.S..E/......Y/......F//....KK")]     // left: to columns 6, 7
        [InlineData(5, 1, 1, 3, 1, ".P.Q..D/..ABC.Y/.R.S..E/......Y/......F//....KK")]   // right: to columns 0, 1
        [InlineData(6, 1, 1, 3, 1, ".P.Q..D/.ABC.Y/.R.S..E/......Y/......F//....KK")]    // center: to columns 0, 7
        [InlineData(2, 6, 3, 6, 1, ".P.Q..D/AZBZC.E/.R.S..F////....KK")]                 // up, same column: rows 6, 7
        [InlineData(6, 6, 3, 6, 1, ".P.Q/AZBZC.D/.R.S..E/......F///....KK")]             // center, same column: rows 0, 4
        public void RefreshBlockAfterElimination_SlidesTilesIntoGap(int direction, int x1, int y1, int x2, int y2, string expected)
        {
            // Direction 1 leaves tiles in place; the other directions slide the remaining tiles of
            // the affected row or column toward the gap as noted on each case.
            var bm = Board(".P.Q..D/AZBZC.Y/.R.S..E/......Y/......F//....KK");
            bm.EliminateTwoBlock(P(x1, y1), P(x2, y2));
            bm.RefreshBlockAfterElimination(direction, P(x1, y1), P(x2, y2));
            Assert.Equal(expected, Render(bm));
            var dict = (Dictionary<int, List<BlockPosition>>)Get(bm, "m_BlockDictionary");
            // The dictionary must track tiles after they slide: its total count equals the tiles
            // shown and each stored position holds its own value.
            Assert.Equal(expected.Count(c => c != '.' && c != '/'), dict.Values.Sum(l => l.Count));
            foreach (var kv in dict)
                foreach (var p in kv.Value)
                    Assert.Equal(kv.Key, bm.BlockMatrix[p.Vertical, p.Horizon].ComparedValue);
        }

        [Fact]
        public void ScoreEvaluater_LinkScalesWithHitsAndLevel_TimeAddsBonus()
        {
            var se = new ScoreEvaluater();
            se.SetLevelFactor(3);
            Assert.Equal(12, se.GetScoreAfterLink(2));    // (2 + 1) * 4
            se.SetLevelFactor(1);
            // Return values are running totals: 13 is the earlier 12 plus 1 for zero hits at level
            // 1.
            Assert.Equal(13, se.GetScoreAfterLink(0));
            // 33 is 13 plus 20 for ten seconds.
            Assert.Equal(33, se.GetScoreElapsedTime(10)); // 2 per second at level 1
        }

        [Fact]
        public void ScoreEvaluater_HintAndShufflePenaltiesStopAtZero()
        {
            var se = new ScoreEvaluater { Score = 7 };
            // A hint costs 1 (7 to 6) and a reshuffle 5 (6 to 1); further penalties clamp at 0
            // instead of going negative.
            Assert.Equal(6, se.GetScoreAfterHint());
            Assert.Equal(1, se.GetScoreAfterReShuffle());
            Assert.Equal(0, se.GetScoreAfterReShuffle());
            Assert.Equal(0, se.GetScoreAfterHint());
        }

        [Fact]
        public void HitsCounter_GrowsWithin2000ms_ResetsAfterAndOnClear()
        {
            var hc = new HitsCounter();
            // Arguments are the current and previous times in milliseconds; the first call gives
            // 0, each later gap of at most 2000 raises the count by one, a 2500 gap resets to 0,
            // and ClearHits resets it regardless of the gap.
            Assert.Equal(0, hc.GetHitsCount(1000, 0));
            Assert.Equal(1, hc.GetHitsCount(2500, 1000));
            Assert.Equal(2, hc.GetHitsCount(4500, 2500));  // exactly 2000 still counts
            Assert.Equal(0, hc.GetHitsCount(7000, 4500));
            Assert.Equal(1, hc.GetHitsCount(7100, 7000));
            hc.ClearHits();
            Assert.Equal(0, hc.GetHitsCount(7200, 7100));
        }

        [Theory]
        [InlineData(150000, 0.5f)]
        [InlineData(-5, 0f)]
        [InlineData(400000, 1f)]
        public void TimeManager_RemainingTimeRate(int remaining, float rate)
        {
            using (var tm = new TimeManager())
            {
                // The rate is remaining over total: 150000 of 300000 gives 0.5, and values below
                // zero or above the total clamp to 0 and 1.
                Set(tm, "TotalTime", 300000);
                Set(tm, "m_RemainingTime", remaining);
                Assert.Equal(rate, tm.GetRemainingTimeRate());
            }
        }

        [Fact]
        public void TimeManager_CountsDownOnlyWhilePlaying_RaisesTimeCompleteAtZero()
        {
            var done = new ManualResetEventSlim();
            var tm = new TimeManager();
            try
            {
                // GameMode is dereferenced right after being set to null, so the test depends on
                // the getter supplying a fresh instance.
                WindowManager.GameMode = null;
                WindowManager.GameMode.Mode = GAME_MODE.GAME_WAITING;
                tm.TimeComplete += () => done.Set();
                tm.Initialize(1);
                Set(tm, "m_RemainingTime", 100);
                // While the mode is waiting, 350 ms pass with the remaining time unchanged,
                // proving the countdown is paused.
                Thread.Sleep(350);
                Assert.Equal(100, tm.GetRemainingTime());
                Assert.False(done.IsSet);

                WindowManager.GameMode.Mode = GAME_MODE.GAME_PLAYING;
                // Once playing, the 100 ms left run out within 500 ms, the remaining time stops at
                // 0 and TimeComplete fires.
                Assert.True(done.Wait(500));
                Assert.Equal(0, tm.GetRemainingTime());
            }
            finally
            {
                tm.Stop();
                tm.Dispose();
                WindowManager.GameMode = null;
            }
        }

        [Fact]
        public void GameLevel_HintAndShuffleNumbersFallWithLevel()
        {
            int[] levels = { 1, 2, 3, 4 };
            // Levels 1 to 4 halve the allowance from 4 down to 1, then give none at level 4.
            Assert.Equal(new[] { 4, 2, 1, 0 }, levels.Select(GameLevel.GetHintNumber));
            Assert.Equal(new[] { 4, 2, 1, 0 }, levels.Select(GameLevel.GetShuffleNumber));
        }

        [Fact]
        public void MissionManager_SixMissionsPerLevel_FourLevels()
        {
            var mm = new MissionManager();
            // Missions start at 1, so five increments reach 6 and a sixth is refused; addLevel
            // resets the mission to 1 and levels stop at 4.
            for (int i = 2; i <= 6; i++) Assert.True(mm.addMission());
            Assert.False(mm.addMission());
            Assert.Equal(6, mm.CrtMission);

            for (int i = 2; i <= 4; i++) Assert.True(mm.addLevel());
            Assert.Equal(1, mm.CrtMission);
            Assert.False(mm.addLevel());
            Assert.Equal(4, mm.CrtLevel);
        }

        [Theory]
        [InlineData(50, -602, 50)]
        [InlineData(0, -9600, 0)]
        public void VocalSoundControl_EffectsVolumeInHundredthsOfDecibel(int percent, int millibel, int back)
        {
            try
            {
                WindowManager.GameMode.EffectsVolume = percent;
                var vs = new VocalSoundControl();
                // -602 is 20·log10(0.5) decibels in hundredths, and 0 percent maps to the floor of
                // -9600; the getter converts back to the same percent.
                Assert.Equal(millibel, (int)Get(vs, "m_EffectsVolume"));  // constructor
                // The field is overwritten first so the setter's own conversion is what the next
                // assertion sees.
                Set(vs, "m_EffectsVolume", 1);
                vs.EffectsVolume = percent;                                // setter
                Assert.Equal(millibel, (int)Get(vs, "m_EffectsVolume"));
                Assert.Equal(back, vs.EffectsVolume);
            }
            finally
            {
                WindowManager.GameMode = null;
            }
        }
    }
}
