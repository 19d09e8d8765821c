/*
 * Unpacks the shape scripts embedded in an MDG XML export into .shape text files. Each stereotype
 * of each UML profile that has non-empty Image text is Base64-decoded as a zip archive. Every
 * entry in it is read as UTF-16 text and written to csDirName followed by the stereotype's
 * metatype and ".shape".
 */
using System.IO.Compression;
using System.Text;
using System.Xml.Linq;

namespace Calvovia.EntArch.Canvas.MDG;

public static class MdgHelpers
{
	public static void XmlToCs(string xmlFileName, string csDirName)
	{
		//load file (the host writes its MDG exports in windows-1252)
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		XElement? xroot = XDocument.Load(xmlFileName)?.Root;

		if (xroot == null) return;

		// The directory that csDirName points into; for example, csDirName C:\gen\Mdg gives
		// C:\gen.
		string? outputDir = Path.GetDirectoryName(Path.GetFullPath(csDirName + "_"));

		foreach (XElement xprofiles in xroot.Descendants("UMLProfiles").Descendants("UMLProfile"))
		{
			foreach (XElement xstereotypes in
			         xprofiles.Descendants("Content").Elements("Stereotypes").Elements())
			{
				XAttribute? xmeta = xstereotypes.Attribute("metatype");
				string? base64String =
					xstereotypes.Descendants("Image").FirstOrDefault()?.Value ?? "";

				if (string.IsNullOrEmpty(base64String)) continue;

				// Convert Base64 String to byte[]
				byte[] imageBytes = Convert.FromBase64String(base64String);

				using MemoryStream ms = new(imageBytes);
				using ZipArchive archive = new(ms, ZipArchiveMode.Read);

				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					using Stream ziped = entry.Open();
					StreamReader sr = new(ziped, Encoding.Unicode);
					string src = sr.ReadToEnd();

					string fileName = csDirName + xmeta?.Value + ".shape";
					// A file is written only when its target stays in that directory. Metatype
					// Actor gives C:\gen\MdgActor.shape and is written, but sub\Actor puts the
					// file in C:\gen\Mdgsub and is skipped.
					if (!string.Equals(Path.GetDirectoryName(Path.GetFullPath(fileName)), outputDir,
						    StringComparison.Ordinal))
						continue;
					File.WriteAllText(fileName, src);
				}
			}
		}
	}
}
