/*
 * Shows and hides every renderer under this object as a field of view reports it entering and
 * leaving. This happens either by switching the renderers on and off or by stepping the _AlphaFade
 * value of one shared MaterialPropertyBlock. Start hides everything when a FieldOfView is active
 * and otherwise disables the component. OnFOVEnter and OnFOVLeave go through isSameState, which
 * both tests and records the state, and then start one fade coroutine at a time.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 隐藏器
/// ※直接從fov調用，需要生成fov對象
/// </summary>
public class Hideable : MonoBehaviour, IHideable
{
    public bool neverHideWhenShowup = true;
    public bool useFadeShowup = true;
    /// <summary>
    /// Set on the first enter; together with neverHideWhenShowup it keeps the renderers visible
    /// from then on.
    /// </summary>
    private bool hasShowup_ = false;

    enum HideState
    {
        Show,Hide
    }

    private Renderer[] cacheRenders = null;
    private MaterialPropertyBlock materialPropertyBlock = null;

    private readonly int shaderKey = Shader.PropertyToID("_AlphaFade");



    private float fadeSpeed = 0.025f;

    /// <summary>
    /// Starts as Hide, so the first OnFOVEnter always runs, while a first OnFOVLeave returns early.
    /// </summary>
    private HideState currentState_ = HideState.Hide;

    public void Start()
    {
        if(!FieldOfView.ActiveFieldOfView)
        {
            enabled = false;
        }
        else
        {
            // Includes inactive children; later loops skip entries that have since been destroyed.
            cacheRenders = GetComponentsInChildren<Renderer>(true); //mesh
            materialPropertyBlock = new MaterialPropertyBlock();
            materialPropertyBlock.SetFloat(shaderKey, 1f);

            if (useFadeShowup)
            {
                FadeShowup(false);
            }
            else
            {
                setEneble(false);
            }
        }        
    }

    public void OnFOVEnter()
    {
        if (isSameState(HideState.Show))
            return;

        hasShowup_ = true;
        setEneble(true);

        if (useFadeShowup)
        {
            FadeShowup(true);
        }

    }

    public void OnFOVLeave()
    {
        if (isSameState(HideState.Hide))
            return;

        // isSameState has already recorded Hide at this point, so after this early return a later
        // OnFOVEnter runs its show steps again.
        if (hasShowup_ && neverHideWhenShowup)
            return;

        if (useFadeShowup)
        {
            FadeShowup(false);
        } else
            setEneble(false);


    }
    //狀態記錄, 是否是相同狀態
    private bool isSameState(HideState state)
    {
        if (currentState_ == state)
            return true;

        currentState_ = state;//更新當前狀態
        return false;
    }

    private void setEneble(bool isEnable)
    {
        for (int i = 0; i < cacheRenders.Length; i++)
        {
            if (cacheRenders[i] == null)
                continue;

            cacheRenders[i].enabled = isEnable;

        }
    }

    //透明度轉換
    private void FadeShowup(bool isEnable)
    {
        // Stops any running fade, so fade-in and fade-out never write the block at the same time.
        StopAllCoroutines();
        if (isEnable)
        {
            StartCoroutine(doFadeIn(fadeSpeed, 1));
        }
        else
        {
            StartCoroutine(doFadeOut(fadeSpeed, 0));
        }
    }

    IEnumerator doFadeIn(float changeValue, float EndValue, bool skip = false)
    {
        // Requires at least one cached renderer; starting from the stored value lets a reversed
        // fade continue from where the last one stopped.
        cacheRenders[0].GetPropertyBlock(materialPropertyBlock);//把特定的渲染屬性(canshy)給materialPropertyBlock接收
        float fadeValue = materialPropertyBlock.GetFloat(shaderKey);//給一個數字變量接收透明參數，是float 0~1

        //当透明度没有时
        while (fadeValue < EndValue && !skip)   //这里是一开始切断，或者中途切换else，立马让这个coroutine无效(skip = false=不中断)，且MPB提前设置为隐藏
        {
            // At 0.025 per frame a full fade from 0 to 1 takes 40 frames; callers never pass skip,
            // so the loop runs to the end.
            fadeValue += changeValue; //fade in 慢慢从0变1 change设置为0.025
            yield return new WaitForEndOfFrame();//帧结束返回     
            materialPropertyBlock.SetFloat(shaderKey, fadeValue); //把每次变化的渲染属性给回MPB
            updateShader();
        }

        // Writes the exact end value, since the last step can pass it slightly.
        materialPropertyBlock.SetFloat(shaderKey, EndValue); //接受结束行给MPB
        updateShader();
    }

    //渐变隐藏
    IEnumerator doFadeOut(float changeValue, float EndValue, bool skip = false)//delta是减去的速度speed, end是透明度=0完全隐藏，skip是跳过下内行
    {
        cacheRenders[0].GetPropertyBlock(materialPropertyBlock);
        float fadeValue = materialPropertyBlock.GetFloat(shaderKey);

        while (fadeValue > EndValue && !skip)   //这里是一开始切断，或者中途切换else，立马让这个coroutine无效(skip = false=不中断)，且MPB提前设置为可见
        {
            fadeValue -= changeValue; //fade out 慢慢从1变0
            yield return new WaitForEndOfFrame();
            materialPropertyBlock.SetFloat(shaderKey, fadeValue);
            updateShader();
        }

        materialPropertyBlock.SetFloat(shaderKey, EndValue);
        updateShader();
        // Renderers are switched off only after the fade reaches zero.
        setEneble(false);
    }


    //MBP更新属性
    private void updateShader()
    {
        for (int i = 0; i < cacheRenders.Length; i++)
        {
            if (cacheRenders[i] == null)
                continue;

            // All renderers share the one block, so they fade together.
            cacheRenders[i].SetPropertyBlock(materialPropertyBlock);

        }
    }
}
