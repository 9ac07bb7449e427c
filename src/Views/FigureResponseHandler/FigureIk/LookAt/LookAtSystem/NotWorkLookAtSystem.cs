/*
 * Fallback LookAtSystem whose subInit installs a NotWorkLookAt; the factory uses it for any
 * unhandled SystemType.
 */
using Views.FigureResponseHandler.FigureIk.LookAt.QuabetroLookAt;

namespace Views.FigureResponseHandler.FigureIk.LookAt.LookAtSystem
{
    public class NotWorkLookAtSystem : LookAtSystem
    {
        protected override QuabetroLookAt.QuabetroLookAt lookAtImplement_ { get; set; }

        protected override void subInit(LookAtSystemSetting setting)
        {
            lookAtImplement_ = new NotWorkLookAt();
        }

    }
}
