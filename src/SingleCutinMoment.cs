/*
 * Drives one cut-in prefab through its lifecycle. Open fills the message, the character sprite and
 * an optional icon, then plays the UIPlayable "Open" state. Close plays "Close" and hides the
 * object. Both wait on a single completion flag that the end event of every state sets. Animation
 * event handlers PlaySe and PlayVoice parse JSON payloads and only play audio when the payload's
 * Id equals the id given to Open.
 */
using Cinemachine;
using Cysharp.Threading.Tasks;
using CriWare;
using UnityEngine;
using UnityEngine.Assertions;
using System;
using UnityEngine.Serialization;
using UnityEngine.U2D;

using Cysharp.Threading.Tasks.Linq;
using Master;
using NaughtyAttributes;
using TMPro;
using Ui;
using Ui.UiMediator;
using UnityEngine.UI;
using Zenject;
using UniRx;

/// <summary>
/// カットイン一つ分の処理
/// </summary>
public class SingleCutinMoment : MonoBehaviour
{
    UIPlayable uiPlayable_;

    /// <summary>メッセージの表示用テキスト</summary>
    [Header("表示用テキスト")]
    public TextMeshProUGUI MessageText;

    /// <summary>キャラクター画像</summary>
    [Header("キャラクター画像")]
    public Image CharacterImage;

    [Header("FigureImages/CharaName/XXX = XXXの部分を入力する")]
    public string CutinImageKey;

    /// <summary>メッセージに表示するアイコン</summary>
    [Header("メッセージアイコン")]
    [SerializeField]
    private Image icon_ = default;

    /// <summary>アイコンのAtlas</summary>
    [Header("アイコンのアトラス")]
    [SerializeField]
    private SpriteAtlas spriteAtlas_ = default;

    /// <summary>UI全般のAtlas</summary>
    [Header("Ui全般のアトラス")]
    [SerializeField]
    private SpriteAtlas uiAtlas_ = default;

    private string avatarKey_;
    private string id_;

    private void Awake()
    {
        uiPlayable_= GetComponent<UIPlayable>();
        // GameTime mode makes the timeline advance with scaled game time.
        uiPlayable_.directorUpdateMode = UnityEngine.Playables.DirectorUpdateMode.GameTime;
        foreach (var state in uiPlayable_.states)
        {
            // Every state sets the same flag, so whichever state ends next releases the current
            // playAnimation wait.
            state.onAnimationEnd.AddListener(() => animationComplete_ = true);
        }
    }

    public async UniTask Open(string id, string messageText, string avatarKey, Sprite icon = null)
    {
        id_ = id;
        avatarKey_ = avatarKey;

        if (MessageText)
        {
            MessageText.text = messageText;
        }

        if (CharacterImage)
        {
            Sprite characterImage = null;
            // The character sprite comes from the first matching source: this specific id, then a
            // loaded figure image, then a party icon. If none matches, the sprite is set to null.
            if (id == "LaiosEatMagicStone")
            {
                characterImage = uiAtlas_.GetSpriteSafe("PlanIconOff009");
            }
            else if (!string.IsNullOrEmpty(CutinImageKey))
            {
              characterImage = await Toybox.Instance.LoadFigureImage($"{avatarKey_}/{CutinImageKey}", this.GetCancellationTokenOnDestroy());
            }
            else if (spriteAtlas_ != null && avatarKey_.TryGetPartyId(out var partyId))
            {
                characterImage = spriteAtlas_.GetSpriteSafe($"PartyIcon{partyId}");
            }

            CharacterImage.sprite = characterImage;
        }

        if (icon_ != null)
        {
            // The icon Image is disabled when no sprite was passed, so it shows nothing.
            icon_.enabled = icon != null;
            icon_.SetSprite(icon, false);
        }

        // The object ends up active before "Open" plays, which matters because CutinEventView
        // leaves it inactive after spawning.
        gameObject.SetActive(false);
        await UniTask.WaitForEndOfFrame();
        gameObject.SetActive(true);
        
        await playAnimation("Open");
    }

    public async UniTask Close()
    {
        await playAnimation("Close");

        gameObject.SetActive(false);
    }

    bool animationComplete_ = false;
    private UniTask playAnimation(string name)
    {
        // The flag is cleared before Play, so a true left by an earlier animation cannot end this
        // wait immediately.
        animationComplete_ = false;
        uiPlayable_.Play(name);
        return UniTask.WaitUntil(() => animationComplete_);
    }

    public void PlayVoice(string eventData)
    {
        var data = parse(eventData);
        // Events whose Id differs from the one passed to Open are ignored.
        if (!isMatchId(data.Id)) return;
        // The voice uses the avatar key stored by Open.
        MonoSingleton<AudioSystem>.Instance.PlayVoice(avatarKey_, data.names);
    }

    public void PlaySe(string eventData)
    {
        var data = parse(eventData);
        if (!isMatchId(data.Id)) return;
        MonoSingleton<AudioSystem>.Instance.PlaySe(data.names);
    }

    bool isMatchId(string id)
    {
        return id == id_;
    }

    private EventData parse(string eventData)
    {
        return JsonUtility.FromJson<EventData>(eventData);
    }

    /// <summary>
    /// JsonUtility maps public fields by name, so payload keys must be exactly Id and names.
    /// </summary>
    [Serializable]
    class EventData
    {
        public string Id;
        public string names;
    }
}
