/*
 * Names the actions a computer-controlled player can be carrying out.
 */
namespace AvatarCashDash
{
    /// <summary>
    /// Different actions performed by the AI
    /// </summary>
    public enum AIActions
    {
        Collect,
        Dump,
        Dumping,
        PowerUp,
        BailOut
    }
}
