using System;
using System.IO;
using System.Text;

namespace LWLoader.SceneFile.Internal
{
	#region LWSStreamReader Class

	/// <summary>
	/// Reads a scene file as text blocks. Each non-blank line is a block whose Tokens are the line
	/// split on white space. A line starting with "{" opens a block whose Tokens are the rest of
	/// that line and whose Children are the blocks up to the matching "}" line. The stream is left
	/// open for its owner.
	/// </summary>
	internal sealed class LWSStreamReader : IBlockReader, IDisposable
	{
		private readonly StreamReader reader;

		public LWSStreamReader(Stream stream, Encoding encoding)
		{
			this.reader = new StreamReader(stream, encoding, false, 1024, true);
		}

		/// <summary>
		/// Throws EndOfStreamException when no line is left, which ends Parser.Parse.
		/// </summary>
		public DataBlock ReadBlock()
		{
			string line = ReadLine();
			DataBlock block = new DataBlock();
			if (!line.StartsWith("{"))
			{
				block.Tokens = Split(line);
				return block;
			}
			block.Tokens = Split(line.Substring(1));
			for (;;)
			{
				DataBlock child = ReadBlock();
				if (child.Name == "}")
				{
					return block;
				}
				child.Parent = block;
				block.Children.Add(child);
			}
		}

		private string ReadLine()
		{
			string line;
			do
			{
				line = reader.ReadLine();
				if (line == null)
				{
					throw new EndOfStreamException();
				}
				line = line.Trim();
			} while (line.Length == 0);
			return line;
		}

		private static string[] Split(string line)
		{
			return line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		}

		public void Dispose()
		{
			this.reader.Dispose();
		}
	}
	#endregion // LWSStreamReader Class
}
