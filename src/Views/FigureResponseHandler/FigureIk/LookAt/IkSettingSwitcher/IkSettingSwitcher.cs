/*
 * Abstract contract for switching among keyed IK settings, reporting the active key, and
 * optionally resetting to a default.
 */
namespace Views.FigureResponseHandler.FigureIk.LookAt.IkSettingSwitcher
{
    public abstract class IkSettingSwitcher
    {
        public abstract void SwitchTo(string key);

        public abstract string GetCurrentKey();

        public virtual void SetToDefault()
        {
        }
    }
}
