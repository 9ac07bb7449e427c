/// <summary>
/// Increment button that takes a write-only integer upper limit.
/// </summary>
internal interface ISliderAddButton
{
    int UpperLimit { set; }
}
