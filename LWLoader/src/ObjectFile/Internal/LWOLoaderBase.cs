/*
 * Shared base for the chunk loaders. It carries the text encoding and the MeshLoadInfo being
 * filled, which the copy constructor hands from one loader to the next. It also opens each chunk's
 * bytes as a readable stream and turns constants plus envelope indices into variable values.
 */
using System;
using System.Text;
using System.IO;
using LWLoader.ObjectFile;

namespace LWLoader.ObjectFile.Internal
{
	internal class LWOLoaderBase
	{
		protected readonly MeshLoadInfo Mesh;
		protected readonly Encoding Encoding;

		protected LWOLoaderBase(Encoding encoding, MeshLoadInfo mesh)
		{
			Encoding = encoding;
			Mesh = mesh;
		}

		protected LWOLoaderBase(LWOLoaderBase baseLoader)
		{
			Encoding = baseLoader.Encoding;
			Mesh = baseLoader.Mesh;
		}

		protected LWOChunkWrapper CreateChunkWrapper(ChunkInfo chunk)
		{
			return new LWOChunkWrapper(chunk, Encoding);
		}

		/// <summary>
		/// Reads a chunk's Data from an in-memory stream; disposing the wrapper disposes its
		/// Reader.
		/// </summary>
		protected sealed class LWOChunkWrapper : IDisposable
		{
			public readonly LWOStreamReader Reader;
			public readonly ChunkInfo Chunk;

			public LWOChunkWrapper(ChunkInfo chunk, Encoding encoding)
			{
				Chunk = chunk;
				Reader = LWOStreamReader.Create(new MemoryStream(Chunk.Data), encoding);
			}

			#region IDisposable メンバ

			public void Dispose()
			{
				Reader.Dispose();
			}

			#endregion
		}

		protected VariableDouble CreateVariableDouble(double constant, int envelopeVX)
		{
			// A positive index is looked up in Mesh.EnvelopeList, and the first envelope with that
			// Index is attached. Zero, negative or unmatched indices give a plain constant, so an
			// envelope is found only if it is already in the list when this runs.
			if(envelopeVX > 0)
			{
				foreach(IndexedEnvelopeInfo e in Mesh.EnvelopeList)
				{
					if(e.Index == envelopeVX)
					{
						return new VariableDouble(constant, e);
					}
				}
			}

			return new VariableDouble(constant);
		}

		protected VariableDouble3 CreateVariableDouble3(Double3 constant, int envelopeVX)
		{
			// The three components use consecutive envelope indices, e.g. 5 gives 5, 6 and 7.
			if(envelopeVX > 0)
			{
				VariableDouble x = CreateVariableDouble(constant.X, envelopeVX + 0);
				VariableDouble y = CreateVariableDouble(constant.Y, envelopeVX + 1);
				VariableDouble z = CreateVariableDouble(constant.Z, envelopeVX + 2);
				return new VariableDouble3(x, y, z);
			}

			return new VariableDouble3(constant);
		}

		protected VariableColor CreateVariableColor(double r, double g, double b, int envelopeVX)
		{
			if(envelopeVX > 0)
			{
				VariableDouble red = CreateVariableDouble(r, envelopeVX + 0);
				VariableDouble green = CreateVariableDouble(g, envelopeVX + 1);
				VariableDouble blue = CreateVariableDouble(b, envelopeVX + 2);
				return new VariableColor(red, green, blue);
			}

			return new VariableColor(r, g, b);
		}
	}
}
