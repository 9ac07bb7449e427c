using System.Collections.Generic;

/// <summary>
/// owner classのinterface
/// </summary>
public interface IOwner {
	/// <summary>
	/// owner classが保有するWorker一覧
	/// </summary>
	/// <value>workerのlist</value>
	List<IWorker> Workers { get; set; }

	/// <summary>
	/// workerの保有権をownerに渡す
	/// </summary>
	public void Own()
	{
        // Every worker in Workers is paired with this owner; Workers must not be null.
        foreach (var worker in Workers)
        {
            worker.Pairing(this);
        }
    }

    /// <summary>
    /// worker classに送るコマンドを返す
    /// </summary>
    /// <param name="worker">IWorker</param>
    /// <returns>Command名</returns>
    public string GetCommand(IWorker worker)
    {
        // The command is picked by the worker's concrete type; any other worker type gets an empty
        // string.
        return worker switch
        {
            DoorGimmick => "OpenShutter",
            Quabetro.Dungeon.LiftGimmick => "Lift",
            Quabetro.Dungeon.LightGimmick => "Light",
            _ => string.Empty,
        };
    }
}
