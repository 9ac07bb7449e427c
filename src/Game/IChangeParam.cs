/*
 * Contract for applying a list of change parameters together with a count, and for resetting.
 */
using System.Collections.Generic;

namespace Game
{
    public interface IChangeParam
    {
        void Update(List<Master.ChangeParam> paramaters, int count);

        void Reset();
    }
}
