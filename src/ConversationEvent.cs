/// <summary>
/// Names of the events a conversation can wait for (used as event name strings).
/// </summary>
public enum ConversationEvent
{
    KilledMonseterEvent,
}
