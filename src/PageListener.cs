/*
 * Implements every IPageListener hook as a no-op: BeforeChange does nothing and each UniTask hook
 * returns a default UniTask, which is already complete, so awaiting callers continue at once.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class PageListener : MonoBehaviour, IPageListener
{
    public UniTask AfterActivate(PageOption opt)
    {
        return new UniTask();
    }

    public UniTask AfterLoadPage(PageOption opt)
    {
        return new UniTask();
    }

    public void BeforeChange(PageOption opt)
    {
        
    }

    public UniTask BeforeLoadPage(PageOption opt)
    {
        return new UniTask();
    }

    public UniTask FadeIn(PageOption opt)
    {
        return new UniTask();
    }

    public UniTask Fadeout(PageOption opt)
    {
        return new UniTask();
    }
}
