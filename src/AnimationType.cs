/*
 * Names the avatar animations the game can play, with numbered variants for idle, laugh, celebrate
 * and commiserate.
 */
namespace AvatarCashDash
{
    /// <summary>
    /// Different types of avatar animations
    /// </summary>
    public enum AnimationType
    {
        Idle1,
        Idle2,
        Idle3,
        Idle4,
        Walk,
        Run,
        Faint,
        Laugh,
        Laugh1,
        Wave,
        Celebrate1,
        Celebrate2,
        Celebrate3,
        Commiserate1,
        Commiserate2,
        Commiserate3
    }
}
