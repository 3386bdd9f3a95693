// Game state (WindowManager, ScoreManager, PackageSetting, the working folder) is static.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
