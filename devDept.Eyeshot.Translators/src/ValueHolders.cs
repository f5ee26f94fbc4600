/// <summary>
/// Declares contracts for objects that hand out resettable value holders; generic variants use new
/// to return typed values, plus a string message receiver.
/// </summary>
internal interface IDescribable2
{
	IValueHolder GetValueHolder();
}

internal interface IDescribable<T> : IDescribable2
{
	new IValueHolder2<T> GetValueHolder();
}

internal interface IValueHolder
{
	object Value();

	void Reset();
}

internal interface IValueHolder2<T> : IValueHolder, IReadable
{
	new T Value();
}

internal interface IMessageSink
{
	void Receive(string message);
}
