using System;

namespace ComicToEPUB
{
	/// <summary>
	/// Handler for extraction progress events.
	/// </summary>
	public delegate void ExtractionProgressHandler(Object sender,
		ExtractionProgressEventArgs e);
}
