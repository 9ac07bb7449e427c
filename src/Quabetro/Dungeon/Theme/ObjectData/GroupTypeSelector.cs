/*
 * Gives a GroupPoint its point type based on the name of its transform; floor-like pieces also get
 * an inside-check mode and a zero offset. Each selector pairs a regex pattern with a MatchProcess.
 * The selectors are tried in ObjectDataCore.GroupTypeSelectorProcess order and only the first
 * match applies, so earlier patterns shadow later ones.
 */
using Quabetro.Dungeon.ObjectGroup;
using Quabetro.Dungeon.ObjectGroup.InsideCheck;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    public abstract class GroupTypeSelectorBase
    {
        public virtual string Pattern => "";
        /// <summary>
        /// Builds a new Regex from Pattern on each call and searches anywhere in the name, so
        /// "(Edge)" matches "Stone_EdgeB"; a missing pattern or target gives false.
        /// </summary>
        public virtual bool IsMatch(Transform target)
        {
            if (Pattern.IsNullOrEmpty())
                return false;
            if (target.IsNull())
                return false;

            return new Regex(Pattern).IsMatch(target.name);
        }

        public virtual bool IsMatch(Transform target, string pattern)
        {
            if (pattern.IsNullOrEmpty())
                return false;
            if (target.IsNull())
                return false;

            return new Regex(pattern).IsMatch(target.name);
        }

        public abstract void MatchProcess(GroupPoint target);
    }

    public sealed class IsFloorSelector : GroupTypeSelectorBase
    {
        public override string Pattern => "(_Floor_)";

        /// <summary>
        /// Floor, Edge and Handrail pieces all become Floor points; floors use FloorCheck, while
        /// edges and handrails use EdgeCheck.
        /// </summary>
        public override void MatchProcess(GroupPoint target)
        {
            if (target.IsNull())
                return;

            target.SetPointType(PointTypes.Floor);
            target.PointOffset = Vector3.zero;
            target.InsideCheckProcess.InsideCheckType = InsideCheckTypes.FloorCheck;
        }
    }

    public sealed class IsEdgeSelector : GroupTypeSelectorBase
    {
        public override string Pattern => "(Edge)";

        public override void MatchProcess(GroupPoint target)
        {
            if (target.IsNull())
                return;

            target.SetPointType(PointTypes.Floor);
            target.PointOffset = Vector3.zero;
            target.InsideCheckProcess.InsideCheckType = InsideCheckTypes.EdgeCheck;
        }
    }

    public sealed class IsHandrailSelector : GroupTypeSelectorBase
    {
        public override string Pattern => "(Handrail)";

        public override void MatchProcess(GroupPoint target)
        {
            if (target.IsNull())
                return;

            target.SetPointType(PointTypes.Floor);
            target.PointOffset = Vector3.zero;
            target.InsideCheckProcess.InsideCheckType = InsideCheckTypes.EdgeCheck;
        }
    }

    public sealed class IsStraightWallSelector : GroupTypeSelectorBase
    {
        public override string Pattern => "(WallC|Structure_00[2-4])";
        public override void MatchProcess(GroupPoint target) => target?.SetPointType(PointTypes.Normal);
    }

    public sealed class IsCornerChildSelector : GroupTypeSelectorBase
    {
        /// <summary>
        /// Anchored at both ends, so only a name that is exactly A, B, C or D matches, like the
        /// corner children that IsCornerObject passes on.
        /// </summary>
        public override string Pattern => "^([ABCD])$";
        public override void MatchProcess(GroupPoint target) => target?.SetPointType(PointTypes.Normal);
    }

    public sealed class IsWallWithTorchSelector : GroupTypeSelectorBase
    {
        public override string Pattern => "(_Torch)";
        public override void MatchProcess(GroupPoint target) => target?.SetPointType(PointTypes.Normal);
    }

    public sealed class IsWallBreakableSelector : GroupTypeSelectorBase
    {
        public override string Pattern => "(WallBreakable)";
        public override void MatchProcess(GroupPoint target) => target?.SetPointType(PointTypes.Normal);
    }

    /// <summary>
    /// IsDoorSelector comes before IsGateSelector, so a name containing "Door" becomes a Door point
    /// even under a gate parent.
    /// </summary>
    public sealed class IsDoorSelector : GroupTypeSelectorBase
    {
        public override string Pattern => "(Door)";
        public override void MatchProcess(GroupPoint target) => target?.SetPointType(PointTypes.Door);
    }

    public sealed class IsGateSelector : GroupTypeSelectorBase
    {
        public override string Pattern => "(Gate)";
        public readonly string DoorPattern = "(Door|Shutter)";

        /// <summary>
        /// &amp;&amp; binds tighter than ||: a parent matching Gate, Door or Shutter makes any
        /// child a gate; otherwise the target's own name must contain Gate. Example: "Mesh" under
        /// "Shutter_02" fails every earlier selector and becomes a Gate point.
        /// </summary>
        public override bool IsMatch(Transform target)
        {
            if (target.parent.IsNull() || !base.IsMatch(target.parent) && !IsMatch(target.parent, DoorPattern))
                return base.IsMatch(target);

            return true;
        }

        public override void MatchProcess(GroupPoint target) => target?.SetPointType(PointTypes.Gate);
    }

    public sealed class IsSingleSelector : GroupTypeSelectorBase
    {
        public override string Pattern => "(Pillar4|Pillar|Stair)";
        public override void MatchProcess(GroupPoint target) => target?.SetPointType(PointTypes.Single);
    }

    /// <summary>
    /// Placed last in the list, this matches any transform and marks it as a BreakPoint.
    /// </summary>
    public sealed class IsDefaultSelector : GroupTypeSelectorBase
    {
        public override string Pattern => "";
        public override bool IsMatch(Transform target) => true;
        public override void MatchProcess(GroupPoint target) => target?.SetPointType(PointTypes.BreakPoint);
    }
}
