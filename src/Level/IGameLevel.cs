namespace TorqueCombat.Level
{
    /// <summary>
    /// Marks a level class; CombatUtil.InitLevels creates one of each.
    /// </summary>
    interface IGameLevel
    {
    }
}
