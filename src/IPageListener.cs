// Hooks the Browser calls around a page change (the page's own component, else the Browser's).
using Cysharp.Threading.Tasks;

public interface IPageListener
{
    void BeforeChange(PageOption opt);
    UniTask Fadeout(PageOption opt);
    UniTask BeforeLoadPage(PageOption opt);
    UniTask AfterLoadPage(PageOption opt);
    UniTask FadeIn(PageOption opt);
    UniTask AfterActivate(PageOption opt);
}
