using Quabetro.Dungeon;

/// <summary>
/// worker classのinterface
/// </summary>
public interface IWorker : IEventInvokable
{
	/// <summary>
	/// The default implementation ignores the owner, so a worker keeps no pairing unless it
	/// overrides this.
	/// </summary>
	void Pairing(IOwner owner){}
}
