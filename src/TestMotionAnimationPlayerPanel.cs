/*
 * A UI panel that shows text in a serialized Text component; the text is cleared on Awake and
 * replaced through SetText.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 表示テストMotionAnimationPlayerのパネル
/// </summary>
public class TestMotionAnimationPlayerPanel : MonoBehaviour
{
    [SerializeField] private Text text;

    #region UnityMessage

    private void Awake()
    {
        text.text = "";
    }

    #endregion

    #region PublicMethod

    public void SetText(string text)
    {
        this.text.text = text;
    }
    #endregion
}
