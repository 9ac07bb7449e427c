/*
 * Drives one slot in the special-action panel: its icon, skill name, cooldown text and owner icon.
 * Each frame Update polls the Usable delegate to dim or brighten the icon. Select, Deselect and
 * Decide switch the selection images and play UIPlayable clips. Decide can instead run a manual
 * animation that pulses a clone of the icon and then destroys it.
 */
using System;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using NaughtyAttributes;
using TMPro;
using UIPlayables;
using UiAction;
using UnityEngine;
using UnityEngine.UI;
using Views.GameResidentUi.PartyStatusView;
using Image = UnityEngine.UI.Image;
// ReSharper disable PossibleNullReferenceException

namespace Views.GameResidentUi.SpecialActionView
{
    public class ActionSlotPanel : MonoBehaviour
    {
        [Label("アイコン")]
        [SerializeField] private Image icon_ = null;

        [Label("名前")]
        [SerializeField] private SkillName name_ = null;
        
        [Label("クールダウンタイムの文字")]
        [SerializeField] private TextMeshProUGUI coolDownText_ = null;

        [Label("アイコン選択状態用の画像")]
        [SerializeField] private Image iconSelectImage_ = null;

        [Label("背景選択状態用の画像")]
        [SerializeField] private Image selectedBgImage_ = null;

        [Label("UiPlayable")]
        [SerializeField] private UIPlayable uiPlayable_ = null;

        [Label("IconのCanvasGroup")]
        [SerializeField] private CanvasGroup iconCanvasGroup_;
        
        [Label("CanvasGroup")]
        [SerializeField] private CanvasGroup canvasGroup_;

        [Label("所有者のアイコン")]
        [SerializeField] private UserIcon userIcon_;

        [Label("クールダウン")]
        [SerializeField] private SlotCoolDown coolDown_;

        public string IdentificationKey;
        
        public bool IsSelecting { get; private set; } = false;

        public Func<bool> Usable { get; set; }

        /// <summary>
        /// With no Usable delegate set, the icon colour is left as it was last set.
        /// </summary>
        private void Update()
        {
            if (Usable != null)
                SetActionIconUsable(Usable());
        }

        public void SetEnable(bool enable)
        {
            gameObject.SetActiveEx(enable);
        }

        public void SetActionIconUsable(bool enable)
        {
            var showAsUsable = enable;
            // While a cooldown is counting, the icon stays fully lit even if enable is false.
            if (coolDown_ != null)
                showAsUsable =  coolDown_.IsCoolDownCounting || enable; 
            // Unusable icons are tinted to 20% grey with full opacity.
            var color = showAsUsable  ? Color.white : new Color(0.2f, 0.2f, 0.2f, 1);
            icon_.SetColor(color);
            userIcon_?.SetColor(color);
        }

        public void SetUserIcon(string icon)
        {
            userIcon_.Set(icon);
        }

        public void Set(Sprite iconSprite, string name, int coolDown)
        {
            if (icon_ != null)
                icon_.SetSprite(iconSprite);
            icon_.enabled = iconSprite != null;

            if (name_ != null)
                name_.Set(name);
            if (coolDownText_ != null)
                coolDownText_.text = coolDown != 0 ? coolDown.ToString() : string.Empty;
            // Each new Set resets the cooldown display to 0.
            coolDown_?.SetCoolDownValue(0);
        }

        public void ShowName() => name_.Show();
        public void HideName() => name_.Hide();
        
        public void Select()
        {
            // The background highlight is shown even if the action is unusable; the icon
            // highlight, the selecting flag and the select animation only apply when it is usable.
            selectedBgImage_?.gameObject.SetActive(true);
            if (Usable != null && !Usable())
                return;
            IsSelecting = true;
            iconSelectImage_?.gameObject.SetActiveEx(true);
            uiPlayable_?.Play("OnSelect");
        }
        
        public void Deselect()
        {
            // Clears every selection visual whatever the usable state was.
            IsSelecting = false;
            selectedBgImage_?.gameObject.SetActive(false);
            iconSelectImage_?.gameObject.SetActiveEx(false);
            uiPlayable_?.Play("DeSelect");
        }

        public void Decide(bool uiPlayableAnimation = true)
        {
            // Chooses the UIPlayable "Decide" clip or the code-driven clone animation; the clone
            // animation is fire-and-forget.
            if (uiPlayableAnimation)
                uiPlayable_?.Play("Decide");
            else
                decideAnimation().Forget();
        }

        public async UniTask FadeOut()
        {
            // Without a CanvasGroup, the fade is skipped and returns at once.
            if (canvasGroup_ == null)
                return;

            await UiCommonAction.CanvasFadeOut(canvasGroup_, 0.1f);
        }

        public async UniTask FadeIn()
        {
            if (canvasGroup_ == null)
                return;

            await UiCommonAction.CanvasFadeIn(canvasGroup_, 0.1f);
        }
        
        public void SetCanvasGroupAlpha(float value) => canvasGroup_.alpha = value;

        private async UniTask decideAnimation()
        {
            //tmpにあげてアニメーションして消して強制で完了する
            var cloneIcon = Instantiate(iconCanvasGroup_.gameObject,
                iconCanvasGroup_.transform.position,
                iconCanvasGroup_.transform.rotation,
                transform.parent.parent);
            iconCanvasGroup_.alpha = 0;
            var canvasGroup = cloneIcon.GetComponent<CanvasGroup>();
            // The clone's alpha is then not scaled by alpha in parent CanvasGroups.
            canvasGroup.ignoreParentGroups = true;
            var sizeDuration = 0.1f;
            // Two pulses to 95% and back, each step 0.1 s, take 0.4 s in all; a 0.5 s hold
            // follows.
            var reduceScale = cloneIcon.transform.localScale * 0.95f;
            var expansionScale = cloneIcon.transform.localScale * 1f;
            await scaleTarget(cloneIcon, reduceScale, sizeDuration);
            await scaleTarget(cloneIcon, expansionScale, sizeDuration);
            await scaleTarget(cloneIcon, reduceScale, sizeDuration);
            await scaleTarget(cloneIcon, expansionScale, sizeDuration);
            await UniTask.Delay(500);
            // The real icon comes back before the clone fades over 0.1 s, so the icon stays
            // visible after the clone is destroyed.
            iconCanvasGroup_.alpha = 1;
            var waitFadeOut = true;
            float fadeTime = 0.1f;
            DOTween.To(() => canvasGroup.alpha
                , value => canvasGroup.alpha = value
                , 0,
                fadeTime)
                .OnComplete(() => waitFadeOut = false);
            await UniTask.WaitWhile(() => waitFadeOut);
            Destroy(cloneIcon);
        }

        private async UniTask scaleTarget(GameObject target, Vector3 scale, float duration)
        {
            // Turns the tween's OnComplete into an awaitable flag; the method returns only after
            // OnComplete has run.
            bool wait = true;
            target.transform.DOScale(scale, duration).OnComplete(() => wait = false);
            await UniTask.WaitWhile(() => wait);
        }

        /// <summary>
        /// Starts the cooldown for the given frame count, passing null as the second argument,
        /// without awaiting it.
        /// </summary>
        public void StartCoolDown(int frame) => coolDown_.StartCoolDown(frame, null).Forget();
    }
}
