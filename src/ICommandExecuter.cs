/*
 * Contract for executing a protocol buffers message as a command.
 */
using Google.ProtocolBuffers;

public interface ICommandExecuter
{
    void Execute(Message message);
}
