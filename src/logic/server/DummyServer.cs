/*
 * Implements IServer without network work: it reports not authenticated, each call returns an
 * already completed future, and the change check yields false.
 */
using CodeWriter.Async;

namespace Assets.game.logic.server
{
	public class DummyServer : IServer
	{
		public DummyServer()
		{
		}

		public bool isAuthenticated { get { return false; } }

		public Future AuthGooglePlay(string token)
		{
			return Future.Value();
		}

		public Future<bool> CheckUserDataChangedOnServer()
		{
			return Future.Value<bool>(false);
		}

		public Future DownloadUserData()
		{
			return Future.Value();
		}

		public Future UploadUserData()
		{
			return Future.Value();
		}
	}
}
