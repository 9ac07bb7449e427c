/*
 * Drives a footer bar holding a message, a row of button hints, and a background whose position
 * and size come from preset tables. Awake turns the button sprite list into a lookup that both
 * hint setters use to find an icon for each gamepad button. Each hint setter first releases every
 * pooled hint and then clones one new hint for each entry, so a call replaces the whole row.
 * Location and size are chosen by enum and looked up in inspector lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using TMPro;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;
using UtageExtensions;

public class UiFooter : MonoBehaviour
{
    [Serializable]
    public enum BackgroundSize
    {
        Default,
        Small,
    }

    /// <summary>
    /// Pairs a size preset with a width (x) and a height (y) for the background.
    /// </summary>
    [Serializable]
    private struct BackgroundSizeInfo
    {
        public BackgroundSize Size;
        public Vector2 Value;
    }

    [Serializable]
    public struct ButtonSprite
    {
        [Label("ボタンタイプ")]
        [AllowNesting] 
        public GamepadButton ButtonType;
        
        [Label("ボタンのアイコンタイプ")]
        [AllowNesting, ShowAssetPreview(64, 64)]
        public Sprite IconSprite;
    }

    [Serializable]
    public enum Location
    {
        Default,
        Height,
    }

    /// <summary>
    /// Pairs a location preset with the anchored position applied to the footer.
    /// </summary>
    [Serializable]
    private struct LocationInfo
    {
        public Location Location;
        public Vector2 AnchoredPosition;
    }

    [Label("メッセージ")]
    [SerializeField]
    private TextMeshProUGUI messageText_;

    [Label("背景")]
    [SerializeField]
    private RectTransform backgroundTransform_;

    [Label("ボタン挙動のヒント")]
    [SerializeField]
    private UiFooterActionHint actionHint_;

    [Label("ボタン画像リスト")]
    [SerializeField]
    private List<ButtonSprite> buttonSpriteList_;

    [Label("座標リスト")]
    [SerializeField]
    private List<LocationInfo> locationInfos_;

    [Label("サイズリスト")]
    [SerializeField]
    private List<BackgroundSizeInfo> sizeInfos_;

    /// <summary>
    /// Filled in Awake, so the hint setters rely on Awake having run first.
    /// </summary>
    private Dictionary<GamepadButton, Sprite> buttonSpriteDic_ = new Dictionary<GamepadButton, Sprite>();

    private void Awake()
    {
        foreach (var i in buttonSpriteList_)
        {
            // Dictionary.Add throws on a repeated key, so each button type may appear only once in
            // the sprite list.
            buttonSpriteDic_.Add(i.ButtonType, i.IconSprite);
        }
    }

    public void SetMessage(string text)
    {
        messageText_.text = text;
        
        // The message object is hidden when the text is empty and shown otherwise.
        messageText_.gameObject.SetActiveEx(!text.IsNullOrEmpty());
    }

    /// <summary>
    /// Takes lines separated by '\n', each written as ButtonName:Message; "South:Decide\nEast:Back"
    /// gives two hints in that order.
    /// </summary>
    public void SetButtonHint(string hintSetting)
    {
        // Returns the hints from the previous call to the pool before building the new row.
        actionHint_.ReleaseAll();
        var hintList = hintSetting.Split('\n');

        foreach (var hint in hintList)
        {
            // Lines with no colon are skipped and make no hint.
            if (!hint.Contains(':'))continue;
            
            // Only the first two parts are used, so in "South:Use:Item" the text after the second
            // colon is dropped.
            var hintSplit = hint.Split(':');
            var buttonType = hintSplit[0];
            var message = hintSplit[1];
            
            var actionHint =actionHint_.CloneSelf();
            Sprite sprite;
            // A name that parses as a GamepadButton but has no sprite entry gets no icon, as in
            // the list overload.
            if (Enum.TryParse(buttonType, out GamepadButton type))
            {
                buttonSpriteDic_.TryGetValue(type, out sprite);
            }
            else
            {
                // A button name that does not parse still gets a hint, with no icon and only the
                // text.
                sprite = null;
            }
            
            actionHint.SetIcon(sprite);
            actionHint.SetText(message);
        }
    }
    
    /// <summary>
    /// Same result as the string overload, but takes typed keys and keeps the list order.
    /// </summary>
    public void SetButtonHint(List<KeyValuePair<GamepadButton, string>> hintSettingList)
    {
        actionHint_.ReleaseAll();
        
        foreach (var hintSetting in hintSettingList)
        {
            var actionHint =actionHint_.CloneSelf();
            
            // Buttons with no sprite entry get a hint with no icon.
            if (!buttonSpriteDic_.TryGetValue(hintSetting.Key, out var sprite))
            {
                sprite = null;
            }

            actionHint.SetIcon(sprite);
            actionHint.SetText(hintSetting.Value);
        }
    }

    public void SetLocation(Location location)
    {
        foreach (var i in locationInfos_)
        {
            // Every matching entry is applied, so with duplicates the last one wins; with no match
            // the position stays as it was.
            if (i.Location == location)
            {
                transform.RectTransform().SetAnchoredPosition(i.AnchoredPosition);
            }
        }
    }

    public void SetBackgroundSize(BackgroundSize size)
    {
        foreach (var i in sizeInfos_)
        {
            // Same matching as SetLocation: the last matching entry sets both width and height,
            // and no match leaves the size unchanged.
            if (i.Size == size)
            {
                backgroundTransform_.SetWidth(i.Value.x);
                backgroundTransform_.SetHeight(i.Value.y);
            }
        }
    }
}
