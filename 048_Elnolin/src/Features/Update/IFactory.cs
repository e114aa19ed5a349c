namespace Ellemex.Stub.Sdk
{
	/// <summary>
	/// Makes (or hands out) an instance of T (UpdateListenerHostFactory).
	/// </summary>
	public interface IFactory<out T>
	{
		T Create();
	}
}
