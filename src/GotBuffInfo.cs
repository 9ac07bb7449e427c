/*
 * Panel holding a pool for acquired-buff effect objects and a background Image. Start runs the
 * list setup once, and SetGotBuffInfoBackground toggles only the Image's enabled flag.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;


public class GotBuffInfo : MonoBehaviour
{
    [Label("取得したバフ効果Pool")]
    [SerializeField]
    private PoolBehaviour buffEffectObjectPool_;

    [Label("背景")]
    [SerializeField]
    private Image background_;

    #region unity method

    void Start()
    {
        setGotBuffEffectList();
    }

    #endregion

    #region private method
    void setGotBuffEffectList()
    {
    }
    #endregion

    #region API
    /// <summary>
    /// 背景表示、非表示
    /// </summary>
    /// <param name="show"></param>
    public void SetGotBuffInfoBackground(bool show) => background_.enabled = show;
    #endregion
}
