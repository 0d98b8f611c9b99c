/*
 * Reads the SWF byte stream: little-endian integers, null-terminated strings and the bit fields of
 * RECT, MATRIX, CXFORM and shape records (most significant bit first). A byte read drops any bits
 * left in the current byte. A "CWS" file is inflated here, so Bytes always holds the whole
 * uncompressed file, header included, and tags can keep absolute offsets into it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

public class SwfReader
{
	byte[] bytes;
	uint position;
	int bitPos = 8;
	byte bitByte;

	public SwfReader(byte[] bytes)
	{
		if (bytes.Length > 8 && bytes[0] == 'C' && bytes[1] == 'W' && bytes[2] == 'S')
		{
			// The 8 header bytes stay as they are (with 'F' for 'C'); the rest is one zlib stream.
			// Broken data keeps the "CWS" bytes, which SwfCompilationUnit then reports not valid.
			try
			{
				using (MemoryStream input = new MemoryStream(bytes, 8, bytes.Length - 8))
				using (ZLibStream zlib = new ZLibStream(input, CompressionMode.Decompress))
				using (MemoryStream output = new MemoryStream())
				{
					output.Write(bytes, 0, 8);
					zlib.CopyTo(output);
					bytes = output.ToArray();
				}
				bytes[0] = (byte)'F';
			}
			catch (InvalidDataException)
			{
			}
		}
		this.bytes = bytes;
	}

	public byte[] Bytes
	{
		get { return bytes; }
	}

	public uint Position
	{
		get { return position; }
		set { position = value; bitPos = 8; }
	}

	public byte GetByte()
	{
		Align();
		if (position >= bytes.Length)
		{
			throw new EndOfStreamException("SWF data ends at " + position);
		}
		return bytes[position++];
	}

	public ushort GetUI16()
	{
		return (ushort)(GetByte() | GetByte() << 8);
	}

	public uint GetUI32()
	{
		return (uint)(GetUI16() | GetUI16() << 16);
	}

	/// <summary>
	/// Reads a null-terminated UTF-8 string and the terminator.
	/// </summary>
	public string GetString()
	{
		Align();
		int end = Array.IndexOf(bytes, (byte)0, (int)position);
		if (end < 0)
		{
			throw new EndOfStreamException("Unterminated SWF string at " + position);
		}
		string s = Encoding.UTF8.GetString(bytes, (int)position, end - (int)position);
		position = (uint)end + 1;
		return s;
	}

	public bool GetBit()
	{
		if (bitPos == 8)
		{
			bitByte = GetByte();
			bitPos = 0;
		}
		return (bitByte >> (7 - bitPos++) & 1) != 0;
	}

	public uint GetBits(int count)
	{
		uint value = 0;
		for (int i = 0; i < count; ++i)
		{
			value = value << 1 | (GetBit() ? 1u : 0u);
		}
		return value;
	}

	/// <summary>
	/// Two's complement bit field: 3 bits 110 give -2.
	/// </summary>
	public int GetSignedBits(int count)
	{
		int value = (int)GetBits(count);
		return count > 0 && count < 32 && (value & 1 << (count - 1)) != 0 ? value - (1 << count) : value;
	}

	/// <summary>
	/// 16.16 fixed-point bit field (FB).
	/// </summary>
	public float GetFixedBits(int count)
	{
		return GetSignedBits(count) / 65536f;
	}

	public void SkipBits(int count)
	{
		GetBits(count);
	}

	/// <summary>
	/// Drops the bits left in the current byte, so the next read starts on a byte boundary.
	/// </summary>
	public void Align()
	{
		bitPos = 8;
	}

	/// <summary>
	/// Inflates the zlib data of compressedLen bytes at Position, up to inflatedLen bytes, and moves
	/// past it. Returns the bytes inflated, or null if the data is broken.
	/// </summary>
	public byte[] Decompress(uint compressedLen, uint inflatedLen)
	{
		Align();
		try
		{
			using (MemoryStream input = new MemoryStream(bytes, (int)position, (int)compressedLen))
			using (ZLibStream zlib = new ZLibStream(input, CompressionMode.Decompress))
			{
				byte[] result = new byte[inflatedLen];
				int read = 0, n;
				while (read < result.Length && (n = zlib.Read(result, read, result.Length - read)) > 0)
				{
					read += n;
				}
				Array.Resize(ref result, read);
				return result;
			}
		}
		catch (InvalidDataException)
		{
			return null;
		}
		finally
		{
			position += compressedLen;
		}
	}
}
