/*
 * Drives one party member's face icon: the face tint, a status icon, an optional alert level,
 * skill slots and the revive-count masks. Show and Hide fade the icon through its CanvasGroup.
 * fadeCancellation_ lets a new Show or Hide stop a fade that is still running. Event handlers set
 * isDead_ and isTargeted_, and Update reads them each frame to choose the status sprite and tint
 * the face.
 */
using CriMana;
using DG.Tweening;
using Quabetro;
using Quabetro.Middleware;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Views.GameResidentUi.PartyPlanView;
using Views.GameResidentUi.PartyStatusView;
using UnityEngine.U2D;
using Cysharp.Threading.Tasks;
using System.Threading;
using Master;
using Views.GameResidentUi.PartyPlanView;
using TMPro;
using NaughtyAttributes;
using Game;

public partial class FigureFaceIcon : MonoBehaviour
{
    // 登場フレーム待つ数
    readonly int waitHideFrame_ = 120;

    [Header("キャラクターのアイコン")]
    [SerializeField]
    Image face_ = default;

    [Header("キャラクターのアイコンアトラス")]
    [SerializeField]
    SpriteAtlas faceAtlas_ = default;

    [Header("状態を示すアイコン")]
    [SerializeField]
    Image status_ = default;

    [Header("状態のUi Playable")]
    [SerializeField]
    UIPlayable statusUiPlayable_ = default;

    [Header("アイコン画像が入った Atlas")]
    [SerializeField]
    SpriteAtlas statusAtlas_ = default;

    [Header("キャラクターの名前")]
    [SerializeField]
    TextMeshProUGUI name_ = default;

    [Label("キャラクターのスキル\t (必須ではない)")]
    [SerializeField]
    CharacterSkill skillSet_ = default;

    [Label("キャラクターの状態アラート\t (必須ではない)")]
    [SerializeField]
    FigureStatusAlert statusAlert_ = default;

    [Label("単位で分けるHp")]
    [SerializeField]
    ValueUnitInfo hpUnitInfo_ = default;

    [Header("キャラクターのスタミナゲージが空っぽヒント")]
    [SerializeField]
    GaugeEmptyEffect staminaEmptyEffect_ = default;

    [Header("キャラクターのライフ")]
    [SerializeField]
    Image lifeImage_ = default;

    [Label("Canvas Group")]
    [SerializeField]
    CanvasGroup canvasGroup_ = default;

    [Label("消えるフレーム数")]
    [SerializeField]
    int fadeFrameCount_ = 5;

    /// <summary>
    /// One mask per extra life, each cloned from lifeImage_. The list only grows, so masks made for
    /// a larger maximum are kept.
    /// </summary>
    List<Image> reviveCountMasks_ = new List<Image>();


    /// <summary>
    /// Replaced by each Hide. Show cancels it so that an unfinished fade cannot lower the alpha or
    /// deactivate the icon afterward.
    /// </summary>
    CancellationTokenSource fadeCancellation_ = null;


    // 対象指定されている
    bool isTargeted_ = false;
    // 死亡している
    bool isDead_ = false;

    FigureViewModel figureViewModel_ = null;
    public int FigureId => figureViewModel_.Figure.Id;

    IReadOnlyFigureModel figureData_ => figureViewModel_.Figure;

    public void SetFigureTemplateId(Command.CreateFigureResponse res)
    {
        onCreateCharacter(res);
    }

    public void Show()
    {
        fadeCancellation_?.Cancel();
        canvasGroup_.alpha = 1.0f;
        gameObject.SetActiveEx(true);
    }

    public async UniTaskVoid Hide(bool needWait = false)
    {
        // The icon only fades out while the health gauge is full. Otherwise Hide leaves it as it
        // is.
        if (!figureViewModel_.Figure.HealthGauge.IsFull) {
            return;
        }

        fadeCancellation_?.Cancel();
        fadeCancellation_ = new CancellationTokenSource();

        if (needWait)
        {
            // Only destruction cancels this wait. If Show runs during it, the fade below links to
            // the already-cancelled token and stops at its first frame.
            await UniTask.DelayFrame(waitHideFrame_, cancellationToken: this.GetCancellationTokenOnDestroy());
        }

        await displayFade(fadeFrameCount_, 0.0f);
    }

