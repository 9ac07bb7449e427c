/*
 * Shows one button hint with an icon and text, and also serves as the template its own
 * PoolBehaviour clones from. UiFooter calls ReleaseAll and then CloneSelf once for each hint, so
 * every hint shown is a pooled instance.
 */
using Quabetro;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UtageExtensions;

/// <summary>
/// Makes sure the pool that pool_ looks up always exists on this object.
/// </summary>
[RequireComponent(typeof(PoolBehaviour))]
public class UiFooterActionHint : MonoBehaviour
{
    [Label("アイコン")]
    [SerializeField]
    private Image icon_;

    [Label("ヒント文字")]
    [SerializeField]
    private TextMeshProUGUI messageText_;

    private PoolBehaviour poolCache_;
    /// <summary>
    /// Looks up the component once and reuses it on later calls.
    /// </summary>
    private PoolBehaviour pool_
    {
        get
        {
            if (poolCache_ == null)
            {
                poolCache_ = GetComponent<PoolBehaviour>();
            }

            return poolCache_;
        }
    }

    public UiFooterActionHint CloneSelf()
    {
        // Returns the UiFooterActionHint on the pooled instance, ready for SetIcon and SetText.
        return pool_.CreateOrReuse().GetComponent<UiFooterActionHint>();
    }

    public void ReleaseAll()=>pool_.ReleaseAll();

    public void SetIcon(Sprite sprite)
    {
        icon_.SetSprite(sprite);
    }

    public void SetText(string text)
    {
        messageText_.text = text;
    }
}
