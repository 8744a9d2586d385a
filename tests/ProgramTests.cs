using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

namespace ComicToEPUB.Tests
{
	/// <summary>
	/// Runs the program as a user does and reads the book it writes.
	/// </summary>
	public class ProgramTests
	{
		/// <summary>
		/// A folder of pages, listed out of order and with mixed-case extensions, becomes a book
		/// whose pages follow the names.
		/// </summary>
		[Fact]
		public void WritesBookWithPagesInNameOrder()
		{
			string root;
			string ops;
			string opf;
			string ncx;
			string uid;
			string[] names = { "p1.png", "p2.JPG", "P3.gif", "p4.png", "P5.jpg", "p6.GIF" };
			string[] types = { "image/png", "image/jpeg", "image/gif", "image/png", "image/jpeg", "image/gif" };
			int[] created = { 3, 0, 5, 1, 4, 2 };
			int last;
			int at;

			root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("n"));
			Directory.CreateDirectory(Path.Combine(root, "pages"));
			Directory.CreateDirectory(Path.Combine(root, "book"));
			foreach (int i in created) {
				File.WriteAllText(Path.Combine(root, "pages", names[i]), names[i]);
			}
			File.WriteAllText(Path.Combine(root, "pages", "notes.txt"), "not a page");

			Assert.Equal(0, RunIn(root, "pages/", "book/", "Ann Author", "My Comic", "2026"));

			ops = Path.Combine(root, "book", "OPS");
			Assert.Equal("application/epub+zip", File.ReadAllText(Path.Combine(root, "book", "mimetype")));
			Assert.Contains("full-path=\"OPS/volume.opf\"",
				File.ReadAllText(Path.Combine(root, "book", "META-INF", "container.xml")));
			Assert.DoesNotContain(Directory.GetFileSystemEntries(root, "*", SearchOption.AllDirectories),
				f => f.Contains("\\"));
			Assert.Equal(names.OrderBy(n => n, StringComparer.Ordinal),
				Directory.GetFiles(Path.Combine(ops, "images")).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
			Assert.False(File.Exists(Path.Combine(ops, "id007.html")));

			opf = File.ReadAllText(Path.Combine(ops, "volume.opf"));
			Assert.Contains("<dc:title>My Comic</dc:title>", opf);
			Assert.Contains(">Ann Author</dc:creator>", opf);
			Assert.Contains("<dc:date>2026</dc:date>", opf);
			last = -1;
			for (int i = 0; i < names.Length; i++) {
				string id = "id" + (i + 1).ToString("000");

				Assert.Contains("src=\"images/" + names[i] + "\"", File.ReadAllText(Path.Combine(ops, id + ".html")));
				Assert.Contains("href=\"images/" + names[i] + "\" media-type=\"" + types[i] + "\"", opf);
				at = opf.IndexOf("<itemref idref=\"" + id + "\"");
				Assert.True(at > last, id + " out of spine order");
				last = at;
			}

			ncx = File.ReadAllText(Path.Combine(ops, "index.ncx"));
			uid = Regex.Match(opf, "id=\"PrimaryID\"[^>]*>([0-9a-f]{32})<").Groups[1].Value;
			Assert.Contains("name=\"dtb:totalPageCount\" content=\"6\"", ncx);
			Assert.Contains("name=\"dtb:uid\" content=\"" + uid + "\"", ncx);
			Assert.NotEqual("", uid);
			Directory.Delete(root, true);
		}

		/// <summary>
		/// A book folder named without a separator, a title and author with markup characters, and
		/// pages named with a leading digit or apart only by a dot or a dash, still give a valid
		/// package inside the book folder.
		/// </summary>
		[Fact]
		public void WritesValidPackageForAwkwardNames()
		{
			string root;
			XmlDocument opf;
			string[] ids;

			root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("n"));
			Directory.CreateDirectory(Path.Combine(root, "pages"));
			foreach (string name in new[] { "1.png", "a.b.png", "a-b.png" }) {
				File.WriteAllText(Path.Combine(root, "pages", name), name);
			}

			Assert.Equal(0, RunIn(root, "pages/", "book", "Ann <Author>", "Tom & Jerry", "2026"));

			Assert.Equal(new[] { "book", "pages" }, Directory.GetFileSystemEntries(root).Select(Path.GetFileName).OrderBy(n => n));
			opf = new XmlDocument();
			opf.Load(Path.Combine(root, "book", "OPS", "volume.opf"));
			Assert.Equal("Tom & Jerry", opf.GetElementsByTagName("dc:title")[0].InnerText);
			Assert.Equal("Ann <Author>", opf.GetElementsByTagName("dc:creator")[0].InnerText);
			ids = opf.GetElementsByTagName("item").Cast<XmlElement>().Select(e => e.GetAttribute("id")).ToArray();
			Assert.Equal(ids.Length, ids.Distinct().Count());
			Assert.All(ids, id => XmlConvert.VerifyNCName(id));
			Directory.Delete(root, true);
		}

		/// <summary>
		/// Runs the program from the given folder, as a user does, and returns its exit code.
		/// </summary>
		private static int RunIn(string root, params string[] args)
		{
			string oldDir;

			oldDir = Environment.CurrentDirectory;
			Environment.CurrentDirectory = root;
			try {
				return Program.Main(args);
			} finally {
				Environment.CurrentDirectory = oldDir;
			}
		}

		/// <summary>
		/// Fewer than five arguments print the usage line and return 1.
		/// </summary>
		[Fact]
		public void TooFewArgumentsReturnOne()
		{
			Assert.Equal(1, Program.Main(new[] { "pages/", "book/", "Ann Author", "My Comic" }));
		}
	}
}