    async UniTask displayFade(int frame, float goalValue)
    {
        var frameCount = 0;
        var currentAlpha = canvasGroup_.alpha;
        while (frameCount < frame)
        {
            // The alpha is blended from its value at the start of the fade. With 5 frames toward 0
            // from 1, it goes 1, 0.8, 0.6, 0.4, 0.2, and is then set exactly to 0.
            var rate = frameCount / (float)frame;
            var newAlpha = Mathf.Lerp(currentAlpha, goalValue, rate);
            canvasGroup_.alpha = newAlpha;
            frameCount++;

            // Cancelling through Show, a newer Hide or destruction ends the loop with an
            // exception, so the final alpha and activation steps are skipped.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(fadeCancellation_.Token, this.GetCancellationTokenOnDestroy());
            await UniTask.WaitForEndOfFrame(cts.Token);
        }

        canvasGroup_.alpha = goalValue;
        // Only a goal of exactly 0 deactivates the object.
        var invisible = goalValue == 0.0f;
        gameObject.SetActiveEx(!invisible);
    }

    public void UpdateSkillSet()
    {
        skillSet_?.SetSlot(CharacterSkill.SkillSlotType.Main, figureData_.AttackSkill);
        skillSet_?.SetSlot(CharacterSkill.SkillSlotType.Sub, figureData_.SupportSkill);
    }

    void redrawMaxReviveCount(int maxLife) {
        // The first life needs no mask. For example, a maxLife of 3 gives 2 masks. lifeImage_ is
        // the hidden template that the clones copy.
        var reviveCountNum = maxLife - 1;
        lifeImage_.gameObject.SetActiveEx(false);

        // UI生成
        while (reviveCountMasks_.Count < reviveCountNum) {
            var iconRoot = Instantiate(lifeImage_, lifeImage_.transform.parent);
            iconRoot.gameObject.SetActive(true);
            // The mask is taken to be the first child of each clone.
            var mask = iconRoot.transform.GetChild(0);
            reviveCountMasks_.Add(mask.GetComponent<Image>());
        }

        // UI更新
        redrawReviveCount(figureData_.Life);
    }

    void redrawReviveCount(int life) {
        var reviveCountNum = life - 1;
        var maxReviveCount = figureData_.MaxLife - 1;
        // Mask i is active (blacked out) when i + 1 exceeds life - 1. With MaxLife 3 and life 2,
        // mask 0 is cleared and mask 1 stays black.
        for (int i = 0; i < maxReviveCount; ++i) {
            // 復帰した時は黒塗りが剥がれる
            reviveCountMasks_[i].gameObject.SetActiveEx(((i + 1) > reviveCountNum));
        }
    }

	// スタミナが空っぽになった
	void onStaminaEmpty(bool isEmpty)
	{
		if (staminaEmptyEffect_ != null)
		{
			if (isEmpty)
				staminaEmptyEffect_.Show();
			else
				staminaEmptyEffect_.Hide();
		}
	}

	// 対象指定されている
    void onTargetedBySomeone(bool isTargeted) {
        isTargeted_ = isTargeted;

        if(isTargeted_) {
            // The "In" clip plays only on becoming targeted. Clearing the target just lets Update
            // hide the status icon.
            statusUiPlayable_.Play("In");
        }
    }

    void onStartCoolDown(Command.CooldownResponse res) {
        skillSet_?.StartCoolDown(res.ActionKey, res.ActiveFrame);
    }

    void onFigureDeath(int a) {
        isDead_ = true;
    }

    void onFigureRevive() {
        isDead_ = false;
    }

    void checkStatusAlert() {
        var figureInfo = figureData_;
        var level = FigureStatusAlert.AlertLevel.None;
        // Dying takes priority over a low health gauge. In any other case the alert level is None.
        if(figureInfo.IsDying) {
            level = FigureStatusAlert.AlertLevel.High;
        } else if(figureInfo.HealthGauge.IsMatchRemainingState(PointGauge.RemainingState.Low)) {
            level = FigureStatusAlert.AlertLevel.Middle;
        }
        statusAlert_?.SetLevel(level);
    }

    void Update()
    {
        // Priority is dead, then targeted, then none. A dead figure shows the dying icon if it can
        // revive, and the died icon if not.
        if(isDead_) {
            status_.Enabled(true);
            var iconName = figureData_.CanRevive ? "InfoIconDying" : "InfoIconDied";
            status_.UpdateSprite(statusAtlas_, iconName);
        } else if(isTargeted_) {
            status_.Enabled(true);
            status_.UpdateSprite(statusAtlas_, "InfoIconTargeted");
        } else {
            status_.Enabled(false);
        }

        var color = isDead_ ? Color.gray : Color.white;
        face_.SetColor(color);
    }
}
