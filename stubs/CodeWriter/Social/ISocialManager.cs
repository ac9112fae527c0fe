// Stand-in for CodeWriter's ISocialManager (the platform sign-in interface, plain replacement).
using CodeWriter.Async;

namespace CodeWriter.Social
{
    public interface ISocialManager
    {
        Future Authenticate();

        // Fails with SocialException when not signed in.
        Future<string> GetToken();
    }
}
