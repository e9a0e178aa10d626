namespace Game.Module.Hall
{
    /// <summary>
    /// What the reward popup shows a reward for.
    /// </summary>
    public enum RewardType
    {
        signIn,
        task,
        store
    }

    /// <summary>
    /// The kind of item a reward or a purchase gives.
    /// </summary>
    public enum WuPinType
    {
        persona,
        weapon,
        skill
    }
}
