/// <summary>
/// Slider controller whose current value can only be written, never read.
/// </summary>
internal interface ISliderController
{
    float CurrentValue { set; }
}
