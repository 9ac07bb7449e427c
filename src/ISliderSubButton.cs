/// <summary>
/// Decrement button that takes a write-only float lower limit.
/// </summary>
internal interface ISliderSubButton
{
    float LowerLimit { set; }
}
