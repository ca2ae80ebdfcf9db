// Part of the content-pipeline stand-in: the XNB container MonoGame's ContentManager reads.
using System;
using System.IO;
using System.Text;

namespace ContentWriter
{
	/// <summary>
	/// Writes one uncompressed XNB file (platform 'd' DesktopGL, version 5): the type readers, the primary object
	/// written by the caller, then the shared resources (each written with its type reader's id, as an object).
	/// </summary>
	static class Xnb
	{
		/// <param name="readers">the type readers' names; the primary object is written with the first</param>
		public static void Write(string path, string[] readers, Action<BinaryWriter> writeObject,
			params Action<BinaryWriter>[] sharedResources)
		{
			var body = new MemoryStream();
			var w = new BinaryWriter(body, Encoding.UTF8);
			w.Write7BitEncodedInt(readers.Length);
			foreach (string reader in readers)
			{
				w.Write(reader);
				w.Write(0);
			}
			w.Write7BitEncodedInt(sharedResources.Length);
			w.Write7BitEncodedInt(1);		// the primary object, read by reader 1
			writeObject(w);
			foreach (Action<BinaryWriter> writeResource in sharedResources)
			{
				writeResource(w);
			}
			w.Flush();

			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			using (var file = new BinaryWriter(File.Create(path)))
			{
				file.Write(Encoding.ASCII.GetBytes("XNBd"));
				file.Write((byte)5);
				file.Write((byte)0);
				file.Write((int)(10 + body.Length));
				file.Write(body.ToArray());
			}
		}
	}
}
