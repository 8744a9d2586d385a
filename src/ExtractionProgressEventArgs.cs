using System;

namespace ComicToEPUB
{
	/// <summary>
	/// Handler for extraction progress events.
	/// </summary>
	public delegate void ExtractionProgressHandler(Object sender,
		ExtractionProgressEventArgs e);

	/// <summary>
	/// Arguments for extraction progress events.
	/// </summary>
	public class ExtractionProgressEventArgs : EventArgs
	{
	}
}
