using UnityEngine;

namespace RenriRia
{
    /// <summary>
    /// Sits beside an Animator and puts it into DefaultState: at Start, or at once when the state is
    /// set after Start (an empty state leaves the Animator's own default).
    /// </summary>
    public class EasyAnimator : MonoBehaviour
    {
        [SerializeField] private string defaultState_;

        private Animator animator_;
        private bool started_;

        public string DefaultState
        {
            get => defaultState_;
            set
            {
                defaultState_ = value;
                if (started_) play();
            }
        }

        private void Start()
        {
            started_ = true;
            play();
        }

        private void play()
        {
            if (string.IsNullOrEmpty(defaultState_)) return;
            if (animator_ == null) animator_ = GetComponent<Animator>();
            if (animator_ != null) animator_.Play(defaultState_);
        }
    }
}
