using System;

namespace ComicToEPUB
{
	/// <summary>
	/// Handler for events reporting a missing volume.
	/// </summary>
	public delegate void MissingVolumeHandler(Object sender,
		MissingVolumeEventArgs e);

	/// <summary>
	/// Arguments for events reporting a missing volume.
	/// </summary>
	public class MissingVolumeEventArgs : EventArgs
	{
	}
}
