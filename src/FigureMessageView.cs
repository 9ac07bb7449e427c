/*
 * Registers the two message kinds this figure shows: damage text drawn from the text pool, and
 * life-status messages that draw on both the icon and text pools, each sharing the common info.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using Game;
using NaughtyAttributes;
using Views.FigureUi.FigureTextMessageView;

public class FigureMessageView : FigureMessageViewBase<Views.FigureUi.FigureTextMessageView.Message.FigureMessage.CommonInfo>
{
    [SerializeField,Label("文字メッセージPool")]
    private TextMessagePool textMsgPool_;

    [SerializeField, Label( "アイコンメッセージのPool" )]
    private IconMessagePool iconMsgPool_;

    protected override void setUpMsgList()
    {
        addMsg( new DamageMessage( textMsgPool_, msgCommonInfo ) );
        addMsg( new Views.FigureUi.FigureTextMessageView.Message.LifeStatusMessage( iconMsgPool_, textMsgPool_, msgCommonInfo ) );
    }
}
