/*
 * Shows one buff row: SetBuff writes the buff's name and uses the highlight color when the buff is
 * flagged Updated, otherwise the text's original color.
 */
using Game;
using NaughtyAttributes;
using TMPro;
using UnityEngine;

public class CharacterDataBuffInfo : MonoBehaviour
{
    [Label("効果文字")]
    [SerializeField]
    TextMeshProUGUI effectDescriptionText_;
    
    [Label("効果値")]
    [SerializeField]
    TextMeshProUGUI effectValueText_;

    [Label("ハイライト色")]
    [SerializeField]
    [AllowNesting]
    Color highlightColor_;

    Color normalColor_;


    #region Setup
    private void Awake()
    {
        // This must run before SetBuff, which restores the color captured here for buffs not
        // flagged Updated.
        normalColor_ = effectDescriptionText_.color;
    }
    #endregion

    #region API
    public void SetBuff(DisplayFigureParam.DisplayStatus buffInfo)
    {
        // とりあえず効果文字だけ
        effectDescriptionText_.text = buffInfo.Name;

        // 色替え
        effectDescriptionText_.SetColor(buffInfo.Updated ? highlightColor_ : normalColor_);
    }
    #endregion

}
