/*
 * Read-only view of the game field. It exposes the time speed, camera, map, respawn point and
 * cooking model, the player and boss figures, and all figures. It also answers queries for
 * figures, parties, skill contexts and collaboration sessions, and can dump its state as bytes.
 */
using Master;
using System.Collections.Generic;

namespace Game
{
   public interface IReadOnlyField
   {
      IReadOnlyGameTimeSpeed           GameTimeSpeed { get; }
      IReadOnlyCameraInfo                 Camera { get; }
      bool                              ExistBoss{ get; }
      IReadOnlyFigureModel                Player           { get; }
      IReadOnlyFigureModel                Boss             { get; }
      IEnumerable< IReadOnlyFigureModel > Figures          { get; }
      IReadOnlyMapModel                   Map              { get; }
      IReadOnlyRespawnPointInfo           RespawnPointInfo { get; }
      IReadOnlyCookingModel               Cooking          { get; }

      IReadOnlyFigureModel GetFigure( int figureId );
      /// <summary>
      /// TryGetFigure reports whether the figure was found through its bool result. GetFigure takes
      /// the same id and returns the model directly.
      /// </summary>
      bool TryGetFigure( int figureId, out IReadOnlyFigureModel figure );
      IReadOnlyFigureModel                GetFigureByPlayerId( int          playerId );
      /// <summary>
      /// errorIfNotFound defaults to true, so a caller must pass false explicitly to opt out of
      /// that default.
      /// </summary>
      IReadOnlyPartyModel                 GetPartyByGroupId( int            groupId, bool errorIfNotFound = true );

      IReadOnlySkillContext               GetSkillContext( int              id );

      bool HasTargeted(int                  figureId);
      bool TryGetCollaboSession( int figureId, out CollaboSession collaboSession );
      bool IsCollaboSessionActive( int figureId );
      
      bool IsCollaboSessionActiveByOwner( int figureId );
      
      bool IsCollaboSessionActiveByPartner( int figureId );

      byte[] Dump();
   }
}
