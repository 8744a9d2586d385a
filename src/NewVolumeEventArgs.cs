using System;

namespace ComicToEPUB
{
	/// <summary>
	/// Handler for events announcing a new volume.
	/// </summary>
	public delegate void NewVolumeHandler(Object sender,
		NewVolumeEventArgs e);

	/// <summary>
	/// Arguments for events announcing a new volume.
	/// </summary>
	public class NewVolumeEventArgs : EventArgs
	{
	}
}
