/*
 * Holds the inspector data for one fragment, which FragmentController wraps in a Fragment: the
 * fragment's own GameObject, a reference Transform, the split-time physics settings for this
 * fragment and its own recovery settings.
 */
using UnityEngine;
using NaughtyAttributes;
using Views.Physics.Fragment.RecoveryProperty;
using Views.Physics.Fragment.SplitProperty.Setting;

namespace Views.Physics.Fragment
{
    public class FragmentInfo : MonoBehaviour
    {
        public GameObject Fragment => gameObject;

        [SerializeField, Label("位置の参照"), AllowNesting]
        public Transform PositionReference;

        [SerializeField, Label("分離時の設定"), AllowNesting]
        public FixablePropertyCollection SplitProperty = new FixablePropertyCollection();

        [SerializeField, Label("戻る時の設定"), AllowNesting]
        public RecoveryPropertyFactory RecoveryPropertyFactory = new RecoveryPropertyFactory();
    }
}
