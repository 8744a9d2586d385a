using System;

namespace ComicToEPUB
{
	/// <summary>
	/// Handler for events that ask for a password.
	/// </summary>
	public delegate void PasswordRequiredHandler(Object sender,
		PasswordRequiredEventArgs e);

	/// <summary>
	/// Arguments for events that ask for a password.
	/// </summary>
	public class PasswordRequiredEventArgs : EventArgs
	{
	}
}
