using System;

namespace ComicToEPUB
{
	/// <summary>
	/// Handler for events reporting a missing volume.
	/// </summary>
	public delegate void MissingVolumeHandler(Object sender,
		MissingVolumeEventArgs e);
}
