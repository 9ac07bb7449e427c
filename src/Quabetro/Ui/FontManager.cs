/*
 * Swaps the fallback font of TextMeshPro font assets by language. FontManager hands one LangType
 * to every FontAsset in its list. Each of those replaces its font's fallback table with the single
 * entry whose index equals the enum's integer value.
 */
using Game;
using Master;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Ui
{
  public class FontAsset : MonoBehaviourEx
  {
    [Header("制御対象")]
    [SerializeField]
    private TMPro.TMP_FontAsset font_ = default;

    [Header("各言語に対応したフォントアセット")]
    [SerializeField]
    private List<TMPro.TMP_FontAsset> fallbacks_ = default;

    public void Change(LangType lang)
    {
      var langIdx = (int)lang;

      // Example: three fallbacks cover indices 0 to 2, so a language with value 3 throws before
      // the table is cleared, and the previous fallback stays in place.
      if (langIdx > fallbacks_.Count - 1)
        throw new Exception($"フォントが未定の言語: {lang}".D().Text);

      font_.fallbackFontAssetTable.Clear();
      var cmd = fallbacks_[langIdx];
      font_.fallbackFontAssetTable.Add(cmd);
    }

    public void Reset()
    {
      font_.fallbackFontAssetTable.Clear();
      // Restores the fallback at index 0 as the only entry.
      font_.fallbackFontAssetTable.Add(fallbacks_[0]);
    }
  }

  public class FontManager : MonoSingleton<FontManager>
  {
    [Header("ゲーム内で使用するフォント")]
    [SerializeField]
    private List<FontAsset> fonts_ = default;

    public void Change(LangType lang)
    {
      foreach (var fontAsset in fonts_)
      {
        fontAsset.Change(lang);
      }
    }

    void Reset()
    {
      foreach (var fontAsset in fonts_)
      {
        fontAsset.Reset();
      }
    }
  }
}
