// Stand-in for CodeWriter's SocialException (plain replacement): a failed sign-in.
using System;

namespace CodeWriter.Social
{
    public class SocialException : Exception
    {
        public SocialException(string message)
            : base(message)
        {
        }
    }
}
