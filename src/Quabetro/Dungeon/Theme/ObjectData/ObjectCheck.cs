/*
 * Holds the shared, ordered selector lists and the name checks that decide which transforms of a
 * placed object get a GroupPoint. AutoSetupGroupPointProcess reads ObjectDataCore's three static
 * lists in order and uses the first match in each. ObjectCheckProcess holds the ObjectSelectorBase
 * types defined here. Their MatchProcess receives the setup callback and chooses what to pass it:
 * the object itself or some of its children.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    public class ObjectDataCore
    {
        /// <summary>
        /// Order matters: a name containing "Edge" is taken by IsEdgeObject before IsCornerObject
        /// sees it. IsDefaultObject matches anything, so any entry placed after it would never run.
        /// </summary>
        public static List<ObjectSelectorBase> ObjectCheckProcess = new List<ObjectSelectorBase>()
        {
            new IsFloorObject(),
            new IsEdgeObject(),
            new IsHandrailObject(),
            new IsWallBreakableObject(),
            new IsCornerObject(),
            new IsStairObject(),
            new IsDoorPartObject(),
            new IsDefaultObject()
        };

        /// <summary>
        /// Typed as object[] because the entries have different generic bases; the caller casts
        /// each entry to IIsMatch and to the base it needs.
        /// </summary>
        public static object[] SelectProcess = new object[]
        {
            new SkipBaseSelector(),
            new SkipGroundGrassSelector(),
            new VolumetricLightSelector(),
            new TopDownShadowShaderSelector(),
            new TopDownShaderSelector(),
            new HalfAlphaFadeShaderSelector(),
            new AlphaFadeShaderSelector()
        };

        public static List<GroupTypeSelectorBase> GroupTypeSelectorProcess = new List<GroupTypeSelectorBase>()
        {
            new IsFloorSelector(),
            new IsEdgeSelector(),
            new IsHandrailSelector(),
            new IsStraightWallSelector(),
            new IsCornerChildSelector(),
            new IsWallWithTorchSelector(),
            new IsWallBreakableSelector(),
            new IsDoorSelector(),
            new IsGateSelector(),
            new IsSingleSelector(),
            new IsDefaultSelector(),
        };
    }

    public abstract class ObjectSelectorBase
    {
        public virtual string Pattern => "";
        Regex regex_;
        public ObjectSelectorBase()
        {
            // The regex is built once per instance with Compiled. Pattern is virtual, so the
            // subclass override is the one read here, even though the base constructor runs first.
            regex_ = new Regex(Pattern, RegexOptions.Compiled);
        }

        public virtual bool IsMatch(Transform target)
        {
            if (Pattern.IsNullOrEmpty())
                return false;
            if (target.IsNull())
                return false;

            return regex_.IsMatch(target.name);
        }

        public virtual bool IsMatch(string target)
        {
            if (Pattern.IsNullOrEmpty())
                return false;
            if (target.IsNullOrEmpty())
                return false;

            return regex_.IsMatch(target);
        }

        /// <summary>
        /// Unlike the other overloads, this one builds a fresh Regex from the given pattern on each
        /// call.
        /// </summary>
        public virtual bool IsMatch(Transform target, string pattern)
        {
            if (pattern.IsNullOrEmpty())
                return false;
            if (target.IsNull())
                return false;

            return new Regex(pattern).IsMatch(target.name);
        }

        /// <summary>
        /// By default the matched object itself is set up.
        /// </summary>
        public virtual void MatchProcess(Transform target, System.Action<Transform> process)
        {
            process?.Invoke(target);
        }
    }

    public sealed class CommonProcessableObjects : ObjectSelectorBase
    {
        /// <summary>
        /// Searches anywhere in the name: "Ruin_WallC_03" passes through "Wall[A-F]", while
        /// "Ruin_WallG" fails.
        /// </summary>
        public override string Pattern => "(Wall[A-F]|Edge[A-F]|Handrail[A-F]|Stair|Gate|Door|Shutter|Pillar|Structure|Stair|Vines|Grass|WallWith|_Floor_)";
    }

    public sealed class IsFloorObject : ObjectSelectorBase
    {
        public override string Pattern => "(_Floor_)";
    }

    public sealed class IsEdgeObject : ObjectSelectorBase
    {
        public override string Pattern => "(Edge)";
    }

    public sealed class IsHandrailObject : ObjectSelectorBase
    {
        public override string Pattern => "(Handrail)";
    }

    public sealed class IsWallBreakableObject : ObjectSelectorBase
    {
        public override string Pattern => "(WallBreakable)";
    }

    public sealed class IsCornerObject : ObjectSelectorBase
    {
        public override string Pattern => "(Wall[A-B]|Wall[D-E])";

        /// <summary>
        /// Children named A, B, C, D or Center are set up directly. A child whose own name matches
        /// the corner pattern has each of its children set up instead, and other children are
        /// ignored.
        /// </summary>
        public override void MatchProcess(Transform target, System.Action<Transform> process)
        {
            foreach (Transform item in target)
            {
                switch (item.name)
                {
                    case "A":
                    case "B":
                    case "C":
                    case "D":
                    case "Center":
                        process?.Invoke(item);
                        break;

                    default:
                        if (IsMatch(item))
                        {
                            foreach (Transform childItem in item)
                                process?.Invoke(childItem);
                        }
                        break;
                }
            }
        }
    }

    public sealed class IsStairObject : ObjectSelectorBase
    {
        public override string Pattern => "(Stair)";
        public override void MatchProcess(Transform target, System.Action<Transform> process)
        {
            // Works only with exactly one child, setting up that child's children whose names
            // contain "Wall" or "Stair". With any other child count nothing is set up, and the
            // caller still returns.
            if (target.childCount == 1)
            {
                foreach (Transform item in target.GetChild(0))
                {
                    if (item.name.Contains("Wall"))
                        process?.Invoke(item);
                    else if (IsMatch(item))
                        process?.Invoke(item);
                }
            }
        }
    }

    public sealed class IsDoorPartObject : ObjectSelectorBase
    {
        public override string Pattern => "(Gate|Door|Shutter|Pillar|SingleWall|Torch|Mesh)";
        /// <summary>
        /// Requires a parent, so an object without one never matches here; it also rejects pieces
        /// whose parent name contains "WallWithTorchs".
        /// </summary>
        public override bool IsMatch(Transform target) => base.IsMatch(target) && !target.parent.IsNull() && !IsMatch(target.parent, "(WallWithTorchs)");
        public override bool IsMatch(string target) => false;
        public override void MatchProcess(Transform target, System.Action<Transform> process)
        {
            // Only direct children that pass the same check are set up, not the matched object
            // itself.
            foreach (Transform item in target)
            {
                if (IsMatch(item))
                    process?.Invoke(item);
            }
        }
    }

    /// <summary>
    /// 全てにマッチデフォルトのチェック
    /// </summary>
    public sealed class IsDefaultObject : ObjectSelectorBase
    {
        public override string Pattern => "";
        public override bool IsMatch(Transform target) => true;
    }
}
