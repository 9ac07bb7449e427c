/*
 * Acts as a message hub for view models: send pushes any protobuf message into one shared subject,
 * getResponseObservable filters that subject down to one message type for subscribers, and Dispose
 * cancels the shared cancellation source.
 */
using System;
using System.Threading;
using Google.ProtocolBuffers;
using UniRx;

public abstract class BaseViewModel : ICommandExecuter, IDisposable
{
	protected CancellationTokenSource viewModelDisposeCts_ = new CancellationTokenSource ();
    Subject<Google.ProtocolBuffers.Message> responseSubject_ = new Subject<Google.ProtocolBuffers.Message>();

    protected IObservable<T> getResponseObservable<T>() where T : Message
    {
        return responseSubject_.OfType<Message, T>();
    }

	protected void send (Message msg)
	{
		responseSubject_.OnNext (msg);
	}

	[Obsolete]
    public virtual void Execute(Message message)
    {
        Logger.LogError(GetType().Name + " Execute is not implemented. MessageName: " + message.GetType().Name);
    }

	public virtual void Dispose ()
	{
		disposeViewModelCts();
	}

	protected void disposeViewModelCts ()
	{
		// Guards against repeat calls, so the source is cancelled and disposed only once.
		if ( viewModelDisposeCts_.IsCancellationRequested )
			return;

		viewModelDisposeCts_.Cancel ();
		viewModelDisposeCts_.Dispose ();
	}
}
