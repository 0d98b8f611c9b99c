using System.IO;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Folder, zip and checksum helpers for the storage.
/// </summary>
public static class FileUtils
{
	public static void EnsureDirectory(string path)
	{
		Directory.CreateDirectory(path);
	}

	/// <summary>
	/// Deletes everything inside the folder, and the folder itself unless deleteDirectory is false.
	/// </summary>
	public static void ClearDirectory(string path, bool deleteDirectory = true)
	{
		if (!Directory.Exists(path))
		{
			return;
		}
		if (deleteDirectory)
		{
			Directory.Delete(path, true);
			return;
		}
		foreach (string file in Directory.GetFiles(path))
		{
			File.Delete(file);
		}
		foreach (string directory in Directory.GetDirectories(path))
		{
			Directory.Delete(directory, true);
		}
	}

	public static void CopyDirectory(string source, string destination, bool recursive, bool overwrite)
	{
		Directory.CreateDirectory(destination);
		foreach (string file in Directory.GetFiles(source))
		{
			File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), overwrite);
		}
		if (!recursive)
		{
			return;
		}
		foreach (string directory in Directory.GetDirectories(source))
		{
			CopyDirectory(directory, Path.Combine(destination, Path.GetFileName(directory)), true, overwrite);
		}
	}

	/// <summary>
	/// Unpacks a zip held in memory into the folder, overwriting files of the same name.
	/// </summary>
	public static void ExtractZipFileManual(byte[] zipData, string destination)
	{
		using (var zip = new ZipInputStream(new MemoryStream(zipData)))
		{
			ZipEntry entry;
			while ((entry = zip.GetNextEntry()) != null)
			{
				string path = Path.Combine(destination, entry.Name);
				if (entry.IsDirectory)
				{
					Directory.CreateDirectory(path);
					continue;
				}
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				using (FileStream file = File.Create(path))
				{
					zip.CopyTo(file);
				}
			}
		}
	}

	/// <summary>
	/// Lower-case hex MD5 of the file, as the content JSONs carry it.
	/// </summary>
	public static string GetMd5HashFromFile(string path)
	{
		using (MD5 md5 = MD5.Create())
		using (FileStream file = File.OpenRead(path))
		{
			var hash = new StringBuilder();
			foreach (byte b in md5.ComputeHash(file))
			{
				hash.Append(b.ToString("x2"));
			}
			return hash.ToString();
		}
	}
}
