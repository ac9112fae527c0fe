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

        public Future Authenticate()
        {
            m_authenticated = true;
            return Future.Value();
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
