/*
 * Pages through a debug menu by moving its scroll position in steps of debugSystem_.MinNodeLength
 * items. Next and Back shift the page index by one, and menuUpdate clamps it.
 */
using UnityEngine;
using TMPro;

namespace RenriRia.Debug
{
    public class DebugMenuPagingSystem : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI pageCountText_;
        [SerializeField]
        private ObjectDebugMenu debugMenu_;
        [SerializeField]
        private ObjectDebug debugSystem_;
        [SerializeField, Header("1ページに表示するメニュー数")]
        private const int MaxMenuCount_ = 10;

        private MonoBehaviour NextButton;
        private MonoBehaviour BackButton;

        private static int FirstPageCount = 1;

        private int index_ = 0;

        // Start is called before the first frame update
        void Start()
        {
            // The first page is numbered 1, so subtracting 1 gives the 0-based index 0.
            index_ = FirstPageCount - 1;

            menuUpdate();
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void Next()
        {
            ++index_;
            menuUpdate();
        }

        public void Back()
        {
            --index_;
            menuUpdate();
        }

        // 現在のページから目的のページに飛ぶ
        private void menuUpdate()
        {
            // The page index is clamped to the range 0 to floor(Count / MinNodeLength). With 25
            // items and 10 per page, it stays within 0 to 2, and page 2 moves to item 20.
            index_ = (int)Mathf.Clamp(index_, 0, Mathf.Floor(debugMenu_.Count / debugSystem_.MinNodeLength));

            debugMenu_.MovePositionAt(index_ * debugSystem_.MinNodeLength);
        }

        private void pageCountUpdate()
        {
            index_ = Mathf.RoundToInt(
            (float)((debugMenu_.CurrentItemIndex + 1) / debugSystem_.MinNodeLength));

            pageCountText_.text = (index_ + 1).ToString();
        }
    }
}
