// Stand-in for CodeWriter's GooglePlaySocialManager (plain replacement, no Google Play): signs in
// one local player, whose id comes from the settings, and hands out its token.
using CodeWriter.Async;

namespace CodeWriter.Social.GooglePlay
{
    public sealed class GooglePlaySocialManager : ISocialManager
    {
        private readonly string m_playerId;
        private bool m_authenticated;

        public GooglePlaySocialManager(GooglePlaySocialSettings settings)
        {
            m_playerId = settings != null && !string.IsNullOrEmpty(settings.playerId) ? settings.playerId : "local_player";
        }

        // Signs in on the next frame, as the platform's sign-in answers later, never within the call.
        public Future Authenticate()
        {
            var signedIn = new Completer();
            Timer.Run(() =>
            {
                m_authenticated = true;
                signedIn.Complete();
            });
            return signedIn.future;
        }

        public Future<string> GetToken()
        {
            return Future.Run<string>(() =>
            {
                if (!m_authenticated)
                {
                    throw new SocialException("Not signed in.");
                }
                return "token_" + m_playerId;
            });
        }
    }
}
