/*
 * Read-only view of a party: ids, member figure ids, a party plan with required and bonus tasks
 * and progress flags, and member views.
 */
using System.Collections.Generic;
using Master;

namespace Game
{
    public interface IReadOnlyPartyModel
    {
        int Id { get; }
        int GroupId { get; }
        List<int> MemberFigureIds { get; }

        PartyPlanInfo PlanInfo { get; }
        
        PlanTaskData[] RequiredPartyPlanTasks { get; }
        PlanTaskData[] BonusPartyPlanTasks { get; }

        bool PartyPlanInProgress { get; }
        bool PartyPlanCompleted { get; }
        bool PartyPlanFinished { get; }

        bool ContainsPlayer { get; }
        int MemberCount { get; }
        bool IsValid { get; }
        
        /// <summary>
        /// Members come both as raw ids in MemberFigureIds and as resolved figure views, split into
        /// alive and dead subsets as well.
        /// </summary>
        IEnumerable<IReadOnlyFigureModel> Members { get; }
        IEnumerable<IReadOnlyFigureModel> MembersWithAlive { get; }
        IEnumerable<IReadOnlyFigureModel> MembersWithDeath { get; }

        /// <summary>
        /// GetMember picks by index, with excludeFigureId defaulting to 0.
        /// </summary>
        IReadOnlyFigureModel GetMember(int index, int excludeFigureId = 0);

        bool HasPartyMember(int figureId);
    }
}
