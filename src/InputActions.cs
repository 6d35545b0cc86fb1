namespace TorqueCombat
{
    /// <summary>
    /// Gamepad codes the menus bind: lower-case a is the A button and x the left shoulder; the
    /// upper-case A is the right shoulder.
    /// </summary>
    public enum MyInputMapTypes
    {
        a = 1024,
        A = 524288,
        x = 262144,
        Left = 4,
        Right = 8,
        Back = 32,
        Start = 16,
    }

    public enum GamePadActions
    {
        Back = 32,
    }

    /// <summary>
    /// Pause is the Escape key, on which the levels go back to the menu.
    /// </summary>
    public enum KeyboardActions
    {
        Pause = Microsoft.Xna.Framework.Input.Keys.Escape,
    }

    /// <summary>
    /// The AIType values of AIPlayerControlComponent that have a name.
    /// </summary>
    public static class AIType
    {
        public const int BomberEnemy = 4;
    }
}
