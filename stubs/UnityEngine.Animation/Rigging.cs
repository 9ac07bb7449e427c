// Stand-in for Unity's Animation Rigging Rig (UnityEngine.Animations.Rigging): keeps its weight, solves nothing.
namespace UnityEngine.Animations.Rigging
{
    public class Rig : MonoBehaviour
    {
        [Range(0f, 1f)] [SerializeField] float m_Weight = 1f;
        public float weight { get => m_Weight; set => m_Weight = Mathf.Clamp01(value); }
    }
}
