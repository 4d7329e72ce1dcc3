/*
 * Lifecycle states of a screen, from appearing through active to hidden.
 */
namespace AvatarCashDash
{
    /// <summary>
    /// Different states the screens are in
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    }
}
