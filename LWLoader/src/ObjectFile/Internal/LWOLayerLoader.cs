/*
 * Builds one layer of an LWO2 object in memory from its chunks. A constructor reads the layer
 * header, and the Load methods add points, polygon sets, polygon tags, vertex maps and the
 * bounding box to a private LayerLoadInfo. The Layer property turns that LayerLoadInfo into a
 * LayerInfo. Tags attach to whichever polygon set the latest LoadPolygon call created, so a tag
 * chunk must come after its polygon chunk. The constructor that takes another layer loader reuses
 * that loader's LayerLoadInfo, so data loaded before the header stays in the same layer.
 */
using System;
using System.Collections;

namespace LWLoader.ObjectFile.Internal
{
	internal sealed class LWOLayerLoader : LWOLoaderBase
	{
		/// <summary>
		/// Collects everything read for this layer; although readonly, the constructor that takes a
		/// default loader replaces it with that loader's instance.
		/// </summary>
		private readonly LayerLoadInfo _layer = new LayerLoadInfo();
		/// <summary>
		/// Polygon set most recently created by LoadPolygon; it stays null until the first polygon
		/// chunk is loaded.
		/// </summary>
		private PolygonSetLoadInfo _currentPolygonSet = null;

		public LWOLayerLoader(LWOLoaderBase loader) : base(loader)
		{
		}

		/// <summary>
		/// Header fields are read in this order: layer number, flags, pivot X, Y, Z, then the
		/// padded name string.
		/// </summary>
		public LWOLayerLoader(ChunkInfo chunk, LWOLoaderBase loader) : this(loader)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				_layer.LayerNo = stream.Reader.ReadUInt16();
				_layer.Flags = (LayerInfo.LayerFlags)stream.Reader.ReadUInt16();

				_layer.Pivot.X = stream.Reader.ReadSingle();
				_layer.Pivot.Y = stream.Reader.ReadSingle();
				_layer.Pivot.Z = stream.Reader.ReadSingle();

