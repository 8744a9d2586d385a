using System;
using System.IO;
using System.Security;

namespace ComicToEPUB
{
	/// <summary>
	/// Builds the book layout under a working folder. Instances hold templates that CreateEPUB
	/// rewrites in place, so use one instance per book.
	/// </summary>
	public class EPubBuilder
	{
		/// <summary>
		/// Points readers at OPS/volume.opf, so that path must match where CreateEPUB writes the
		/// package file.
		/// </summary>
		private string _containerXml = @"<?xml version=""1.0"" encoding=""UTF-8"" ?>
<container version=""1.0"" xmlns=""urn:oasis:names:tc:opendocument:xmlns:container"">
<rootfiles>
<rootfile full-path=""OPS/volume.opf"" media-type=""application/oebps-package+xml"" />
</rootfiles>
</container>
";
		
		/// <summary>
		/// The ##...## markers are replaced in CreateEPUB.
		/// </summary>
		private string _opf = @"<?xml version=""1.0"" encoding=""UTF-8"" ?>
<package version=""2.0"" unique-identifier=""PrimaryID"" xmlns=""http://www.idpf.org/2007/opf"">
<metadata xmlns:dc=""http://purl.org/dc/elements/1.1/"" xmlns:opf=""http://www.idpf.org/2007/opf"">
<dc:title>##Title##</dc:title>
<dc:creator opf:role=""aut"">##Author##</dc:creator>
<dc:identifier id=""PrimaryID"" opf:scheme=""URN"">##UUID##</dc:identifier>
<dc:language>en</dc:language>
<dc:publisher>ComicToEPUB</dc:publisher>
<dc:date>##Date##</dc:date>
</metadata>
##files## 
<spine toc=""ncx"">
##spinefiles##
</spine>
</package>
";

		/// <summary>
		/// The ##PAGECOUNT## and ##UUID## markers are replaced in CreateEPUB.
		/// </summary>
		private string _ncx = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<!DOCTYPE ncx PUBLIC ""-//NISO//DTD ncx 2005-1//EN""
""http://www.daisy.org/z3986/2005/ncx-2005-1.dtd"">
<ncx xmlns=""http://www.daisy.org/z3986/2005/ncx/"" version=""2005-1"" xml:lang=""en"">
<head>
<meta name=""dtb:depth"" content=""0""/>
<meta name=""dtb:totalPageCount"" content=""##PAGECOUNT##""/>
<meta name=""dtb:maxPageNumber"" content=""0""/>
<meta name=""dtb:uid"" content=""##UUID##""/>
</head>
<docTitle>
<text></text>
</docTitle>
<docAuthor>
<text></text>
</docAuthor>
<navMap>
</navMap>
</ncx>	
";

		/// <summary>
		/// The mimetype file content, with no trailing newline.
		/// </summary>
		private string _mimeType = "application/epub+zip";

		/// <summary>
		/// constructor
		/// </summary>
		public EPubBuilder()
		{
			
		}

