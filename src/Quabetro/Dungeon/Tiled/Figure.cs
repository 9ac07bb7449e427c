/*
 * Figure marker tile that turns map data for a player, NPC or enemy into a FigureMarker component.
 * Validate checks the template id, IRole.Set can fill template, actor key, tags and drop settings
 * from a situation actor list, and Setup then copies all this onto the marker. Link follows the
 * chain of relay points from References to build a PatrolWay under the parent's RelayPoints
 * object. IFilterableByStageId.Filtering decides from stage data whether the figure is dropped,
 * and ISetupByStageId.Apply sets the monster level.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Quabetro.Protocol;
using Zenject;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Figure : Object, IFilterableByProb, IFilterableByStartPoint, IAreaId, IPosition, IFilterableByConnection, ILinkable, IIdentificationTag, IActor, IRole, IStandBy, IAnimatable, IGroupElement, IDispenser, IItemLot, ISetupByStageId, IFilterableByStageId, IHeight
    {
        public bool GenerateByEvent;
        public bool IsBoss;
        public bool IsElite;
        public bool IsKeyEnemy;
        /// <summary>
        /// When set, Setup parses this into a FigureRegionType, and a valid value overrides the
        /// companion region.
        /// </summary>
        public string Region;
        /// <summary>
        /// When positive, its decimal text becomes the marker's PatrolWayName, so RouteId 3 gives
        /// "3".
        /// </summary>
        public int RouteId;
        public bool IsCompanion;
        public string BehaviorType;

        public int FigureTemplateId { get; protected set; }

        public int GroupId { get; set; }

        /// <summary>
        /// Percent value; Setup divides it by 100, so 75 becomes 0.75.
        /// </summary>
        public int DefaultHealthRate { get; private set; }

        public bool IsDeath { get; private set; }

        public bool IsPlayer => Gid == (int)TileTypes.Start;

        public bool RemoveIfNearTheStart { get; protected set; }

        public int AreaId { get; set; }

        [Obsolete] public string ScenarioLabel { get; set; }

        string IActor.ActorKey { get; set; }

        List<string> IIdentificationTag.IdentificationTags { get; } = new List<string>();

        public bool DisabledFogOfWarSensor { get; private set; }

        public string CasualTalkKeyOnPlayerNearby { get; private set; }

        public int InventoryId { get; private set; }

        public int PatrolRoute { get; protected set; }

        /// <summary>
        /// Objects this figure links to; Link treats the first entry as the start of the patrol
        /// chain.
        /// </summary>
        public HashSet<IObject> References { get; } = new HashSet<IObject>();

        public int RoleId { get; private set; }

        public string Turn { get; private set; }

        Enums.Direction IFilterableByConnection.Dir { get; set; }

        public string DefaultAnimation { get; private set; }

        public string ActorOption { get; private set; }




        // IItemLot =====================

        int IItemLot.Prob { get; set; } = Weight.Default;

        int IItemLot.Lottery { get; set; }

        int IItemLot.Fixed { get; set; }

        // ==============================



        public int Prob { get; set; }

        public float Height { get; set; }

        /// <summary>
        /// Set in Setup from GetHashCode and copied to the marker command, so it is 0 until Setup
        /// runs.
        /// </summary>
        public int ObjectHash { get; private set; }

        public override bool Validate(IValidatable.Reference reference = null)
        {
            // A zero template id is accepted for a player, a companion, or when RoleId is set,
            // because IRole.Set can fill it later from the actor list.
            if (FigureTemplateId == 0 && false == IsPlayer && false == IsCompanion && 0 == RoleId)
                throw new Exception(Game.Marker.D($"{nameof(FigureTemplateId)} が 0 です.\n{this}").Text);

            return true;
        }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null) =>
            (palette.FigureMarker, null);

        public override void Setup(GameObject g)
        {
            var m = g.GetComponent<FigureMarker>();
            // Player-ness comes only from the tile Gid matching TileTypes.Start.
            m.Type = IsPlayer ?
                FigureMarker.Types.Player : FigureMarker.Types.Npc;
            m.GenerateOnCreatedMap = false == GenerateByEvent;

            // The player gets group 1, and a positive GroupId below is shifted up by one, so
            // GroupId 1 becomes 2 and other groups never take 1; a player with a positive GroupId
            // is shifted too.
            if (IsPlayer)
                m.GroupId = 1;

            else if (IsCompanion)
                m.RegionType = Game.FigureRegionType.PlayerRegion;

            if (false == string.IsNullOrEmpty(Region) && Enum.TryParse(Region, out Game.FigureRegionType region))
                m.RegionType = region;

            m.FigureTemplateId = FigureTemplateId;
            m.name = Name;

            // With no tile name, a player gets a fixed label and anyone else takes the name of its
            // figure template.
            if (m.name.IsNullOrEmpty())
            {
                if (IsPlayer)
                    m.name = Game.Marker.T("プレイヤー").Text;

                else
                    m.name = Game.G.FindFigureById(m.FigureTemplateId).Name;
            }

            m.IsBoss = IsBoss;
            m.IsElite = IsElite;
            m.IsKeyEnemy = IsKeyEnemy;

            if (GroupId > 0)
                m.GroupId = GroupId + 1;

            if (RouteId > 0) m.PatrolWayName = $"{RouteId}";
            m.BehaviorType = BehaviorType;
            m.Cmd.DefaultHealthRate = (float)DefaultHealthRate / 100;
            m.Cmd.IsDeathFromStart = IsDeath;
            m.Cmd.DisabledFogOfWarSensor = DisabledFogOfWarSensor;
            m.Cmd.CasualTalkKeyOnPlayerNearby = CasualTalkKeyOnPlayerNearby;
            m.Cmd.InventoryId = InventoryId;

            ObjectHash = GetHashCode();
            m.Cmd.ObjectHash = ObjectHash;
        }

        public void Link(GameObject self, Dictionary<Object, GameObject> objects)
        {
            // With no references the figure has no patrol route and the marker is left untouched.
            if (References.Count == 0)
                return;

            var point = References.FirstOrDefault() as Object;
            if (point == null)
                throw new Exception(Game.Marker.D($"不正なルート設定がおこなわれています.\n{nameof(PatrolRoute)}の設定を見直してください.\n{this}").Text);

            var nextObj = objects[point];

            // Expects a RelayPoints child under the parent of self; the area and RoutePoints
            // holders are reused when found and created otherwise.
            var points = self.transform.parent.Find("RelayPoints");
            var area = points.Find($"区画{AreaId}");
            if (null == area)
                area = new GameObject($"区画{AreaId}").transform;
            area.parent = points;

            var relayRoutePoints = area.Find("RoutePoints");
            if (null == relayRoutePoints)
                relayRoutePoints = new GameObject("RoutePoints").transform;

            relayRoutePoints.parent = area;

            // The PatrolWay object sits under the area, beside RoutePoints, while the route point
            // objects are moved into RoutePoints.
            var path = new GameObject($"{Name} - ID:{Id}").AddComponent<PatrolWay>();
            path.transform.parent = area;

            var isLoop = false;
            // Each step renames and reparents the current point, adds it to the path, then moves
            // to the first reference of that RelayPorint. For A to B to A, A and B are added, and
            // when A comes up again isLoop stops the walk, leaving a closed route of two points.
            while (null != point && null != nextObj && false == isLoop)
            {
                nextObj.transform.name = point.Name ?? "";
                nextObj.transform.parent = relayRoutePoints;
                path.SetPoint(nextObj.transform);

                var next = (point as RelayPorint).Next;
                point = (point as RelayPorint).References.FirstOrDefault() as Object;

                // A point whose Next is set but has no resolved reference points to a missing id,
                // so it throws instead of ending the route quietly.
                if (point == null && next != 0)
                    throw new Exception(Game.Marker.D($"次のポイント Id:{next} が存在しません\n{this}").Text);

                if (point != null)
                {
                    // A referenced point missing from objects gives a null nextObj, which ends the
                    // loop.
                    nextObj = objects.GetValueOrDefault(point, null);
                    isLoop = null != nextObj && path.PatrolPoints.Any(p => p.Equals(nextObj.transform));
                }
            }

            var m = self.GetComponent<FigureMarker>();
            m.PatrolPoints = path.GetComponent<PatrolWay>();
        }

        /// <summary>
        /// Fills this figure from the situation actor chosen by RoleId; RoleId 0 or no list leaves
        /// it as set in the map.
        /// </summary>
        void IRole.Set(List<Master.SituationActors.Types.Actor> actors)
        {
            if (null == actors || 0 == RoleId)
                return;

            // RoleId is 1-based, so RoleId 2 reads actors[1].
            var actor = actors[RoleId - 1];

            FigureTemplateId = Game.G.FindActorInfoByActorKey(actor.ActorKey).FigureTemplateId;
            (this as IActor).ActorKey = actor.ActorKey;
            (this as IIdentificationTag).SetIdentificationTags(actor.Tags);
            IsDeath = actor.IsDeath;
            InventoryId = actor.InventoryId;
            DefaultHealthRate = actor.DefaultHealthRate;

            var itemLot = this as IItemLot;
            itemLot.Lottery = actor.DropLott;
            itemLot.Fixed = actor.DropSet;
        }

        void IIdentificationTag.Apply(GameObject g) =>
            g.GetComponent<FigureMarker>().IdentificationTags = (this as IIdentificationTag).IdentificationTags;

        void IActor.ApplyActor(GameObject g) =>
            g.GetComponent<FigureMarker>().ActorKey = (this as IActor).ActorKey;

        public void SetState(GameObject g) =>
            g.GetComponent<FigureMarker>().DefaultAnimation = DefaultAnimation;

        /// <summary>
        /// Passes PatrolRoute as the second argument of the two-argument Link.
        /// </summary>
        void ILinkable.Link(IEnumerable<IObject> objects) => (this as ILinkable).Link(objects, PatrolRoute);

        void ISetupByStageId.Apply(GameObject g, int stageId)
        {
            var mapStage = Game.G.FindMapStageById(stageId);
            g.GetComponent<FigureMarker>().Cmd.MonsterLevel = mapStage.MonsterLevel;
        }

        /// <summary>
        /// Figures with an actor key, and stages whose GlobalMonsterProb is 0, are always kept.
        /// </summary>
        void IFilterableByStageId.Filtering(int stageId)
        {
            var prob = Game.G.FindMapStageById(stageId).GlobalMonsterProb;
            if (0 == prob || false == string.IsNullOrEmpty((this as IActor).ActorKey))
                return;

            // A positive per-figure Prob takes priority over the stage value; otherwise the stage
            // probability is rolled and a failed roll sets IsLoser.
            if (0 < Prob)
                (this as IFilterableByProb).Filtering();

            else
                IsLoser = !Randomizer.RandomProb(prob);
        }
    }
}
