/*
 * Reads an LWO2 stream into a MeshInfo. Load checks the FORM and LWO2 headers and reads all
 * top-level chunks. Envelope chunks are handled in a first pass, and every other chunk in a second
 * pass in file order, with results collected in the shared MeshLoadInfo. Layer-level chunks go to
 * the current LWOLayerLoader, which is swapped at each LAYR chunk, and the last layer is saved
 * after the loop.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;

namespace LWLoader.ObjectFile.Internal
{
	/// <summary>
	/// Holds a chunk's type code and its data, without the pad byte.
	/// </summary>
	internal struct ChunkInfo
    {
		public readonly FourCC ChunkType;
		public readonly byte[] Data;

		public uint Size {
			get {
                // Gives the bytes the chunk takes in the file: 8 header bytes plus the data
                // rounded up to even, so 5 data bytes give 8 + 6 = 14.
                return (uint)(8 + ((Data.Length + 1) & ~1));
            }
        }

        public ChunkInfo(FourCC type, byte[] data)
		{
			ChunkType = type;
			Data = data;
        }
    }

	/// <summary>
	/// Collects the pieces of a mesh during loading; ToMeshInfo copies envelopes, clips, layers,
	/// surfaces, tags and description, leaving chunks out.
	/// </summary>
	internal sealed class MeshLoadInfo
	{
		public ArrayList ChunkList = new ArrayList();
		public ArrayList ClipList = new ArrayList();
		public ArrayList EnvelopeList = new ArrayList();
		public ArrayList LayerList = new ArrayList();
		public ArrayList SurfaceList = new ArrayList();
		public ArrayList TagList = new ArrayList();
		public string Description = "";

		public MeshInfo ToMeshInfo()
		{
			MeshInfo info = new MeshInfo();
			info.EnvelopeList = (IndexedEnvelopeInfo[])EnvelopeList.ToArray(typeof(IndexedEnvelopeInfo));
			info.ClipList = (ClipInfo[])ClipList.ToArray(typeof(ClipInfo));
			info.LayerList = (LayerInfo[])LayerList.ToArray(typeof(LayerInfo));
			info.SurfaceList = (SurfaceInfo[])SurfaceList.ToArray(typeof(SurfaceInfo));
			info.TagList = (TagInfo[])TagList.ToArray(typeof(TagInfo));
			info.Description = Description;

			return info;
		}
	}

	internal sealed class LWOLoader : LWOLoaderBase
	{
		public LWOLoader(Encoding encoding) : base(encoding, new MeshLoadInfo())
		{
		}

		public MeshInfo Load(Stream stream)
		{
			LWOStreamReader r = LWOStreamReader.Create(stream, Encoding);
			FourCC form = r.ReadFourCC();
			if(form.Name != "FORM")
				throw new Exception("LightWave オブジェクトファイルではありません");

			// The loop below stops at the end of the stream, not at this declared size.
			int size = r.ReadInt32();

			FourCC id = r.ReadFourCC();
			if(id.Name != "LWO2")
				throw new Exception("LightWave LWO ファイルではありません");

			// This default loader collects points and polygons that appear before any LAYR chunk.
			LWOLayerLoader layerLoader = new LWOLayerLoader(this);
			bool isFirstLayer = true;
			ArrayList secondPassChunks = new ArrayList();
			// In this first pass envelopes are loaded as they are read, so all of them are in
			// Mesh.EnvelopeList before any surface or other chunk is handled.
			while(!r.Ended)
			{
				ChunkInfo info = r.ReadChunk();
				switch(info.ChunkType.Name)
				{
					case "ENVL":
						LoadEnvelope(info);
						break;
					default:
						secondPassChunks.Add(info);
						break;
				}
			}

			foreach(ChunkInfo info in secondPassChunks)
			{
				// Chunk types not listed in this switch are skipped.
				switch(info.ChunkType.Name)
				{
					case "TAGS":
						LoadTags(info);
						break;
					case "CLIP":
						LoadClip(info);
						break;
					case "LAYR":
						if(isFirstLayer)
						{
							isFirstLayer = false;
							// Shares the default loader's data, so points and polygons read before
							// the first layer header belong to this layer.
							layerLoader = new LWOLayerLoader(info, layerLoader);
						}
						else
						{
							// Each later LAYR chunk closes the current layer and starts a new one,
							// so two LAYR chunks give two layers.
							SaveLayer(layerLoader.Layer);
							layerLoader = new LWOLayerLoader(info, this);
						}
						break;
					case "PNTS":
						layerLoader.LoadPoint(info);
						break;
					case "BBOX":
						layerLoader.LoadBoundingBox(info);
						break;
					case "POLS":
						layerLoader.LoadPolygon(info);
						break;
					case "PTAG":
						layerLoader.LoadPolygonTag(info);
						break;
					case "VMAP":
						layerLoader.LoadVMap(info);
						break;
					case "VMAD":
						layerLoader.LoadVMad(info);
						break;
					case "SURF":
						LoadSurface(info);
						break;
					case "DESC":
					case "TEXT":
						LoadDescription(info);
						break;
				}
			}
			// Saves the last layer; if there is no LAYR chunk at all, the default loader's data
			// still becomes one layer.
			SaveLayer(layerLoader.Layer);
			return Mesh.ToMeshInfo();
		}

		private void SaveLayer(LayerInfo layer)
		{
			Mesh.LayerList.Add(layer);
		}

		private void LoadChunk(ChunkInfo chunk)
		{
			Mesh.ChunkList.Add(chunk);
		}

		private void LoadEnvelope(ChunkInfo chunk)
		{
			LWOEnvelopeLoader loader = new LWOEnvelopeLoader(this);
			Mesh.EnvelopeList.Add(loader.Load(chunk));
		}

		private void LoadTags(ChunkInfo chunk)
		{

			// Each null-terminated string becomes one TagInfo, added in file order, so for a
			// single TAGS chunk the n-th string is TagList[n].
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				while(!stream.Reader.Ended)
				{
					string name = stream.Reader.ReadString();
                    TagInfo tag = new TagInfo();
					tag.Name = name;
					Mesh.TagList.Add(tag);
				}
			}
		}

		private void LoadSurface(ChunkInfo chunk)
		{
			LWOSurfaceLoader loader = new LWOSurfaceLoader(this);
			Mesh.SurfaceList.Add(loader.Load(chunk));
		}

		private void LoadClip(ChunkInfo chunk)
		{
			LWOClipLoader loader = new LWOClipLoader(this);
			Mesh.ClipList.Add(loader.Load(chunk));
		}

		private void LoadDescription(ChunkInfo chunk)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				// DESC and TEXT chunks both write this field, so the last such chunk wins.
				Mesh.Description = stream.Reader.ReadString();
			}
		}
	}
}
