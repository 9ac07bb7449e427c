// A map object's minimap icon: unexplored, default, used and locked looks, each a colour and sprite.
using UnityEngine;

namespace Quabetro.MiniMap
{
    public class UiMapIcon : MonoBehaviour, IMiniMapIconAction
    {
        [SerializeField] private UiMapMarkType markType_;
        [SerializeField] private SpriteRenderer renderer_;
        [SerializeField] private MiniMapColorPackData unexplored_;
        [SerializeField] private MiniMapColorPackData default_;
        [SerializeField] private MiniMapColorPackData used_;
        [SerializeField] private MiniMapColorPackData locked_;

        public UiMapMarkType MarkType => markType_;

        /// <summary>
        /// Set once the icon has been shown in any look but the unexplored one.
        /// </summary>
        public bool IsExplored { get; private set; }

        public bool IsOnLocked { get; private set; }

        /// <summary>
        /// When set, the first SetToDefault shows the locked look instead (a gimmick that needs an item).
        /// </summary>
        public bool IsFirstShownWithLockedState { get; set; }

        /// <summary>
        /// The map object this icon stands for.
        /// </summary>
        public Transform Source { get; set; }

        public void SetToUnexplore()
        {
            IsExplored = false;
            IsOnLocked = false;
            apply(unexplored_);
        }

        public void SetToDefault()
        {
            if (!IsExplored && IsFirstShownWithLockedState)
            {
                SetToLock();
                return;
            }

            IsExplored = true;
            IsOnLocked = false;
            apply(default_);
        }

        public void SetToUsed()
        {
            IsExplored = true;
            IsOnLocked = false;
            apply(used_);
        }

        public void SetToLock()
        {
            IsExplored = true;
            IsOnLocked = true;
            apply(locked_);
        }

        // The icon stands where the map object it stands for is (a figure's icon follows it).
        void LateUpdate()
        {
            if (Source) transform.position = Source.position;
        }

        // UiMap disables the icons of other floors; the icon is hidden with them.
        void OnEnable() => setVisible(true);

        void OnDisable() => setVisible(false);

        private void setVisible(bool visible)
        {
            if (target() != null) renderer_.enabled = visible;
        }

        private void apply(MiniMapColorPackData look)
        {
            if (target() == null) return;
            renderer_.color = look.Color;
            if (look.Sprite != null) renderer_.sprite = look.Sprite;
        }

        private SpriteRenderer target() => renderer_ != null ? renderer_ : renderer_ = GetComponentInChildren<SpriteRenderer>(true);
    }
}
