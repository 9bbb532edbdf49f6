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
		None,
		/// <summary>
		/// No response was received from the TCP interface
		/// </summary>
		NoDataFromIP,
		/// <summary>
		/// An unknown result has ocurred
		/// </summary>
		UnknownError,
		/// <summary>
		/// The serial port could not be opened: another process holds it.
		/// </summary>
		UnknownSerialPort
	}
}
