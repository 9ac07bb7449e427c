// Marks the cooking modal's selector that currently takes the player's input.
namespace BrowserUi.Modals.CookingModal
{
    public interface IMainOperationUi
    {
    }
}
