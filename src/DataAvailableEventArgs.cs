using System;

namespace ComicToEPUB
{
	/// <summary>
	/// Handler for events that signal data is available.
	/// </summary>
	public delegate void DataAvailableHandler(Object sender,
		DataAvailableEventArgs e);

	/// <summary>
	/// Arguments for events that signal data is available.
	/// </summary>
	public class DataAvailableEventArgs : EventArgs
	{
	}
}
