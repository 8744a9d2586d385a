using System;
using System.IO;

namespace ComicToEPUB
{
	/// <summary>
	/// Starts the builder from the command line.
	/// </summary>
	public class Program
	{
		/// <summary>
		/// Copies the images of a folder into a book folder and writes the book around them.
		/// </summary>
		/// <param name="args">image folder, book folder, author, title, date and an optional cover image</param>
		/// <returns>0 when the book is written, 1 on too few arguments</returns>
		public static int Main(string[] args)
		{
			EPubBuilder builder;
			string bookDir;
			string[] files;

			if (args.Length < 5) {
				Console.WriteLine("Usage: ComicToEPUB <image folder> <book folder> <author> <title> <date> [cover image]");
				return 1;
			}

			builder = new EPubBuilder();
			bookDir = Path.GetFullPath(args[1]);
			files = builder.CopyImageFiles(args[0], bookDir);
			builder.CreateEPUB(bookDir, args[2], args[3], args[4], args.Length > 5 ? args[5] : "", files);
			Console.WriteLine("Wrote " + files.Length + " pages to " + bookDir);
			return 0;
		}
	}
}
