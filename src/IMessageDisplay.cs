/*
 * Contract for a drawable, updatable component that shows a message along with extra parameters.
 */
namespace AvatarCashDash
{
    interface IMessageDisplay : Microsoft.Xna.Framework.IDrawable, Microsoft.Xna.Framework.IUpdateable
    {
        void ShowMessage(string message, params object[] parameters);
    }
}
