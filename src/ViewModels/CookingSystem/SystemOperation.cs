using System;

namespace ViewModels.CookingSystem
{
    /// <summary>
    /// What the cooking steps share during one session: the record of the player's choices, the
    /// response channel to the UI, the data access and the callback that makes a step current.
    /// </summary>
    public class SystemOperation
    {
        public CookingRecorder CookingRecorder { get; set; }
        public CookingSystemResponse SystemResponse { get; set; }
        public DataMediator DataMediator { get; set; }
        public Action<CookingStepBase> UpdateStep { get; set; }
    }
}
