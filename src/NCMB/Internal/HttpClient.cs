/*
 * Declares the four HTTP methods a connection can use, GET, POST, PUT and DELETE, and two callback
 * delegates that receive a status code, a string or byte response, and an NCMBException.
 */
using System.Security.Cryptography;
using UnityEngine.Networking;

namespace NCMB.Internal
{
	internal enum ConnectType
	{
		///GET通信
		GET,
		///POST通信
		POST,
		///PUT通信
		PUT,
		///DELETE通信
		DELETE
	}
}

namespace NCMB
{
	internal delegate void HttpClientCallback (int statusCode, string responseData, NCMBException e);
	internal delegate void HttpClientFileDataCallback (int statusCode, byte[] responseData, NCMBException e);
}
