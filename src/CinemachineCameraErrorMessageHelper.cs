/*
 * Turns a MsgTexts tag into a fixed Japanese message template and passes it, with format
 * arguments, to the driver's logger at warning or error level. Log skips the lookup and forwards a
 * raw message instead. The logger is the driver passed to the constructor.
 */
using System.Collections.Generic;
using Cinemachine;
using Quabetro.CameraSystem;
using UnityEngine;

// カメラ用エラーメッセージ出力
public class CinemachineCameraErrorMessageHelper : MonoBehaviour
{
    /// <summary>
    /// Has one entry for each of the eight MsgTexts values. A tag without an entry would make
    /// LogWarning or LogError throw KeyNotFoundException. The {0} in some templates is meant for
    /// the first element of args.
    /// </summary>
    private Dictionary<CinemachineCameraErrorMessageHelper.MsgTexts, string> MsgMap
        = new Dictionary<CinemachineCameraErrorMessageHelper.MsgTexts, string>()
    {
        {
            CinemachineCameraErrorMessageHelper.MsgTexts.FoundSameCameraTypes,
            "同じタプルのCmカメラが発見しました => {0} ※カメラタイプは唯一すべきです。\n" +
            "このカメラの命名はタイプ名に揃えてください　例：Enumタイプ名 CM カメラ種類"
        },
        {
            CinemachineCameraErrorMessageHelper.MsgTexts.NotFoundTargetCameraType,
            "指定のタイプが見つかりません！ {0} (CinemachineCameraプレハブの中にその名前が付けているカメラがない)"
        },
        {
            CinemachineCameraErrorMessageHelper.MsgTexts.NullTargetGroup,
            "カメラターゲットグループは空（NULL）なので、カメラターゲットグループの機能が使えませんでした！"
        },
        {
            CinemachineCameraErrorMessageHelper.MsgTexts.NullCinemachineImpulseSource,
            "カメラシェークの発信器は空（NULL）なので、カメラシェークができませんでした！"
        },
        {
            CinemachineCameraErrorMessageHelper.MsgTexts.NullInputValue,
            "代入の値は空（NULL）！ process => {0}"
        },
        {
            CinemachineCameraErrorMessageHelper.MsgTexts.SameMemberAtTargetGroup,
            " 指定の [{0}] ターゲットはもう既にターゲットグループの中にいます"
        },
        {
            CinemachineCameraErrorMessageHelper.MsgTexts.NullCinemachineBrain,
            "[CinemachineBrain]が設定されていませんから、一部カメラの機能が使えませんでした！"
        },
        {
            CinemachineCameraErrorMessageHelper.MsgTexts.NullCinemachineCameraOffset,
            "現在のカメラ({0})は[CinemachineCameraOffset]が付けてないので、位置の補正調整はできませんでした！"
        }
    };
    
    /// <summary>
    /// Set only by the constructor, which stores the driver through its
    /// ILoggerExtension&lt;CinemachineCameraDriver&gt; view.
    /// </summary>
    protected ILoggerExtension<CinemachineCameraDriver> log_;

    public CinemachineCameraErrorMessageHelper(CinemachineCameraDriver driver)
    {
        this.log_ = driver;
    }
    
    public void Log(string msg, params object[] args)
    {
        log_.Log(msg, args);
    }

    /// <summary>
    /// Looks up the template for the tag and forwards it with args unchanged.
    /// </summary>
    public void LogWarning(MsgTexts tag, params object[] args)
    {
        log_.LogWarning(MsgMap[tag], args);
    }

    public void LogError(MsgTexts tag, params object[] args)
    {
        log_.LogError(MsgMap[tag], args);
    }

    /// <summary>
    /// The numbers only label the tags. The message map is keyed by the enum, so its entry order
    /// does not have to match.
    /// </summary>
    public enum MsgTexts
    {
        FoundSameCameraTypes = 0,
        NotFoundTargetCameraType = 1,
        NullTargetGroup = 2,
        NullCinemachineImpulseSource = 3,
        NullInputValue = 4,
        NullCinemachineBrain = 5,
        NullCinemachineCameraOffset = 6,
        SameMemberAtTargetGroup = 7,
    }
}
