/*
 * Binds the Inspector-assigned GameBoard instance into this Zenject container for injection.
 */
using Zenject;

public class GameSceneInstaller : MonoInstaller
{
    public GameBoard GameBoard;

    public override void InstallBindings()
    {
        Container.Bind<GameBoard>().FromInstance(GameBoard);
    }
}
