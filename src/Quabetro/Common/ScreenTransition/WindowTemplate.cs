/*
 * At play time, hands each child of this object to ResourceCache.PreloadResource under the child's
 * name; in the editor, draws this RectTransform's sizeDelta as a rectangle around its position.
 */
using UnityEngine;

namespace Quabetro.Common.ScreenTransition
{
    /// <summary>
    /// テンプレプレファブに下記のようにgameobjectでアタッチしてください。<br/>
    /// ※ アクティブフラグは必ずアタッチ後に入れたままにしてください<br/>
    ///
    /// Configuration<br/>
    /// > WindowTemplate(Empty object)<br/>
    /// --- > SampleBg                             画面共通のバックにしたいUI<br/>
    /// --- > SampleHeader                         画面共通のヘッダーにしたいUI<br/>
    /// --- > SampleMiniFooter                     画面共通のフッターにしたいUI<br/>
    /// --- > SampleTweenFooter                    ページ独自の表示したいUI群(Footerなど)・・中略・・
    /// </summary>
    [ExecuteInEditMode]
    public class WindowTemplate : MonoBehaviour
    {
        private void Awake()
        {
            // ExecuteInEditMode makes Awake run in the editor too, so registration is kept to play
            // mode and to when a ResourceCache exists.
            if (!Application.isPlaying) { return; }
            if (!ResourceCache.HasInstance) { return; }
            try
            {
                // The loop always reads child 0 and exits only when childCount reaches zero, so it
                // depends on each Register call taking that child out of this transform.
                while (this.transform.childCount > 0)
                {
                    var target = this.transform.GetChild(0).gameObject;
                    ResourceCache.PreloadResource.Register(target.name, target);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                
            }
        }
        
        void OnDrawGizmos()
        {
            Gizmos.color = new Color(0.6f, 0.8f, 0.85f);
            var pos = this.transform.position;
            var ds = GetComponent<RectTransform>().sizeDelta;
            // The corners are the position offset by half the size each way; a 200 by 100 size
            // gives corners from (-100,-50) to (100,50) around it.
            var pos1 = pos + new Vector3(- ds.x/2, - ds.y/2);
            var pos2 = pos + new Vector3(ds.x/2, - ds.y/2);
            var pos3 = pos + new Vector3(ds.x/2, ds.y/2);
            var pos4 = pos + new Vector3(- ds.x/2, ds.y/2);
            Gizmos.DrawLine(pos1, pos2);
            Gizmos.DrawLine(pos4, pos3);
            Gizmos.DrawLine(pos1, pos4);
            Gizmos.DrawLine(pos2, pos3);
            
        }
    }
}
