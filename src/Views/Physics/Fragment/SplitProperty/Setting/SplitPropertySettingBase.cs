/*
 * Caches the step chain a setting builds. Repeated GetProcess calls share one chain object until
 * UpdateProcess rebuilds it.
 */
namespace Views.Physics.Fragment.SplitProperty.Setting
{
    public abstract class SplitPropertySettingBase
    {
        private ISplitPropertyProcess processCache_ = null;
        
        protected abstract ISplitPropertyProcess getProcessCache();

        public ISplitPropertyProcess GetProcess()
        {
            // A null chain is rebuilt on every call.
            if (processCache_ == null)
            {
                UpdateProcess();
            }
            
            return processCache_;
        }

        public void UpdateProcess()
        {
            processCache_ = getProcessCache();
        }
    }
}