		/// <summary>
		/// Copy the image files to the images directory
		/// and return a list of file names, sorted by name
		/// </summary>
		/// <param name="srcDir">source directory of files</param>
		/// <param name="workingDir">working directory</param>
		/// <returns></returns>
		public string[] CopyImageFiles(string srcDir, string workingDir)
		{
			string dstDir;

			// These paths are joined without a separator, so add the backslash first.
			if (workingDir.EndsWith(@"\") == false) {
				workingDir += @"\";
			}
			dstDir = workingDir + @"OPS\images\";
			if (!Directory.Exists( workingDir + @"OPS" )) {
				Directory.CreateDirectory( workingDir + @"OPS" );
			}
			if (!Directory.Exists(dstDir)) {
				Directory.CreateDirectory(dstDir);
			}
			
			DirectoryInfo dir = new DirectoryInfo(srcDir);
			FileInfo[] files = dir.GetFiles();
			int count = 0;

			// The first pass only counts matches so the result array can be sized exactly. The
			// second pass must apply the same extension test or the array overflows or leaves
			// nulls.
			for (int i = 0;i<files.Length; i++) {
				if (files[i].Extension.ToLower() == ".png" ||
					files[i].Extension.ToLower() == ".jpg" ||
					files[i].Extension.ToLower() == ".gif" ) {
					count++;
				}
			}

			string[] filelist = new string[count];
			count = 0;

			for (int i = 0;i<files.Length; i++) {
				if (files[i].Extension.ToLower() == ".png" ||
					files[i].Extension.ToLower() == ".jpg" ||
					files[i].Extension.ToLower() == ".gif" ) {
					filelist[count] = files[i].Name;
					count++;

					// File.Copy throws if the target already exists, so a second run into the same
					// working folder fails.
					File.Copy(files[i].FullName, dstDir + files[i].Name);
				} 
			}

			Array.Sort(filelist, StringComparer.OrdinalIgnoreCase);
			return filelist;
		}

		/// <summary>
		/// Creates the ePUB files
		/// </summary>
		/// <param name="dstPath">The output path</param>
		/// <param name="bookAuthor">The author of the book</param>
		/// <param name="bookTitle">The title</param>
		/// <param name="bookDate">The date, usually current year</param>
		/// <param name="coverImagePath">The path to the cover image</param>
		/// <param name="fileList">List of the image files</param>
		public void CreateEPUB(string dstPath, string bookAuthor, 
			string bookTitle, string bookDate, string coverImagePath, 
			string[] fileList)
		{
			// The "n" format gives 32 hex digits without dashes. The same uid goes into both the
			// NCX and the OPF so the two match.
			string uid = Guid.NewGuid().ToString("n");
			string fileListValue;
			string fileListSpine;

			if (dstPath.EndsWith(@"\") == false) {
				dstPath += @"\";
			}

			// This also writes every page file as a side effect.
			fileListValue = MakeFileList(dstPath + @"OPS\", fileList);

			WriteFile(dstPath + @"mimetype", _mimeType);

			// Each Replace overwrites the template field, so a second call on this instance finds
			// no markers left.
			_ncx = _ncx.Replace("##PAGECOUNT##", fileList.Length.ToString());
			_ncx = _ncx.Replace("##UUID##", uid);
			WriteFile(dstPath + @"OPS\index.ncx", _ncx);

			Directory.CreateDirectory(dstPath + @"META-INF");

			WriteFile(dstPath + @"META-INF\container.xml", _containerXml);

			fileListSpine = "";

			// Spine ids are numbered from 1 with three digits, for example i = 0 gives id001. They
			// must match the ids made in MakeFileList.
			for (int i = 0; i < fileList.Length; i++) {
				fileListSpine += "<itemref idref=\"" + 
					"id" + string.Format(@"{0:000}", i + 1) + 					
					"\" linear=\"yes\"/>\n";
			}

			dstPath += @"OPS\";
			_opf = _opf.Replace(@"##Title##", SecurityElement.Escape(bookTitle));
			_opf = _opf.Replace(@"##Author##", SecurityElement.Escape(bookAuthor));
			_opf = _opf.Replace(@"##Date##", SecurityElement.Escape(bookDate));
			_opf = _opf.Replace(@"##UUID##", uid);
			_opf = _opf.Replace(@"##files##", fileListValue);
			_opf = _opf.Replace(@"##spinefiles##", fileListSpine);			
			WriteFile(dstPath + @"volume.opf", _opf);

			return;
		}

		/// <summary>
		/// Creates the HTML page
		/// </summary>
		/// <param name="destPath">destinationPath</param>
		/// <param name="i">File number</param>
		/// <param name="src">The image file</param>
		private void MakeHTMLPage(string destPath, int i, string src)
		{
			string output;
			
			output = @"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Strict//EN""
 ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd"">
<html xmlns=""http://www.w3.org/1999/xhtml"">
<head>
<meta http-equiv=""content-type"" content=""text/html; charset=UTF-8""/>
<meta name=""title"" content=""""/>
<meta name=""creator"" content=""ComicToEPUB""/>
<meta name=""language"" content=""en""/>
<title></title>
</head>
<body style=""margin: 0"">
<table summary="""" border=""0"" style=""width: 100%"" cellspacing=""0"" cellpadding=""0"">
<tbody>
<tr>
<td align=""center""><img alt=""" + SecurityElement.Escape(src) + @""" src=""images/" + SecurityElement.Escape(src) + @""" /></td>
</tr>
</tbody>
</table>
</body>
</html>
";

			// The {0:000} format pads to three digits: 7 gives id007.html and 1234 gives
			// id1234.html.
			WriteFile(destPath + "id" + string.Format("{0:000}", i) + ".html", output);
		}

		/// <summary>
		/// Makes the manifest file list
		/// </summary>
		/// <param name="destPath">The output directory</param>
		/// <param name="files">List of files</param>
		/// <returns></returns>
		private string MakeFileList(string destPath, string[] files)
		{
			string output;
			int i;
			
			output = "<manifest>\n";

			output += "<item id=\"ncx\" href=\"index.ncx\" media-type=\"application/x-dtbncx+xml\"/>\n";
				
			for (i=0; i<files.Length; i++) {
				string  id;

				// The image id is numbered like the page id, so it is a valid XML id and unique.
				output += "<item id=\"img" + string.Format(@"{0:000}", i + 1) + 
					"\" href=\"images/" + SecurityElement.Escape(files[i]) + "\" media-type=\"" +
					GetMediaType(files[i]) + "\" />\n";

				// The page id uses i + 1 to match the spine numbering in CreateEPUB.
				id = "id" + string.Format(@"{0:000}", i + 1);
				output += "<item id=\"" + id + "\" href=\"" + id + 
					".html\" media-type=\"application/xhtml+xml\"/>\n";

				MakeHTMLPage(destPath, i+1, files[i]);
			}

			output += "</manifest>\n";
			
			return output;
		}

		/// <summary>
		/// returns the media type for a given file
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		private string GetMediaType(string file)
		{
			file = file.ToLower();

			// This matches anywhere in the name, not just at the end, and the first match wins.
			// For example, page.htm.png returns xhtml.
			if (file.IndexOf(".htm") > -1) {
				return "application/xhtml+xml";
			}
			if (file.IndexOf(".jpeg") > -1) {
				return "image/jpeg";
			}
			if (file.IndexOf(".jpg") > -1) {
				return "image/jpeg";
			}
			if (file.IndexOf(".png") > -1) {
				return "image/png";
			}
			if (file.IndexOf(".gif") > -1) {
				return "image/gif";
			}
			if (file.IndexOf(".css") > -1) {
				return "text/css";
			}
			if (file.IndexOf(".ncx") > -1) {
				return "application/x-dtbncx+xml";
			}

			return "application/unknown";
		}

		/// <summary>
		/// simple method, write everything to a file
		/// </summary>
		/// <param name="dstPath">Path and name of file to write</param>
		/// <param name="theData">Stuff to write to the file</param>
		private void WriteFile(string dstPath, string theData)
		{
			// StreamWriter writes UTF-8 by default, which agrees with the encoding the templates
			// declare.
			StreamWriter sw = new StreamWriter(dstPath);
			
			sw.Write(theData);
			sw.Flush();
			sw.Close();
		}
	}
}
