/*
 * Default members answer membership questions over AllElementId, which holds every element id,
 * including those in CurrentExecutingElementList.
 */
using System.Collections.Generic;
using System.Linq;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.DistinguishableElement
{
    public interface IHashCodeElementCollection
    {
        /// <summary>
        /// 現在を含む すべてのID
        /// </summary>
        public List<int> AllElementId { get; }
        
        /// <summary>
        /// Edit走行してる Window(port) のnode/Element
        /// </summary>
        public List<int> CurrentExecutingElementList { get; }

        public bool ExistElement(int hashCode) => AllElementId.Contains(hashCode);
        /// <summary>
        /// True when at least one id appears in both lists; an empty list on either side gives
        /// false.
        /// </summary>
        public bool ExistAny(List<int> hashCodeList) => AllElementId.Intersect(hashCodeList).Any();
    }
}
