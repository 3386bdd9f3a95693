using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.MSRA.MS2.LLK.Data;
using Xunit;

namespace LLK.Tests
{
    // Each test runs in a fresh temporary working folder (score files are written relative to it).
    public class DataTests : IDisposable
    {
        /// <summary>
        /// Static state is captured here and put back in Dispose, so no test leaks its folder or
        /// package path into the next one.
        /// </summary>
        readonly string oldDir = Environment.CurrentDirectory;
        readonly string oldPackagePath = PackageSetting.PackagePath;
        readonly string dir = Path.Combine(Path.GetTempPath(), "llk-tests-" + Guid.NewGuid().ToString("N"));

        public DataTests()
        {
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            // Mode 0 keeps its table in LeisureScores.xml in the new folder, so every test starts
            // with no table.
            ScoreManager.Init(0);
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDir;
            PackageSetting.PackagePath = oldPackagePath;
            // Resets the mode after tests that switch to mode 1 or null the score file field.
            ScoreManager.Init(0);
            Directory.Delete(dir, true);
        }

        static int[] Top() => ScoreManager.GetLocalTop().Select(s => s.Score).ToArray();

        [Fact]
        public void SubmitScore_RanksNewScore_EmptyTableGivesNull()
        {
            Assert.Null(ScoreManager.GetLocalTop());
            // The first element is the 1-based rank of the new score.
            Assert.Equal(new[] { 1, 0 }, ScoreManager.SubmitScore(50));
            Assert.Equal(1, ScoreManager.SubmitScore(70)[0]);
            Assert.Equal(2, ScoreManager.SubmitScore(60)[0]);
            Assert.Equal(new[] { 70, 60, 50 }, Top());
        }

        [Fact]
        public void SubmitScore_FullTable_TooLowOrTrimmedToTen()
        {
            // Ten scores, 10 to 100, fill the table. Then 5 ranks below all of them, and 55 goes
            // in sixth, pushing 10 off so the file still holds ten.
            for (int s = 10; s <= 100; s += 10) ScoreManager.SubmitScore(s);
            Assert.Equal(ScoreManager.RANK_TOOLOW, ScoreManager.SubmitScore(5)[0]);
            Assert.Equal(6, ScoreManager.SubmitScore(55)[0]);
            Assert.Equal(10, XDocument.Load("LeisureScores.xml").Root.Elements().Count());
            Assert.Equal(new[] { 100, 90, 80, 70, 60, 55, 50, 40, 30, 20 }, Top());
        }

        [Fact]
        public void ScoreManager_KeepsOneFilePerMode()
        {
            ScoreManager.SubmitScore(30);
            ScoreManager.Init(1);
            Assert.Null(ScoreManager.GetLocalTop());
            ScoreManager.SubmitScore(40);
            Assert.True(File.Exists("LeisureScores.xml") && File.Exists("MissionScores.xml"));
            ScoreManager.Init(0);
            Assert.Equal(new[] { 30 }, Top());
        }

        [Fact]
        public void SubmitScore_UnreadableTableGivesSubmitError_AndKeepsTheFile()
        {
            // A cut-off XML document, which cannot be parsed.
            File.WriteAllText("LeisureScores.xml", "<ArrayOfScoreInfo><ScoreInfo>");
            Assert.Equal(ScoreManager.SUBMIT_ERROR, ScoreManager.SubmitScore(50)[0]);
            Assert.Equal("<ArrayOfScoreInfo><ScoreInfo>", File.ReadAllText("LeisureScores.xml"));
        }

        [Fact]
        public void ScoreManager_BadSettingsGiveSubmitError()
        {
            var f = typeof(ScoreManager).GetField("m_scoreFile", BindingFlags.NonPublic | BindingFlags.Static);
            // Nulls the private static field to stand for missing settings; Dispose calls Init(0)
            // again afterwards.
            f.SetValue(null, null);
            Assert.Equal(new[] { ScoreManager.SUBMIT_ERROR, ScoreManager.SUBMIT_ERROR }, ScoreManager.SubmitScore(50));
            Assert.Null(ScoreManager.GetLocalTop());
        }

        [Fact]
        public void PicPackageManager_MissingSettingThrowsSettingError()
        {
            PackageSetting.PackagePath = null;
            Assert.Throws<PackageSettingErrorException>(() => PicPackageManager.GetPackageDataFile("Colours"));
            Assert.Throws<PackageSettingErrorException>(() => PicPackageManager.LoadPackage("Colours"));
        }

        [Fact]
        public void PicPackageManager_UnknownPackageThrowsNotFound()
        {
            PackageSetting.PackagePath = dir;
            Assert.Throws<PackageNotFoundException>(() => PicPackageManager.GetPackageDataFile("nope"));
            Assert.Throws<PackageNotFoundException>(() => PicPackageManager.LoadPackage("nope"));
        }

        [Fact]
        public void PicPackageManager_UnreadableDataFileThrowsLoadError()
        {
            PackageSetting.PackagePath = dir;
            Directory.CreateDirectory(Path.Combine(dir, "bad"));
            File.WriteAllText(Path.Combine(dir, "bad", PackageSetting.PackageDataFile), "not xml");
            Assert.Throws<PackageLoadErrorException>(() => PicPackageManager.LoadPackage("bad"));
        }

        [Theory]
        [InlineData("MoveDirect", true)]
        [InlineData("Level", false)]
        [InlineData("ImagePackage", false)]
        [InlineData("UIScheme", false)]
        [InlineData("Mode", false)]
        public void GameConfig_EqualsIgnoresOnlyMoveDirect(string field, bool equal)
        {
            var a = new GameConfig();
            var b = new GameConfig();
            // Only b gets 9, so the two differ in that one int property; a differing MoveDirect
            // alone still compares equal.
            typeof(GameConfig).GetProperty(field).SetValue(b, 9);
            Assert.Equal(equal, a.Equals(b));
        }

        [Fact]
        public void RandomN_GivesDistinctValuesInRange_NullWhenNOutOfRange()
        {
            // RandomN(n, k) gives k distinct values in [0, n), so k = n is a permutation. k = 0 or
            // k > n gives null.
            Assert.Equal(Enumerable.Range(0, 10), CommonClass.RandomN(10, 10).OrderBy(i => i));
            var some = CommonClass.RandomN(10, 4);
            Assert.Equal(4, some.Distinct().Count(i => i >= 0 && i < 10));
            Assert.Null(CommonClass.RandomN(5, 0));
            Assert.Null(CommonClass.RandomN(5, 6));
        }
    }
}
