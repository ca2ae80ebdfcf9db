// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net PacketWriter and PacketReader: a BinaryWriter and a
// BinaryReader over a memory stream. Sending takes the writer's bytes and empties it; receiving refills the reader.
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
	public class PacketWriter : BinaryWriter
	{
		public PacketWriter()
			: base(new MemoryStream())
		{
		}

		/// <summary>The bytes written since the last send; the writer starts empty again.</summary>
		internal byte[] TakeData()
		{
			MemoryStream stream = (MemoryStream)BaseStream;
			byte[] data = stream.ToArray();
			stream.SetLength(0);
			return data;
		}
	}

	public class PacketReader : BinaryReader
	{
		public PacketReader()
			: base(new MemoryStream())
		{
		}

		/// <summary>Replaces what is left to read with one received packet.</summary>
		internal void Load(byte[] data)
		{
			MemoryStream stream = (MemoryStream)BaseStream;
			stream.SetLength(0);
			stream.Write(data, 0, data.Length);
			stream.Position = 0;
		}
	}
}
