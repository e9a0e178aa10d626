namespace Game.Core.Scene
{
    /// <summary>
    /// The game's scenes; LoginScene is the first.
    /// </summary>
    public enum SceneType
    {
        LoginScene,
        HallScene,
        PVEGameScene,
        PVPGameScene,
        GuideScene,
        RewardGameScene
    }
}
