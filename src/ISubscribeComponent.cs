/// <summary>
/// Component that sets up its subscriptions when SetupSubscribe is called.
/// </summary>
internal interface ISubscribeComponent
{
    void SetupSubscribe();
}
