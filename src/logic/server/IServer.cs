/*
 * Server contract: authentication state, Google Play sign-in by token, and checking, downloading
 * and uploading user data through futures.
 */
using CodeWriter.Async;

namespace Assets.game.logic.server {
    public enum ServerErrorCode {
        InternetRequired, NotAuthenticated, Error
    }

    public interface IServer {

        bool isAuthenticated { get; }

        Future AuthGooglePlay(string token);
        Future<bool> CheckUserDataChangedOnServer();
        Future DownloadUserData();
        Future UploadUserData();
    }
}
