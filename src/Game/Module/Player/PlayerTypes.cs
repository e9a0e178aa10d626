namespace Game.Module.Player
{
    /// <summary>
    /// A weapon's attack type, as the server's attack_type numbers it.
    /// </summary>
    public enum WeaponType
    {
        Skill_None = 1,
        Skill_Explode,
        Skill_Split
    }

    /// <summary>
    /// Which parts of a character follow the animation and which follow physics.
    /// </summary>
    public enum AnimationType
    {
        Animation_All,
        Animation_None,
        Animation_Rotate,
        Animation_Static,
        Animation_Base
    }

    /// <summary>
    /// The character's animations.
    /// </summary>
    public enum AnimationName
    {
        AnimName_Standby,
        AnimName_TakeOut,
        AnimName_Throw,
        AnimName_Survive,
        AnimName_StandUp,
        AnimName_LastShot,
        AnimName_Win
    }

    /// <summary>
    /// The part of the body an arrow hits.
    /// </summary>
    public enum BodyType
    {
        Body_Head,
        Body_Body,
        Body_Foot
    }
}
