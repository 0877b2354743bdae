// Stand-in for NIFCLOUD mobile backend's NCMBException: the error a server call answers with.
using System;

namespace NCMB
{
	public class NCMBException : Exception
	{
		public string ErrorCode { get; private set; }

		public NCMBException (string errorCode, string message) : base (message)
		{
			ErrorCode = errorCode;
		}
	}
}
