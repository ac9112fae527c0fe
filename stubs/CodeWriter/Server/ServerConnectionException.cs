// Stand-in for the framework's CodeWriter.Server.ServerConnectionException (plain replacement):
// a call the server stand-in refused.
using System;

namespace CodeWriter.Server
{
    public class ServerConnectionException : Exception
    {
        public ServerConnectionException(string message) : base(message)
        {
        }
    }
}
