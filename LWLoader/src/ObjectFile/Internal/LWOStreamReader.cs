/*
 * Reads big-endian LWO data. Create picks a reader that reverses byte order on little-endian
 * hosts. The reader adds LWO-specific reads for padded null-terminated strings, four-byte type
 * codes, chunks and subchunks with pad bytes, variable-length indices and colors. Ended compares
 * Position with Length, so the stream must support both.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace LWLoader.ObjectFile.Internal
{
	/// <summary>
	/// Big Endian を考慮した BinaryReader
	/// </summary>
	internal class LWOStreamReader : BinaryReader
	{
		/// <summary>
		/// Decodes the bytes gathered by ReadString, which does not use BinaryReader's own string
		/// decoding.
		/// </summary>
		internal readonly Encoding Encoding;

		public static LWOStreamReader Create(Stream stream, Encoding encoding)
		{
			// BinaryReader decodes multi-byte values as little-endian; on a little-endian host the
			// nested subclass reverses their bytes so the data is read big-endian.
			if(BitConverter.IsLittleEndian)
			{
				return new LWOStreamReaderLittleEndian(stream, encoding);
			}
			else
			{   
				return new LWOStreamReader(stream, encoding);
			}
		}

		private LWOStreamReader(Stream stream, Encoding encoding) : base(stream, encoding)
		{
			Encoding = encoding;
		}

		/// <summary>
		/// ストリームの終端まで達したか
		/// </summary>
		public bool Ended
		{
			get
			{
				return BaseStream.Position >= BaseStream.Length;
			}
		}

		/// <summary>
		/// ヌル終端文字列を返す.
		/// </summary>
		/// <returns>ヌル終端文字列</returns>
		public override string ReadString()
		{
			// Reads bytes until a zero byte, which is dropped. When the text length is even, the
			// zero makes the total odd, so one pad byte follows and is skipped: "ab" takes 3 bytes
			// plus a pad, "abc" exactly 4. Without a zero byte, ReadByte throws at the end of the
			// stream.
			ArrayList _bytes = new ArrayList();
			while(true)
			{
				byte b = base.ReadByte();
				if(b == 0)
					break;
				_bytes.Add(b);
			}

			// アライメント境界調整
			if((_bytes.Count & 0x01) == 0)
				base.ReadByte();

			return Encoding.GetString((byte[])_bytes.ToArray(typeof(byte)));
		}
		#region 特殊なフォーマットの string 読み込み

		/// <summary>
		/// ファイルパスを読み込む
		/// </summary>
		/// <returns>ファイルパス</returns>
		public FileName ReadFileName()
		{
			return new FileName(ReadString());
		}

		public PluginInfo ReadPluginData()
		{
			PluginInfo info = new PluginInfo();
			info.ServerName = ReadString();
			info.Flags = ReadUInt16();
			// Data takes every byte left in the underlying stream, so plugin data must be the last
			// field of its chunk.
			info.Data = ReadBytes((int)(BaseStream.Length - BaseStream.Position));
			return info;
		}

		public byte[] ReadOrdinalBytes()
		{
			// Uses the same terminator and padding rules as ReadString, but returns the raw bytes
			// without decoding them.
			ArrayList _bytes = new ArrayList();
			while(true)
			{
				byte b = base.ReadByte();
				if(b == 0)
					break;
				_bytes.Add(b);
			}

			// アライメント境界調整
			if((_bytes.Count & 0x01) == 0)
				base.ReadByte();

			return (byte[])_bytes.ToArray(typeof(byte));
		}

		#endregion

		#region Unsupported binary string method

		/// <summary>
		/// extended read method
		/// </summary>
		/// <exception cref="NotSupportedException">always</exception>
		public override char ReadChar()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// extended read method
		/// </summary>
		/// <exception cref="NotSupportedException">always</exception>
		public override decimal ReadDecimal()
		{
			throw new NotSupportedException();
		}

		#endregion

		#region 特殊なフォーマットの数字読み込み

		/// <summary>
		/// FourCC を読む
		/// </summary>
		/// <returns>FourCC</returns>
		public FourCC ReadFourCC()
		{
			return new FourCC(ReadBytes(4));
		}

		/// <summary>
		/// ChunkInfo を読む
		/// </summary>
		/// <returns>ChunkInfo</returns>
		public ChunkInfo ReadChunk()
		{
			FourCC type = ReadFourCC();
			// Top-level chunks have a 32-bit size, while ReadSubChunk reads a 16-bit one.
			int size = ReadInt32();
			// Throws when the stream ends before the declared size.
			byte[] data = ReadBytes(size);
			if(data.Length != size)
				throw new EndOfStreamException();
			SkipPad(size);
			return new ChunkInfo(type, data);
		}

		/// <summary>
		/// ChunkInfo を読む
		/// </summary>
		/// <returns>ChunkInfo</returns>
		public ChunkInfo ReadSubChunk()
		{
			FourCC type = ReadFourCC();
			// Subchunk sizes are unsigned 16-bit, so a subchunk holds at most 65535 bytes.
			int size = ReadUInt16();
			byte[] data = ReadBytes(size);
			if(data.Length != size)
				throw new EndOfStreamException();
			SkipPad(size);
			return new ChunkInfo(type, data);
		}

		/// <summary>
		/// 奇数長のデータの後に続くパディング1バイトを読み飛ばす
		/// </summary>
		private void SkipPad(int size)
		{
			// Keeps the next chunk at an even offset: a 5-byte chunk skips one byte, a 6-byte
			// chunk none.
			if((size & 0x01) != 0)
				ReadByte();
		}

		/// <summary>
		/// 可変長表現の 「Index」 を読み取る
		/// </summary>
		/// <returns>読み取った数値</returns>
		public int ReadVariableIndex()
		{
			// A first byte of 255 marks the four-byte form, whose last three bytes hold the index:
			// FF 01 00 00 gives 65536. Otherwise this byte and the next form the index big-endian:
			// 01 02 gives 258, so the two-byte form reaches at most 0xFEFF.
			byte b = ReadByte();
			int result;

			if(b == 255)
			{
				result = ReadByte() << 16;
				result |= ReadByte() << 8;
				result |= ReadByte();
				return result;
			}
			
			result = b << 8;
			result |= ReadByte();

			return result;
		}

		#endregion

		#region プリミティブな型の書式を持つ型の読み込み

		/// <summary>
		/// 色情報を読む
		/// </summary>
		/// <returns>読み取った色情報</returns>
		public Double3 ReadColor()
		{
			// Reads three floats and passes them to Double3 in red, green, blue order.
			float r = ReadSingle();
			float g = ReadSingle();
			float b = ReadSingle();
			return new Double3(r, g, b);
		}

		#endregion
		#region LittleEndian 用に実装された BinaryReader

		/// <summary>
		/// Each override reads the value through BinaryReader, gets its bytes back with
		/// BitConverter, reverses them and reinterprets them. This turns a little-endian decode
		/// into a big-endian one: bytes 00 01 read as UInt16 give 256, and after reversal 1.
		/// </summary>
		private class LWOStreamReaderLittleEndian : LWOStreamReader
		{
			internal LWOStreamReaderLittleEndian(Stream stream, Encoding encoding) : base(stream, encoding)
			{
			}
			public override short ReadInt16()
			{
				byte[] source = BitConverter.GetBytes(base.ReadInt16());
				byte[] dest = new byte[source.Length];

				for(int i = 0; i < source.Length; ++i)
				{
					dest[source.Length - i - 1] = source[i];
				}

				return BitConverter.ToInt16(dest, 0);
			}

			public override ushort ReadUInt16()
			{
				byte[] source = BitConverter.GetBytes(base.ReadUInt16());
				byte[] dest = new byte[source.Length];

				for(int i = 0; i < source.Length; ++i)
				{
					dest[source.Length - i - 1] = source[i];
				}

				return BitConverter.ToUInt16(dest, 0);
			}

			public override int ReadInt32()
			{
				byte[] source = BitConverter.GetBytes(base.ReadInt32());
				byte[] dest = new byte[source.Length];

				for(int i = 0; i < source.Length; ++i)
				{
					dest[source.Length - i - 1] = source[i];
				}

				return BitConverter.ToInt32(dest, 0);
			}

			public override uint ReadUInt32()
			{
				byte[] source = BitConverter.GetBytes(base.ReadUInt32());
				byte[] dest = new byte[source.Length];

				for(int i = 0; i < source.Length; ++i)
				{
					dest[source.Length - i - 1] = source[i];
				}

				return BitConverter.ToUInt32(dest, 0);
			}

			public override long ReadInt64()
			{
				byte[] source = BitConverter.GetBytes(base.ReadInt64());
				byte[] dest = new byte[source.Length];

				for(int i = 0; i < source.Length; ++i)
				{
					dest[source.Length - i - 1] = source[i];
				}

				return BitConverter.ToInt64(dest, 0);
			}

			public override ulong ReadUInt64()
			{
				byte[] source = BitConverter.GetBytes(base.ReadUInt64());
				byte[] dest = new byte[source.Length];

				for(int i = 0; i < source.Length; ++i)
				{
					dest[source.Length - i - 1] = source[i];
				}

				return BitConverter.ToUInt64(dest, 0);
			}

			/// <summary>
			/// Floats go through the same reversal, so their raw bits are reinterpreted, not
			/// converted numerically.
			/// </summary>
			public override float ReadSingle()
			{
				byte[] source = BitConverter.GetBytes(base.ReadSingle());
				byte[] dest = new byte[source.Length];

				for(int i = 0; i < source.Length; ++i)
				{
					dest[source.Length - i - 1] = source[i];
				}

				return BitConverter.ToSingle(dest, 0);
			}

			public override double ReadDouble()
			{
				byte[] source = BitConverter.GetBytes(base.ReadDouble());
				byte[] dest = new byte[source.Length];

				for(int i = 0; i < source.Length; ++i)
				{
					dest[source.Length - i - 1] = source[i];
				}

				return BitConverter.ToDouble(dest, 0);
			}
		}

		#endregion

	}
}
