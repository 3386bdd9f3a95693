namespace Microsoft.MSRA.MS2.LLK.UI
{
    /// <summary>
    /// The state of a game; GAME_WAITING, the default, is the state before Start.
    /// </summary>
    enum GAME_MODE
    {
        GAME_WAITING,
        GAME_PLAYING,
        GAME_PAUSE,
        GAME_FINISH
    }

    /// <summary>
    /// Effects played by their sound index.
    /// </summary>
    enum EFFECT_TYPE
    {
        BATTLE_WIN_SOUND = SoundeDataDefinition.SOUND_FINISH
    }
}
