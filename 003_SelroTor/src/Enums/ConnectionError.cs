using System.Linq;

namespace SelroTor.Enums
{
	/// <summary>
	/// One of these results will be raised on the callback function
	/// signalling the result of the scan
	/// </summary>
	public enum ConnectionError
	{
		/// <summary>
		/// The TCP connection has been succesfully received
		/// </summary>
		OK,
		/// <summary>
		/// No response was received from the TCP interface
		/// </summary>
		NO_RESPONSE,
		/// <summary>
		/// An unknown result has ocurred
		/// </summary>
		UNKNOWN,
		/// <summary>
		/// The TCP interface requires credentials and we have failed to
		/// authenticate using those.
		/// </summary>
		UNAUTOHORIZED
	}
}
