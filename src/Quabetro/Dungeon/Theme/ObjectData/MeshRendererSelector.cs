/*
 * Decides which fade or skip group a renderer belongs to, based on the name or position of its
 * transform. Each selector has a pattern and an IsMatch, and MatchProcess adds the target to a
 * list at most once. AutoSetupGroupPointProcess walks ObjectDataCore.SelectProcess in order and
 * picks a list from the type of the first selector that matches.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    public abstract class MeshRendererSelectorBase<T> : IIsMatch
    {
        public virtual string Pattern => "";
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

        /// <summary>
        /// The Contains check keeps each renderer or light in the list only once.
        /// </summary>
        public virtual void MatchProcess(T target, ref List<T> processList)
        {
            if (!processList.Contains(target))
                processList.Add(target);
        }
    }

    [System.Serializable]
    public sealed class SkipBaseSelector : MeshRendererSelectorBase<MeshRenderer>
    {
        public override string Pattern => "";
        /// <summary>
        /// Names starting with "Base" match, except exactly "Base_Mid"; the empty MatchProcess
        /// means a match collects nothing.
        /// </summary>
        public override bool IsMatch(Transform target) => target.name != "Base_Mid" && target.name.StartsWithFast("Base");

        public override void MatchProcess(MeshRenderer target, ref List<MeshRenderer> processList)
        {

        }
    }

    [System.Serializable]
    public sealed class SkipGroundGrassSelector : MeshRendererSelectorBase<MeshRenderer>
    {
        public override string Pattern => "(Moss|Vines|Grass)";
        /// <summary>
        /// Only moss, vines or grass at world height 0.25 or lower counts: "Grass_01" at y = 0.1 is
        /// skipped, but at y = 1.0 it is not.
        /// </summary>
        public override bool IsMatch(Transform target) => base.IsMatch(target) && target.position.y <= 0.25f;

        public override void MatchProcess(MeshRenderer target, ref List<MeshRenderer> processList)
        {

        }
    }

    [System.Serializable]
    public sealed class VolumetricLightSelector : MeshRendererSelectorBase<VolumetricLights.VolumetricLight>
    {
        public override string Pattern => "(Light)";
        /// <summary>
        /// The Pattern is not consulted; the caller instead requires a VolumetricLight component on
        /// the renderer's object.
        /// </summary>
        public override bool IsMatch(Transform target) => true;
    }

    [System.Serializable]
    public sealed class TopDownShadowShaderSelector : MeshRendererSelectorBase<MeshRenderer>
    {
        public override string Pattern => "(WallBase)";
    }

    [System.Serializable]
    public sealed class TopDownShaderSelector : MeshRendererSelectorBase<MeshRenderer>
    {
        /// <summary>
        /// Anchored at the start: "Arch_2m" and "Portcullis" match, while "Portcullis_Up" and
        /// "Big_Arch" do not.
        /// </summary>
        public override string Pattern => "^(Arch|Portcullis$|Portcullis_Down|Gate4m|GateLow)";
    }

    [System.Serializable]
    public sealed class HalfAlphaFadeShaderSelector : MeshRendererSelectorBase<MeshRenderer>
    {
        public override string Pattern => "(Floor|Edge|Handrail)";
        /// <summary>
        /// Also matches renderers under a "Mesh" child of a floor, edge or handrail piece, and any
        /// renderer whose parent's name contains "Decoration".
        /// </summary>
        public override bool IsMatch(Transform target)
        {
            var isMatch = base.IsMatch(target);
            if (!isMatch)
            {
                if (target.parent != null)
                {
                    // Example: a renderer "Tile" under "Mesh" under "Stone_Floor" matches through
                    // its grandparent.
                    if (target.parent.name == "Mesh" && base.IsMatch(target.parent.parent))
                        return true;

                    if (target.parent.name.Contains("Decoration"))
                        return true;
                }
            }
            return isMatch;
        }
    }

    [System.Serializable]
    public sealed class AlphaFadeShaderSelector : MeshRendererSelectorBase<MeshRenderer>
    {
        public override string Pattern => "";
        /// <summary>
        /// Always true, so as the last selector in the list it acts as the catch-all.
        /// </summary>
        public override bool IsMatch(Transform target) => true;
    }
}
