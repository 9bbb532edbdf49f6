namespace SelroTor.Enums
{
	/// <summary>
	/// This enum represents the posible results of connecting a serial communication interface
	/// </summary>
	public enum COMPortError
	{
		/// <summary>
		/// No error, the interface is connected successfully
		/// </summary>
		NO_ERROR,
		/// <summary>
		/// The communication interface is busy
		/// </summary>
		COMPort_AlreadyInUse,
		/// <summary>
		/// An unknown error has ocurred
		/// </summary>
		COMPort_Disconnected
	}
}
