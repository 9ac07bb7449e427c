/*
 * Builds empty anchor hierarchies for wall junctions: a named root with a child slot half a unit
 * out along each arm the junction has. The factory picks a selector from substrings of a check
 * name. Each selector's GetPartWithName returns the root plus its slots in a fixed order, with
 * Center first. With createRoot false, every selector returns a result with a null Root and an
 * empty Parts list, and nothing is created in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Quabetro.Dungeon.Theme.ObjectData.SubGroupPointPartSelector
{
    /// <summary>
    /// Result of GetPartWithName; Parts holds the child slots of Root in the order the selector
    /// created them.
    /// </summary>
    public class SubGroupPointPartData
    {
        public GameObject Root;
        public List<GameObject> Parts = new List<GameObject>();
    }
    public abstract class SubGroupPointPartSelectorBase
    {
        /// <summary>
        /// The default and straight selectors use this base version, which creates only the root,
        /// so Parts stays empty even when a root is made.
        /// </summary>
        public virtual SubGroupPointPartData GetPartWithName(string name, bool createRoot = true)
        {
            var result = new SubGroupPointPartData();
            if (!createRoot)
                return result;

            result.Root = new GameObject(name);
            result.Parts = new List<GameObject>();

            return result;
        }
        /// <summary>
        /// The child is reset to the parent's origin with no rotation, so the offsets applied
        /// afterwards are measured from the parent.
        /// </summary>
        protected GameObject AttachNewGameObjectTo(Transform parent, string name)
        {
            var newGo = new GameObject(name);
            newGo.transform.parent = parent;
            newGo.transform.localPosition = Vector3.zero;
            newGo.transform.localRotation = Quaternion.identity;
            return newGo;
        }
    }

    public sealed class DefaultGroupPointPartSelector : SubGroupPointPartSelectorBase { }

    public sealed class StraightGroupPointPartSelector : SubGroupPointPartSelectorBase { }

    public sealed class CornerGroupPointPartSelector : SubGroupPointPartSelectorBase
    {
        public override SubGroupPointPartData GetPartWithName(string name, bool createRoot = true)
        {
            var result = new SubGroupPointPartData();
            if (!createRoot)
                return result;

            result.Root = new GameObject(name);
            var center = AttachNewGameObjectTo(result.Root.transform, "Center");

            var right = AttachNewGameObjectTo(result.Root.transform, "A");
            // The root is a fresh object at the world origin with no parent, so this world-space
            // shift leaves the slot at local position (0.5, 0, 0).
            right.transform.position += Vector3.right * 0.5f;

            var front = AttachNewGameObjectTo(result.Root.transform, "B");
            front.transform.position += Vector3.forward * 0.5f;

            // The order is Center, A (+x), B (+z), so a corner has three slots.
            result.Parts.Add(center);
            result.Parts.Add(right);
            result.Parts.Add(front);

            return result;
        }
    }

    public sealed class TRoadGroupPointPartSelector : SubGroupPointPartSelectorBase
    {
        public override SubGroupPointPartData GetPartWithName(string name, bool createRoot = true)
        {
            var result = new SubGroupPointPartData();
            if (!createRoot)
                return result;

            result.Root = new GameObject(name);
            var center = AttachNewGameObjectTo(result.Root.transform, "Center");

            var right = AttachNewGameObjectTo(result.Root.transform, "A");
            right.transform.position += Vector3.right * 0.5f;

            var front = AttachNewGameObjectTo(result.Root.transform, "B");
            front.transform.position += Vector3.forward * 0.5f;

            var left = AttachNewGameObjectTo(result.Root.transform, "C");
            left.transform.position -= Vector3.right * 0.5f;

            // A T junction adds C at -x, giving four slots: Center, A, B, C.
            result.Parts.Add(center);
            result.Parts.Add(right);
            result.Parts.Add(front);
            result.Parts.Add(left);

            return result;
        }
    }

    public sealed class CrossGroupPointPartSelector : SubGroupPointPartSelectorBase
    {
        public override SubGroupPointPartData GetPartWithName(string name, bool createRoot = true)
        {
            var result = new SubGroupPointPartData();
            if (!createRoot)
                return result;

            result.Root = new GameObject(name);
            var center = AttachNewGameObjectTo(result.Root.transform, "Center");

            var right = AttachNewGameObjectTo(result.Root.transform, "A");
            right.transform.position += Vector3.right * 0.5f;

            var front = AttachNewGameObjectTo(result.Root.transform, "B");
            front.transform.position += Vector3.forward * 0.5f;

            var left = AttachNewGameObjectTo(result.Root.transform, "C");
            left.transform.position -= Vector3.right * 0.5f;

            var back = AttachNewGameObjectTo(result.Root.transform, "D");
            back.transform.position -= Vector3.forward * 0.5f;

            // A cross gives five slots, one per arm plus the centre, with D at -z.
            result.Parts.Add(center);
            result.Parts.Add(right);
            result.Parts.Add(front);
            result.Parts.Add(left);
            result.Parts.Add(back);

            return result;
        }
    }

    public class SubGroupPointPartSelectorFactory
    {
        public static SubGroupPointPartSelectorBase Create(string checkName)
        {
            // The checks run in this order, so a name that contains both "WallC" and "WallA" gets
            // the straight selector. For example, "WallB_2" yields a corner selector, and a name
            // with none of these substrings gets the default one.
            if (checkName.Contains("WallC"))
            {
                return new StraightGroupPointPartSelector();
            }
            else if (checkName.Contains("WallA") || checkName.Contains("WallB"))
            {
                return new CornerGroupPointPartSelector();
            }
            else if (checkName.Contains("WallD"))
            {
                return new TRoadGroupPointPartSelector();
            }
            else if (checkName.Contains("WallE"))
            {
                return new CrossGroupPointPartSelector();
            }
            else
                return new DefaultGroupPointPartSelector();
        }
    }
}
