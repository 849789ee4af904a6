/*
 * A server request started with a completion callback, and cancellable.
 */
namespace Game.Server
{
	public interface IServerCall
	{
		void Execute(ServerCallDelegate serverCallDelegate);

		void Cancel();
	}
}
