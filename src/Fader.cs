/*
 * Fades a full-screen board by animating a CanvasGroup's alpha. FadeOut drives the alpha to 1 and
 * FadeIn drives it to 0. Both go through one shared loop, and that loop cancels any fade still
 * running before it begins.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class Fader : MonoBehaviour
{
  public Image Board;
  CanvasGroup canvasGroup_;

  CancellationTokenSource fadeCancel_;

  void Awake()
  {
    canvasGroup_ = gameObject.GetComponentSafe<CanvasGroup>();
    // The screen starts fully clear.
    canvasGroup_.alpha = 0;
  }
  public async UniTask FadeOut(float duration = 0.5f, Option option = null)
  {
    option ??= new Option();

    // Color.clear means no colour was given. FadeOut then falls back to black, while FadeIn below
    // keeps the board's current colour.
    if (option.Color != Color.clear)
    {
      Board.color = option.Color;
    }
    else
    {
      Board.color = Color.black;
    }

    int alphaTo = 1;
    await fadeProcess(alphaTo, duration);
  }

  async UniTask fadeProcess(float goalAlpha, float duration)
  {
    // Cancelling the old token makes the earlier fade's Yield throw, so only the newest fade
    // writes the alpha.
    fadeCancel_?.Cancel();
    fadeCancel_ = new CancellationTokenSource();
    float oriAlpha = canvasGroup_.alpha;
    // Unscaled time keeps fades moving even while the game's time scale is zero.
    float startTime = Time.unscaledTime;

    while (canvasGroup_.alpha != goalAlpha)
    {
      // Mathf.Lerp clamps the rate to 0..1, so the loop ends once the elapsed time reaches the
      // duration. For example, fading 0 to 1 over 0.5s gives alpha 0.5 at 0.25s.
      float rate = (Time.unscaledTime - startTime) / duration;
      float newAlpha = Mathf.Lerp(oriAlpha, goalAlpha, rate);
      newAlpha = Mathf.Clamp(newAlpha, 0, 1);
      canvasGroup_.alpha = newAlpha;
      await UniTask.Yield(PlayerLoopTiming.TimeUpdate, fadeCancel_.Token);
    }

    canvasGroup_.alpha = goalAlpha;
  }

  public async UniTask FadeIn(float duration = 0.5f, Option option = null)
  {
    option ??= new Option();

    if (option.Color != Color.clear)
    {
      Board.color = option.Color;
    }

    int alphaTo = 0;
    await fadeProcess(alphaTo, duration);
  }

  public class Option
  {
    public Color Color = Color.clear;
  }
}
