/// <summary>
/// Exposes a read-write flag that turns grid adsorption on or off.
/// </summary>
public interface IGridAdsorption
{
    bool GridAdsorption { get; set; }
}
