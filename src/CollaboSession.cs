/// <summary>
/// Holds one owner–partner figure pairing tied to a master-data entry by key. Init must run first
/// to set ids and mark it active; Inactive stores how it ended and broadcasts an end event to all
/// figures, and ConstraintEnd broadcasts a separate event without changing state. The getters
/// choose owner or partner values from the master entry, and end-skill selection depends on the
/// EndType stored by Inactive.
/// </summary>
public class CollaboSession
{
    public int Id { get; private set; }

    public string CollaboInfoId { get; private set; } = string.Empty;
    /// <summary>
    /// Resolved anew each time it is read, so every getter and EndDelayFrame query the game by the
    /// current key.
    /// </summary>
    private Master.CollaboInfo collaboInfo => Game.G.FindCollaboInfoByCollaboKey(CollaboInfoId, true);

    public CollaboFigureInfo FigureInfo { get; private set; }
    public bool Active { get; private set; }

    public EndTypes EndType { get; private set; }

    public struct CollaboFigureInfo
    {
        public int OwnerId;
        public int PartnerId;
    }

    public enum EndTypes
    {
        End,
        Cancel
    }

    public void Init(int id, string collaboInfoId, int ownerId, int partnerId)
    {
        Id = id;
        CollaboInfoId = collaboInfoId;
        FigureInfo = new CollaboFigureInfo
        {
            OwnerId = ownerId,
            PartnerId = partnerId
        };
        Active = true;
    }

    public void Inactive(EndTypes endTypes)
    {
        EndType = endTypes;
        Active = false;
        Quabetro.Middleware.GameMaster.FigureAll.Execute(new Command.CollaboEndEventResponse()
        {
            OwnerFigureId = FigureInfo.OwnerId,
            PartnerFigureId = FigureInfo.PartnerId
        });
    }

    public void ConstraintEnd()
    {
        Quabetro.Middleware.GameMaster.FigureAll.Execute(new Command.CollaboConstraintEndEventResponse()
        {
            OwnerFigureId = FigureInfo.OwnerId,
            PartnerFigureId = FigureInfo.PartnerId
        });
    }

    public string GetAnimatorLayer(int figureId)
    {
        // The owner test runs first, so if both ids are equal the owner layer is returned.
        if (FigureInfo.OwnerId == figureId) return collaboInfo.OwnerAnimationLayer;
        else if (FigureInfo.PartnerId == figureId) return collaboInfo.PartnerAnimationLayer;
        else throw new System.Exception($"{figureId} is not in this collabo session!");
    }

    public string GetEndActionSkillId(int figureId)
    {
        // Before Inactive runs, EndType keeps its default End; for example the owner with EndType
        // Cancel gets OwnerCancelActionSkillId.
        if (FigureInfo.OwnerId == figureId)
            return ( EndType == EndTypes.End ) ? collaboInfo.OwnerEndActionSkillId : collaboInfo.OwnerCancelActionSkillId;
        else if (FigureInfo.PartnerId == figureId)
            return ( EndType == EndTypes.End ) ? collaboInfo.PartnerEndActionSkillId : collaboInfo.PartnerCancelActionSkillId;
        else throw new System.Exception($"{figureId} is not in this collabo session!");
    }

    public int EndDelayFrame => collaboInfo.EndDelayFrame;
}
