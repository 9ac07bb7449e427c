/*
 * Gives the split and recovery processes a back-reference to the controller, set by SetController
 * before Execute is called.
 */
namespace Views.Physics.Fragment
{
    public class FragmentProcessBase
    {
        protected FragmentController controller_ = null;
        
        public void SetController(FragmentController controller)
        {
            controller_ = controller;
        }
    }
}
