/*
 * An exception that carries a server error code. A code-only exception uses the code's name as its
 * message, while a message-only one gets the code Error.
 */
using System;

namespace Assets.game.logic.server
{
	public class ServerException : Exception
	{
		public ServerException(ServerErrorCode errorCode) : base(errorCode.ToString())
		{
			this.errorCode = errorCode;
		}

		public ServerException(string message) : base(message)
		{
			errorCode = ServerErrorCode.Error;
		}

		public ServerErrorCode errorCode { get; private set; }
	}
}
