using System;
using UnityEngine;
using Zenject;

/// <summary>
/// FigureをContextから注入するクラス
/// </summary>
[RequireComponent(typeof(GameObjectContext))]
public class FigureInstaller : MonoInstaller
{
    /// <summary>
    /// ViewModel
    /// </summary>
    public FigureViewModel FigureViewModel;

    /// <summary>
    /// 表示クラス
    /// </summary>
    [NonSerialized]
    public Figure Figure;

    /// <summary>
    /// バインドする
    /// </summary>
    public override void InstallBindings()
    {
        // Binds the instance under the interfaces FigureViewModel implements, not under the
        // concrete type.
        Container.BindInterfacesTo<FigureViewModel>().FromInstance(FigureViewModel);
        // Figure is not serialized, so it must be assigned before bindings are installed.
        Container.Bind<IReadOnlyFigure>().FromInstance(Figure);
    }
}
