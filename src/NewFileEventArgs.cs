using System;

namespace ComicToEPUB
{
	/// <summary>
	/// Handler for events announcing a new file.
	/// </summary>
	public delegate void NewFileHandler(Object sender,
		NewFileEventArgs e);

	/// <summary>
	/// Arguments for events announcing a new file.
	/// </summary>
	public class NewFileEventArgs : EventArgs
	{
	}
}
