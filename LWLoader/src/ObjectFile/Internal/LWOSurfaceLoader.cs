/*
 * Turns one surface chunk of an object file into a SurfaceInfo in two passes. Load reads the
 * surface name and source surface, then walks the sub-chunks. BLOK sub-chunks are parsed at once
 * by a block loader, and every other sub-chunk is only collected in the shared _surface state.
 * ToSurfaceInfo then re-reads each collected chunk in the order it was read and sets the matching
 * SurfaceInfo member, so a later chunk of the same kind overwrites an earlier one. Sixteen chunk
 * kinds that each hold a value and an envelope index go through a reflection map instead of
 * separate cases.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;

namespace LWLoader.ObjectFile.Internal
{
	#region LWOSurfaceLoader Class

	internal sealed class LWOSurfaceLoader : LWOLoaderBase
	{

		#region Variables

		/// <summary>
		/// Maps a chunk ID to the SurfaceInfo field it sets; built once in the static constructor
		/// and shared by all instances.
		/// </summary>
		private static readonly Hashtable _VariableDoubleFieldMap;

		/// <summary>
		/// Holds what Load collects until ToSurfaceInfo builds the result; it is never cleared, so
		/// a second Load on the same instance adds to the earlier block and chunk lists.
		/// </summary>
		private readonly SurfaceLoadInfo _surface = new SurfaceLoadInfo();

		private sealed class SurfaceLoadInfo
		{
			public string Name;
			public string SourceSurface;
			/// <summary>
			/// Blocks already parsed into SurfaceInfo.BlockInfo objects.
			/// </summary>
			public ArrayList BlockList = new ArrayList();
			/// <summary>
			/// Raw sub-chunks kept for decoding in ToSurfaceInfo, in the order they were read.
			/// </summary>
			public ArrayList ChunkList = new ArrayList();
		}

		#endregion // Variables


		#region Constructors

		static LWOSurfaceLoader()
		{
			_VariableDoubleFieldMap = new Hashtable();

			Type surfaceType = typeof(SurfaceInfo);

			// Every ID in the shared case group of ToSurfaceInfo needs an entry here whose name
			// matches a public SurfaceInfo field, because that branch looks the field up by chunk
			// name and calls SetValue on the result.
			_VariableDoubleFieldMap["DIFF"] = surfaceType.GetField("Diffuse");
			_VariableDoubleFieldMap["LUMI"] = surfaceType.GetField("Luminosity");
			_VariableDoubleFieldMap["SPEC"] = surfaceType.GetField("Specular");
			_VariableDoubleFieldMap["REFL"] = surfaceType.GetField("Reflection");
			_VariableDoubleFieldMap["TRAN"] = surfaceType.GetField("Transparency");
			_VariableDoubleFieldMap["TRNL"] = surfaceType.GetField("Translucency");
			_VariableDoubleFieldMap["GLOS"] = surfaceType.GetField("SpecularGlossiness");
			_VariableDoubleFieldMap["SHRP"] = surfaceType.GetField("DiffuseSharpness");
			_VariableDoubleFieldMap["BUMP"] = surfaceType.GetField("Bump");
			_VariableDoubleFieldMap["RSAN"] = surfaceType.GetField("ReflectionMapImageSeamAngle");
			_VariableDoubleFieldMap["RBLR"] = surfaceType.GetField("ReflectionBlur");
			_VariableDoubleFieldMap["RIND"] = surfaceType.GetField("RefractiveIndex");
			_VariableDoubleFieldMap["TBLR"] = surfaceType.GetField("TransparencyBlur");
			_VariableDoubleFieldMap["CLRH"] = surfaceType.GetField("ColorHighlight");
			_VariableDoubleFieldMap["CLRF"] = surfaceType.GetField("ColorFilter");
			_VariableDoubleFieldMap["ADTR"] = surfaceType.GetField("AdditiveTransparency");
		}

		public LWOSurfaceLoader(LWOLoaderBase baseLoader) : base(baseLoader) {}

		#endregion // Constructors


		#region Methods

		public SurfaceInfo Load(ChunkInfo chunk)
		{
			using (LWOChunkWrapper chunkWrapper = CreateChunkWrapper(chunk))
			{
				// The two strings come first in the chunk, ahead of any sub-chunk, so they must be
				// read before the loop starts.
				this._surface.Name = chunkWrapper.Reader.ReadString();
				this._surface.SourceSurface = chunkWrapper.Reader.ReadString();

				while ( !chunkWrapper.Reader.Ended )
				{
					ChunkInfo subChunk = chunkWrapper.Reader.ReadSubChunk();
					this.LoadChunk(subChunk);
				}
			}

			// Decoding waits until every sub-chunk has been collected.
			return this.ToSurfaceInfo();
		}

		#region LoadChunk

		public void LoadChunk(ChunkInfo chunk)
		{
			using ( this.CreateChunkWrapper(chunk) )
			{
				switch ( chunk.ChunkType.Name )
				{
					// Blocks are loaded right away by a block loader that is given this loader as
					// its base, and the result goes into BlockList.
					case "BLOK": LoadBlock(chunk); break;

					default: this._surface.ChunkList.Add(chunk); break;
				}
			}
		}

		private void LoadBlock(ChunkInfo chunk)
		{
			LWOSurfaceBlockLoader blockLoader = new LWOSurfaceBlockLoader(this);
			this._surface.BlockList.Add(blockLoader.Load(chunk));
		}

		#endregion // LoadChunk

		private SurfaceInfo ToSurfaceInfo()
		{
			SurfaceInfo surface = new SurfaceInfo();

			surface.Name			= this._surface.Name;
			surface.SourceSurface	= this._surface.SourceSurface;
			// ToArray with the element type gives a typed BlockInfo array; an empty list gives an
			// empty array.
			surface.BlockList		= (SurfaceInfo.BlockInfo[])this._surface.BlockList.ToArray(typeof(SurfaceInfo.BlockInfo));

			foreach (ChunkInfo chunkInfo in this._surface.ChunkList)
			{
				// A fresh wrapper re-reads each stored chunk from its start.
				using ( LWOChunkWrapper chunkWrapper = CreateChunkWrapper(chunkInfo) )
				{
					switch ( chunkInfo.ChunkType.Name )
					{
						case "COLR":
							float red		= chunkWrapper.Reader.ReadSingle();
							float green		= chunkWrapper.Reader.ReadSingle();
							float blue		= chunkWrapper.Reader.ReadSingle();
							int colorEnvelope = chunkWrapper.Reader.ReadVariableIndex();
							surface.Color	= this.CreateVariableColor(red, green, blue, colorEnvelope);
							break;

						case "SIDE":
							// Only the value 3 counts as double-sided; 1 or 2 alone give false.
							surface.DoubleSided		= chunkWrapper.Reader.ReadUInt16() == 3;	//	1 + 2 : Bitfield
							break;

						case "SMAN":
							surface.MaxSmoothingAngle = chunkWrapper.Reader.ReadSingle();
							break;

						#region Chunk_ALPH

						case "ALPH":
							surface.AlphaMode	 = (SurfaceInfo.AlphaModeType)chunkWrapper.Reader.ReadUInt16();
							surface.AlphaConstant = chunkWrapper.Reader.ReadSingle();
							break;

						#endregion // Chunk_ALPH

						#region Chunk_RFOP, RIMG 反射率

						case "RFOP":
							surface.ReflectionOption = (SurfaceInfo.ReflectionOptionType)chunkWrapper.Reader.ReadUInt16();
							break;

						case "RIMG":
							surface.ReflectionMapClipIndex = chunkWrapper.Reader.ReadVariableIndex();
							break;

						#endregion // Chunk_RFOP, RIMG

						#region Chunk_TROP, TIMG 透明度

						case "TROP":
							surface.TransparencyOption = (SurfaceInfo.ReflectionOptionType)chunkWrapper.Reader.ReadUInt16();
							break;

						case "TIMG":
							surface.TransparencyMapClipIndex = chunkWrapper.Reader.ReadVariableIndex();
							break;

						#endregion // Chunk_TROP, TIMG

						#region Chunk_GLOW, GVAL　グロー

						case "GLOW":
							SurfaceInfo.GlowInfo glow = new SurfaceInfo.GlowInfo()
							{
								Type		= (SurfaceInfo.GlowInfo.GlowType)chunkWrapper.Reader.ReadUInt16(),
								Intensity	= this.CreateVariableDouble(chunkWrapper.Reader.ReadSingle(), chunkWrapper.Reader.ReadVariableIndex()),
								Size		= this.CreateVariableDouble(chunkWrapper.Reader.ReadSingle(), chunkWrapper.Reader.ReadVariableIndex()),
							};

							surface.Glow = glow;
							break;

						// GVAL sets only the Intensity, keeping a Type or Size read from GLOW.
						case "GVAL":
							// If a GLOW chunk comes later, it replaces this object entirely,
							// including the Intensity set here.
							SurfaceInfo.GlowInfo gval_glow = surface.Glow ?? new SurfaceInfo.GlowInfo();

							gval_glow.Intensity = CreateVariableDouble(chunkWrapper.Reader.ReadSingle(), chunkWrapper.Reader.ReadVariableIndex());

							surface.Glow = gval_glow;
							break;

						#endregion // Chunk_GLOW, GVAL

						#region Chunk_LINE ワイヤーフレーム

						case "LINE":
							SurfaceInfo.RenderOutlineInfo line = new SurfaceInfo.RenderOutlineInfo()
							{
								Flags = (SurfaceInfo.RenderOutlineInfo.RenderOutlineFlags)chunkWrapper.Reader.ReadUInt16(),
							};

							// Size and Color are optional: Size is read only when the chunk Size
							// is at least 16, and Color only when it is at least 30, so a chunk
							// Size of 16 reads flags and Size but leaves Color unset.
							if ( 16 <= chunkInfo.Size )
							{
								line.Size = this.CreateVariableDouble(chunkWrapper.Reader.ReadSingle(), chunkWrapper.Reader.ReadVariableIndex());

								if ( 30 <= chunkInfo.Size )
								{
									line.Color = this.CreateVariableColor(chunkWrapper.Reader.ReadSingle(), chunkWrapper.Reader.ReadSingle(), chunkWrapper.Reader.ReadSingle(), chunkWrapper.Reader.ReadVariableIndex());
								}
							}

							surface.RenderOutline = line;
							break;

						#endregion // Chunk_LINE

						#region Chunk_VCOL

						case "VCOL":
							SurfaceInfo.VertexColorMapInfo vcol = new SurfaceInfo.VertexColorMapInfo();
							vcol.Intensity	= this.CreateVariableDouble(chunkWrapper.Reader.ReadSingle(), chunkWrapper.Reader.ReadVariableIndex());
							vcol.VMapType	= chunkWrapper.Reader.ReadFourCC();
							vcol.VMapName	= chunkWrapper.Reader.ReadString();
							surface.VertexColorMap = vcol;
							break;

						#endregion // Chunk_VCOL

						case "DIFF":
						case "LUMI":
						case "SPEC":
						case "REFL":
						case "TRAN":
						case "TRNL":
						case "GLOS":
						case "SHRP":
						case "BUMP":
						case "RSAN":
						case "RBLR":
						case "RIND":
						case "TBLR":
						case "CLRH":
						case "CLRF":
						case "ADTR":
							// Each of these chunks holds a float followed by an envelope index;
							// the pair becomes a variable double written into the field mapped for
							// the chunk ID.
							float val = chunkWrapper.Reader.ReadSingle();
							int envelope = chunkWrapper.Reader.ReadVariableIndex();
							FieldInfo field = _VariableDoubleFieldMap[chunkInfo.ChunkType.Name] as FieldInfo;
							field.SetValue(surface, this.CreateVariableDouble(val, envelope));
							break;

						// Chunk IDs without a case are traced and otherwise skipped.
						default: Trace.WriteLine("未知のチャンクです"); break;
					}
				}
			}

			return surface;
		}

		#endregion // Methods
	}
	#endregion // LWOSurfaceLoader Class
}
