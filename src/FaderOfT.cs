/*
 * Fades all materials of the object's T renderers in or out by stepping their "_AlphaFade" shader
 * float once per frame. The constructor collects the materials and records starting alphas; FadeIn
 * raises only recorded materials, FadeOut lowers every material.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Unity.Mathematics;

public class Fader<T> : IFader where T : Renderer
{
	private readonly IEnumerable<Material>      targets_;
	private readonly int                        alphatFade_;
	private readonly Dictionary<Material,float> default_ = new();

	public Fader(GameObject g)
	{
		targets_ = g.GetComponentsInChildren<T>(true).SelectMany(v => v.materials);
		alphatFade_ = Shader.PropertyToID("_AlphaFade");
		// Only materials not on the URP Lit shader have a default alpha recorded, so FadeIn skips
		// materials without a default entry.
		foreach(var v in targets_.Where(v => !v.shader.name.Contains("Universal Render Pipeline/Lit")))
		{
			default_[v] = v.GetFloat(alphatFade_);
		}
	}

	public async UniTask FadeIn(CancellationToken token, int durationFrame)
	{
		// Each frame adds rate. For example, durationFrame 4 gives rate 0.25, so the loop runs
		// four frames.
		var rate = 1f / durationFrame;
		var cur = 0f;
		while(cur < 1)
		{
			foreach(var v in targets_)
			{
				if(!default_.TryGetValue(v, out var def)) continue;
				var alpha = v.GetFloat(alphatFade_);
				// The min caps the alpha at its recorded value.
				alpha = math.min(def, alpha + rate);
				v.SetFloat(alphatFade_, alpha);
			}

			cur += rate;
			// Cancelling the token ends the fade partway, leaving the alphas where they are.
			await UniTask.Yield(PlayerLoopTiming.Update, token);
		}
	}
	public async UniTask FadeOut(CancellationToken token, int durationFrame)
	{
		var rate = 1f / durationFrame;
		var cur = 1f;
		while(cur > 0)
		{
			foreach(var v in targets_)
			{
				var alpha = v.GetFloat(alphatFade_);
				alpha -= rate;
				v.SetFloat(alphatFade_, alpha);
			}

			cur -= rate;
			await UniTask.Yield(PlayerLoopTiming.Update, token);
		}
	}
}