				_layer.Name = stream.Reader.ReadString();
				// The parent layer number is read only when exactly two bytes remain after the
				// name; otherwise ParentLayerNo keeps its default of -1.
				if (stream.Reader.BaseStream.Length - stream.Reader.BaseStream.Position == 2)
				{
					_layer.ParentLayerNo = stream.Reader.ReadUInt16();
				}
			}
		}

		public LWOLayerLoader(ChunkInfo chunk, LWOLayerLoader defaultLoader) : this(defaultLoader)
		{
			// Assigning here is allowed inside a constructor, and every later write goes to the
			// object shared with the default loader.
			_layer = defaultLoader._layer;

			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				_layer.LayerNo = stream.Reader.ReadUInt16();
				_layer.Flags = (LayerInfo.LayerFlags)stream.Reader.ReadUInt16();

				_layer.Pivot.X = stream.Reader.ReadSingle();
				_layer.Pivot.Y = stream.Reader.ReadSingle();
				_layer.Pivot.Z = stream.Reader.ReadSingle();

				_layer.Name = stream.Reader.ReadString();
				if (stream.Reader.BaseStream.Length - stream.Reader.BaseStream.Position == 2)
				{
					_layer.ParentLayerNo = stream.Reader.ReadUInt16();
				}
				else
				{
					// -1 marks a layer without a parent, the same value LayerLoadInfo starts with.
					_layer.ParentLayerNo = -1;
				}
			}
		}

		/// <summary>
		/// Builds a fresh LayerInfo on each get from the lists gathered so far, so reading it
		/// before all chunks are loaded gives a partial layer.
		/// </summary>
		public LayerInfo Layer
		{
			get
			{
				return _layer.ToLayer();
			}
		}

		public void LoadVMap(ChunkInfo chunk)
		{
			// Each record after the header is a variable-length point index followed by Dimension
			// floats. With Dimension 2, a record of index 5 and values 0.25, 0.5 becomes one
			// PointMapInfo with PointIndex 5 and Values [0.25, 0.5]. Records are read until the
			// chunk data ends.
			ContinuousVMapInfo vmap = new ContinuousVMapInfo();
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				vmap.Type = (VMapInfo.VMapType)stream.Reader.ReadFourCC().Value;
				vmap.Dimension = stream.Reader.ReadUInt16();
				vmap.Name = stream.Reader.ReadString();

				// 頂点座標およびマップ値を取り出す
				if(vmap.Dimension > 0)
				{
					ArrayList pointList = new ArrayList();
					while(!stream.Reader.Ended)
					{
						int index = stream.Reader.ReadVariableIndex();

						double[] v = new double[vmap.Dimension];
						for(int i = 0; i < vmap.Dimension; i++)
						{
							v[i] = stream.Reader.ReadSingle();
						}

						ContinuousVMapInfo.PointMapInfo info = new ContinuousVMapInfo.PointMapInfo();
						info.PointIndex = index;
						info.Values = v;

						pointList.Add(info);
					}
					vmap.PointList = (ContinuousVMapInfo.PointMapInfo[])pointList.ToArray(typeof(ContinuousVMapInfo.PointMapInfo));
				}
				else
				{
					vmap.PointList = new ContinuousVMapInfo.PointMapInfo[0];
				}

				_layer.ContinuousVMapList.Add(vmap);
			}
		}

		public void LoadVMad(ChunkInfo chunk)
		{
			// Works like LoadVMap, but each record carries a point index and then a polygon index
			// before its Dimension values.
			DiscontinuousVMapInfo vmap = new DiscontinuousVMapInfo();
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				vmap.Type = (VMapInfo.VMapType)stream.Reader.ReadFourCC().Value;
				vmap.Dimension = stream.Reader.ReadUInt16();
				vmap.Name = stream.Reader.ReadString();

				// 頂点座標およびマップ値を取り出す
				if(vmap.Dimension > 0)
				{
					ArrayList pointList = new ArrayList();
					while(!stream.Reader.Ended)
					{
						int pointIndex = stream.Reader.ReadVariableIndex();
						int polygonIndex = stream.Reader.ReadVariableIndex();

						double[] v = new double[vmap.Dimension];
						for(int i = 0; i < vmap.Dimension; i++)
						{
							v[i] = stream.Reader.ReadSingle();
						}

						DiscontinuousVMapInfo.PointMapInfo info = new DiscontinuousVMapInfo.PointMapInfo();
						info.PointIndex = pointIndex;
						info.PolygonIndex = polygonIndex;
						info.Values = v;

						pointList.Add(info);
					}
					vmap.PointList = (DiscontinuousVMapInfo.PointMapInfo[])pointList.ToArray(typeof(DiscontinuousVMapInfo.PointMapInfo));
				}
				else
				{
					vmap.PointList = new DiscontinuousVMapInfo.PointMapInfo[0];
				}
			}
			_layer.DiscontinuousVMapList.Add(vmap);
		}

		public void LoadPoint(ChunkInfo chunk)
		{
			// Each point is three floats, so a 36-byte chunk gives 3 points, and trailing bytes
			// too few for a whole point are not read. This replaces any earlier point list of the
			// layer.
			int size = chunk.Data.Length / 12;	// 12 = sizeof(float) * 3
			_layer.PointList = new PointInfo[size];
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				for(int i = 0; i < size; i++)
				{
					_layer.PointList[i].Position.X = stream.Reader.ReadSingle();
					_layer.PointList[i].Position.Y = stream.Reader.ReadSingle();
					_layer.PointList[i].Position.Z = stream.Reader.ReadSingle();
				}
			}
		}

		public void LoadPolygon(ChunkInfo chunk)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				// The polygon type is read once per chunk and applies to every polygon in it.
				FourCC polType = stream.Reader.ReadFourCC();
				ArrayList polygonList = new ArrayList();

				while(!stream.Reader.Ended)
				{
					PolygonInfo pol = new PolygonInfo();

					// The upper 6 bits are flags and the lower 10 bits the vertex count. For n =
					// 0x0403, Flag is 1 and count is 3, so a polygon holds at most 1023 vertices.
					ushort n = stream.Reader.ReadUInt16();
					pol.Flag = (0xfc00 & n) >> 10;
					int count = n & 0x3ff;
					ArrayList indices = new ArrayList();
					for(int i = 0; i < count; i++)
					{
						int index = stream.Reader.ReadVariableIndex();
						indices.Add(index);
					}
					pol.PointIndexList = (int[])indices.ToArray(typeof(int));

					polygonList.Add(pol);
				}

				// Each POLS chunk starts a new polygon set and makes it current for the tag chunks
				// that follow.
				_currentPolygonSet = new PolygonSetLoadInfo();
				_currentPolygonSet.Type = (PolygonSetInfo.PolygonSetType)polType.Value;
				_currentPolygonSet.PolygonList = polygonList;

				_layer.PolygonSetLoadList.Add(_currentPolygonSet);
			}
		}

		public void LoadPolygonTag(ChunkInfo chunk)
		{
			PolygonTagInfo tag = new PolygonTagInfo();

			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				FourCC type = stream.Reader.ReadFourCC();
				tag.Type = (PolygonTagInfo.PolygonTagType)type.Value;

				ArrayList tagMapList = new ArrayList();
				// Each record is a variable-length polygon index followed by a signed 16-bit tag
				// index.
				while(!stream.Reader.Ended)
				{
					int polIndex = stream.Reader.ReadVariableIndex();
					short tagIndex = stream.Reader.ReadInt16();

					PolygonTagInfo.PolygonTagMapInfo info = new PolygonTagInfo.PolygonTagMapInfo();
					info.PolygonIndex = polIndex;
					info.TagIndex = tagIndex;
					tagMapList.Add(info);
				}
				tag.PolygonTagMapList = (PolygonTagInfo.PolygonTagMapInfo[])tagMapList.ToArray(typeof(PolygonTagInfo.PolygonTagMapInfo));
			}
			// This needs an earlier LoadPolygon call; if _currentPolygonSet is still null, this
			// line throws.
			_currentPolygonSet.PolygonTagList.Add(tag);
		}

		public void LoadBoundingBox(ChunkInfo chunk)
		{
			// Six floats: minimum X, Y, Z, then maximum X, Y, Z.
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				_layer.BoundingBoxMin.X = stream.Reader.ReadSingle();
				_layer.BoundingBoxMin.Y = stream.Reader.ReadSingle();
				_layer.BoundingBoxMin.Z = stream.Reader.ReadSingle();

				_layer.BoundingBoxMax.X = stream.Reader.ReadSingle();
				_layer.BoundingBoxMax.Y = stream.Reader.ReadSingle();
				_layer.BoundingBoxMax.Z = stream.Reader.ReadSingle();
			}
		}

		/// <summary>
		/// Changeable staging form of a layer: its lists grow as chunks arrive, and ToLayer turns
		/// them into typed arrays.
		/// </summary>
		private sealed class LayerLoadInfo
		{
			public int LayerNo = 0;
			public string Name;
			public LayerInfo.LayerFlags Flags;

			public Double3 Pivot;

			public int ParentLayerNo = -1;	// -1 == ParentLayer is nothing (default)

			public ArrayList ContinuousVMapList = new ArrayList();
			public ArrayList DiscontinuousVMapList = new ArrayList();
			public ArrayList PolygonSetLoadList = new ArrayList();
			public PointInfo[] PointList;

			public Double3 BoundingBoxMin;
			public Double3 BoundingBoxMax;

			public LayerInfo ToLayer()
			{
				LayerInfo layer = new LayerInfo();
				layer.BoundingBoxMax = BoundingBoxMax;
				layer.BoundingBoxMin = BoundingBoxMin;
				layer.ContinuousVMapList = (ContinuousVMapInfo[])ContinuousVMapList.ToArray(typeof(ContinuousVMapInfo));
				layer.DiscontinuousVMapList = (DiscontinuousVMapInfo[])DiscontinuousVMapList.ToArray(typeof(DiscontinuousVMapInfo));
				layer.Flags = Flags;
				layer.LayerNo = LayerNo;
				layer.Name = Name;
				layer.ParentLayerNo = ParentLayerNo;
				layer.Pivot = Pivot;
				layer.PointList = PointList;
				// Polygon sets are converted in list order, so set indices follow the order of the
				// POLS chunks.
				layer.PolygonSetList = new PolygonSetInfo[PolygonSetLoadList.Count];
				for(int i = 0; i < PolygonSetLoadList.Count; i++)
				{
					layer.PolygonSetList[i] = ((PolygonSetLoadInfo)PolygonSetLoadList[i]).ToPolygonSetInfo();
				}
				return layer;
			}
		}

		/// <summary>
		/// Staging form of one polygon set, holding its polygons and the tag chunks loaded after
		/// it.
		/// </summary>
		private sealed class PolygonSetLoadInfo
		{
			public PolygonSetInfo.PolygonSetType Type;

			public ArrayList PolygonList = new ArrayList();
			public ArrayList PolygonTagList = new ArrayList();

			public PolygonSetInfo ToPolygonSetInfo()
			{
				PolygonSetInfo info = new PolygonSetInfo();
				info.PolygonList = (PolygonInfo[])PolygonList.ToArray(typeof(PolygonInfo));
				info.PolygonTagList = (PolygonTagInfo[])PolygonTagList.ToArray(typeof(PolygonTagInfo));
				info.Type = Type;
				return info;
			}
		}
	}
}
