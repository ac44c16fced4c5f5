/*
 * Reads one surface block chunk into a SurfaceInfo.BlockInfo; LWOSurfaceLoader makes a new
 * instance of this loader for each BLOK sub-chunk it meets. Load walks the block's sub-chunks, and
 * the first one that names a block kind both picks the block class and is read by LoadHeader for
 * the ordinal, Type and header settings. Each later sub-chunk goes to the per-kind method chosen
 * by that Type, which opens its own wrapper and switches on the chunk ID, ignoring IDs it does not
 * list. The image map and procedural readers both send nested TMAP sub-chunks to LoadTMAPChunk,
 * and every method shares the block through the _block field.
 */
using System;

namespace LWLoader.ObjectFile.Internal
{
	#region LWOSurfaceBlockLoader Class

	internal sealed class LWOSurfaceBlockLoader : LWOLoaderBase
	{

		#region Variables

		/// <summary>
		/// Stays null until the header sub-chunk is seen, and Load never resets it, so one instance
		/// reads exactly one block.
		/// </summary>
		private SurfaceInfo.BlockInfo _block = null;

		#endregion // Variables


		#region Constructors

		public LWOSurfaceBlockLoader(LWOLoaderBase baseLoader) : base(baseLoader) {}

		#endregion // Constructors


		#region Methods

		public void AddChunk(ChunkInfo subChunk)
		{

		}

		/// <summary>
		/// The first sub-chunk that names a block kind (IMAP, PROC, GRAD or SHDR) creates the block
		/// and is read as its header; sub-chunks before it are skipped. Returns null if no such
		/// sub-chunk appears.
		/// </summary>
		public SurfaceInfo.BlockInfo Load(ChunkInfo chunk)
		{
			using (LWOChunkWrapper chunkWrapper = CreateChunkWrapper(chunk))
			{
				while ( !chunkWrapper.Reader.Ended )
				{
					ChunkInfo subChunk = chunkWrapper.Reader.ReadSubChunk();

					// Once the block exists, each later sub-chunk is routed by the block Type,
					// which LoadHeader sets from the header chunk ID.
					if ( null == this._block )
					{
						switch ( subChunk.ChunkType.Name )
						{
							case "IMAP": this._block = new SurfaceInfo.ImageMapBlockInfo(); break;
							case "PROC": this._block = new SurfaceInfo.ProceduralBlockInfo(); break;
							case "GRAD": this._block = new SurfaceInfo.GraduationBlockInfo(); break;
							case "SHDR": this._block = new SurfaceInfo.ShaderBlockInfo(); break;
						}

						if ( null != this._block ) LoadHeader(subChunk);
					}
					else
					{
						// If Type equals none of these four values, every later sub-chunk of the
						// block is read and then dropped.
						switch ( this._block.Type )
						{
							case SurfaceInfo.BlockInfo.BlockType.ImageMap:	LoadImageMap(subChunk);	break;
							case SurfaceInfo.BlockInfo.BlockType.Graduation:	LoadGraduation(subChunk); break;
							case SurfaceInfo.BlockInfo.BlockType.Procedural:	LoadProcedural(subChunk); break;
							case SurfaceInfo.BlockInfo.BlockType.Shader:		LoadShader(subChunk); break;
						}
					}
				}
			}

			// Null here reaches LWOSurfaceLoader.LoadBlock, which adds the result to its block
			// list unchanged.
			return this._block;
		}

		#region LoadImageMap

		private void LoadImageMap(ChunkInfo chunk)
		{
			// Load calls this only when Type is ImageMap, and that Type comes from the same IMAP
			// header that chose ImageMapBlockInfo, so the cast gives the image map block.
			SurfaceInfo.ImageMapBlockInfo imageMapBlock = this._block as SurfaceInfo.ImageMapBlockInfo;

			using (LWOChunkWrapper chunkWrapper = CreateChunkWrapper(chunk))
			{
				switch ( chunk.ChunkType.Name )
				{
					case "TMAP":
						// A new TextureMapInfo is made for each TMAP chunk, so a second TMAP
						// replaces the first one entirely and does not merge with it.
						imageMapBlock.TextureMap = new SurfaceInfo.TextureMapInfo();
						while ( !chunkWrapper.Reader.Ended )
						{
							ChunkInfo subChunk = chunkWrapper.Reader.ReadSubChunk();

							LoadTMAPChunk(imageMapBlock.TextureMap, subChunk);
						}
						break;

					// The 16-bit value is cast to the enum without any check, so a number that no
					// member names is still stored as is.
					case "PROJ": imageMapBlock.ProjectionMode				= (SurfaceInfo.ImageMapBlockInfo.ProjectionType)chunkWrapper.Reader.ReadUInt16(); break;
					case "AXIS": imageMapBlock.MajorAxis					= (SurfaceInfo.BlockInfo.AxisType)chunkWrapper.Reader.ReadUInt16(); break;

					case "IMAG": imageMapBlock.TextureClipIndex				= chunkWrapper.Reader.ReadVariableIndex(); break;

					case "WRAP":
						imageMapBlock.WidthWrapMode						= (SurfaceInfo.ImageMapBlockInfo.WrapType)chunkWrapper.Reader.ReadUInt16();
						imageMapBlock.HeightWrapMode					= (SurfaceInfo.ImageMapBlockInfo.WrapType)chunkWrapper.Reader.ReadUInt16();
						break;

					// C# evaluates arguments left to right, so the float is read before the
					// envelope index, which matches their order in the chunk; swapping the two
					// calls would misread both values.
					case "WRPW": imageMapBlock.WrapAmountW					= this.CreateVariableDouble(chunkWrapper.Reader.ReadSingle(), chunkWrapper.Reader.ReadVariableIndex());	break;
					case "WRPH": imageMapBlock.WrapAmountH					= this.CreateVariableDouble(chunkWrapper.Reader.ReadSingle(), chunkWrapper.Reader.ReadVariableIndex());	break;

					case "VMAP": imageMapBlock.UVMapName					= chunkWrapper.Reader.ReadString(); break;

					case "AAST":
						// Any nonzero flag counts as enabled, not only 1.
						imageMapBlock.AntiAtialing.Enabled				= chunkWrapper.Reader.ReadInt16() != 0;
						imageMapBlock.AntiAtialing.Strength			= chunkWrapper.Reader.ReadSingle();
						break;

					case "PIXB": imageMapBlock.PixelBlendingEnabled		= chunkWrapper.Reader.ReadInt16() != 0; break;
				
					case "STCK":
						imageMapBlock.StickyProjection.Enabled			= chunkWrapper.Reader.ReadInt16() != 0;
						imageMapBlock.StickyProjection.Timer			= chunkWrapper.Reader.ReadSingle();
						break;

					case "TAMP":
						imageMapBlock.TextureAmplitude					= this.CreateVariableDouble(chunkWrapper.Reader.ReadSingle(), chunkWrapper.Reader.ReadVariableIndex());
						break;
				}
			}
		}

		#endregion // LoadImageMap

		#region LoadGraduation

		/// <summary>
		/// Each call handles one sub-chunk. FKEY holds every key and IKEY every interpolation
		/// value, so each sets its whole array.
		/// </summary>
		private void LoadGraduation(ChunkInfo chunk)
		{
			SurfaceInfo.GraduationBlockInfo graduationBlock = this._block as SurfaceInfo.GraduationBlockInfo;

			// Both lists are new on every call, so the stored array holds only the entries of the
			// one FKEY or IKEY chunk being read.
			System.Collections.ArrayList keyList			= new System.Collections.ArrayList();
			System.Collections.ArrayList interpolateTypeList = new System.Collections.ArrayList();

			using (LWOChunkWrapper chunkWrapper = CreateChunkWrapper(chunk))
			{
				switch ( chunk.ChunkType.Name )
				{
					case "PNAM": graduationBlock.ParameterName		= chunkWrapper.Reader.ReadString(); break;
					case "INAM": graduationBlock.ItemName			= chunkWrapper.Reader.ReadString(); break;

					case "FKEY":
						// Each key takes five floats, or 20 bytes: a chunk with 40 data bytes
						// gives two keys, and a trailing part shorter than 20 bytes is still
						// started as a key.
						while ( !chunkWrapper.Reader.Ended )
						{
							SurfaceInfo.GraduationBlockInfo.KeyInfo key = new SurfaceInfo.GraduationBlockInfo.KeyInfo();
							key.Input		= chunkWrapper.Reader.ReadSingle();
							key.Output.X	= chunkWrapper.Reader.ReadSingle();
							key.Output.Y	= chunkWrapper.Reader.ReadSingle();
							key.Output.Z	= chunkWrapper.Reader.ReadSingle();
							key.Output.W	= chunkWrapper.Reader.ReadSingle();
							keyList.Add(key);
						}
						graduationBlock.KeyList				= (SurfaceInfo.GraduationBlockInfo.KeyInfo[])keyList.ToArray(typeof(SurfaceInfo.GraduationBlockInfo.KeyInfo));
						break;

					case "IKEY":
						while ( !chunkWrapper.Reader.Ended )
						{
							// Each interpolation entry is a 16-bit value, so 6 data bytes give
							// three entries.
							SurfaceInfo.GraduationBlockInfo.InterpolateType interpolate = (SurfaceInfo.GraduationBlockInfo.InterpolateType)chunkWrapper.Reader.ReadUInt16();
							interpolateTypeList.Add(interpolate);
						}
						graduationBlock.InterpolateTypeList = (SurfaceInfo.GraduationBlockInfo.InterpolateType[])interpolateTypeList.ToArray(typeof(SurfaceInfo.GraduationBlockInfo.InterpolateType));
						break;
	
					case "GRST": graduationBlock.InputRangeStart	= chunkWrapper.Reader.ReadSingle(); break;
					case "GREN": graduationBlock.InputRangeEnd		= chunkWrapper.Reader.ReadSingle(); break;
				}
			}
		}

		#endregion // LoadGraduation

		#region LoadProcedural

		private void LoadProcedural(ChunkInfo chunk)
		{
			 SurfaceInfo.ProceduralBlockInfo procedural = this._block as SurfaceInfo.ProceduralBlockInfo;

			using (LWOChunkWrapper chunkWrapper = CreateChunkWrapper(chunk))
			{
				switch ( chunk.ChunkType.Name )
				{
					case "TMAP":
						procedural.TextureMap = new SurfaceInfo.TextureMapInfo();
						while ( !chunkWrapper.Reader.Ended )
						{
							ChunkInfo subChunk = chunkWrapper.Reader.ReadSubChunk();

							LoadTMAPChunk(procedural.TextureMap, subChunk);
						}
						break;

					case "AXIS": procedural.ProceduralAxis = (SurfaceInfo.BlockInfo.AxisType)chunkWrapper.Reader.ReadUInt16(); break;

					case "VALU":
						// The size includes the 8-byte chunk header: 12 bytes hold 1 float and
						// 20 bytes hold 3 floats. Any other size leaves BaseValue as it was
						// before.
						switch ( chunk.Size )
						{
							case 4 * 3: procedural.BaseValue = new double[1]; break;
							case 4 * 5: procedural.BaseValue = new double[3]; break;
						}

						for ( int i = 0; i < procedural.BaseValue.Length; i++ )
						{
							procedural.BaseValue[i] = chunkWrapper.Reader.ReadSingle();
						}
						break;

					case "FUNC":
						procedural.FunctionName = chunkWrapper.Reader.ReadString();
						// Reads every byte left in the stream after the function name as opaque
						// data, so this field depends on the wrapper stream ending at this chunk.
						procedural.FunctionData = chunkWrapper.Reader.ReadBytes((int)(chunkWrapper.Reader.BaseStream.Length - chunkWrapper.Reader.BaseStream.Position));
						break;
				}
			}
		}

		#endregion // LoadProcedural

		#region LoadShader

		private void LoadShader(ChunkInfo chunk)
		{
			switch ( chunk.ChunkType.Name )
			{
				case "FUNC": break;
			}
		}

		#endregion // LoadShader

		private void LoadHeader(ChunkInfo chunk)
		{
			using (LWOChunkWrapper chunkWrapper = CreateChunkWrapper(chunk))
			{
				// The ordinal is read before the sub-chunk loop because the header data begins
				// with it and the sub-chunks follow it.
				this._block.OrdinalBytes = chunkWrapper.Reader.ReadOrdinalBytes();
				// Casts the ID value of the header chunk straight to BlockType, so the BlockType
				// values have to equal the numeric values of the IMAP, PROC, GRAD and SHDR IDs.
				this._block.Type = (SurfaceInfo.BlockInfo.BlockType)chunk.ChunkType.Value;

				// Only the listed header sub-chunks are read; all others are skipped.
				while ( !chunkWrapper.Reader.Ended )
				{
					ChunkInfo subChunk = chunkWrapper.Reader.ReadSubChunk();

					switch ( subChunk.ChunkType.Name )
					{
						case "CHAN":
						case "TYPE":
						case "OPAC":
						case "ENAB":
						case "AXIS":
							LoadHeaderChunk(subChunk);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Called only for the five IDs LoadHeader lets through, each with its own wrapper, so a
		/// short or long sub-chunk cannot shift the reads of the next one.
		/// </summary>
		private void LoadHeaderChunk(ChunkInfo chunk)
		{
			using ( LWOChunkWrapper chunkWrapper = CreateChunkWrapper(chunk) )
			{
				switch ( chunk.ChunkType.Name )
				{
					case "CHAN":
					// CHAN and TYPE both hold a four-character code whose numeric value is cast
					// directly to ChannelType.
					case "TYPE":		this._block.Channel		= (SurfaceInfo.BlockInfo.ChannelType)chunkWrapper.Reader.ReadFourCC().Value;				break;
					case "OPAC":
						// OPAC holds a 16-bit mode, then the opacity float, then an envelope
						// index, in that order.
						this._block.OpacityMode													= (SurfaceInfo.BlockInfo.OpacityType)chunkWrapper.Reader.ReadUInt16();
						float opacity															= chunkWrapper.Reader.ReadSingle();
						int opacityEnvelopeIndex												= chunkWrapper.Reader.ReadVariableIndex();
						this._block.Opacity														= this.CreateVariableDouble(opacity, opacityEnvelopeIndex);
						break;
					case "ENAB":		this._block.Enabled		= chunkWrapper.Reader.ReadUInt16() != 0;										break;
					case "AXIS":		this._block.DisplacementAxis = (SurfaceInfo.BlockInfo.AxisType)chunkWrapper.Reader.ReadUInt16();		break;
				} 
			}
		}

		/// <summary>
		/// Shared by the image map and procedural readers; it writes only into the TextureMapInfo
		/// passed in, so the caller must create that object before the first call.
		/// </summary>
		private void LoadTMAPChunk(SurfaceInfo.TextureMapInfo texture, ChunkInfo chunk)
		{
			using ( LWOChunkWrapper chunkWrapper = CreateChunkWrapper(chunk) )
			{
				switch ( chunk.ChunkType.Name )
				{
					case "CNTR":
						// CNTR, SIZE and ROTA all hold three floats and an envelope index, and
						// each joins them into one VariableDouble3 through CreateVariableDouble3.
						float ccx	= chunkWrapper.Reader.ReadSingle();
						float ccy	= chunkWrapper.Reader.ReadSingle();
						float ccz	= chunkWrapper.Reader.ReadSingle();
						int cnvlpe	= chunkWrapper.Reader.ReadVariableIndex();
						texture.Center = CreateVariableDouble3(new Double3(ccx, ccy, ccz), cnvlpe);
						break;

					case "SIZE":
						float scx	= chunkWrapper.Reader.ReadSingle();
						float scy	= chunkWrapper.Reader.ReadSingle();
						float scz	= chunkWrapper.Reader.ReadSingle();
						int snvlpe	= chunkWrapper.Reader.ReadVariableIndex();
						texture.Size = CreateVariableDouble3(new Double3(scx, scy, scz), snvlpe);
						break;

					case "ROTA":
						float rcx	= chunkWrapper.Reader.ReadSingle();
						float rcy	= chunkWrapper.Reader.ReadSingle();
						float rcz	= chunkWrapper.Reader.ReadSingle();
						int rnvlpe	= chunkWrapper.Reader.ReadVariableIndex();
						texture.Rotatetion = CreateVariableDouble3(new Double3(rcx, rcy, rcz), rnvlpe);
						break;

					case "FALL":
						// The falloff object is built new each time, so a repeated FALL chunk
						// replaces the earlier type and ratio together.
						SurfaceInfo.TextureMapInfo.FallOffInfo fall = new SurfaceInfo.TextureMapInfo.FallOffInfo();
						// The 16-bit falloff type comes before the three ratio floats and the
						// envelope index.
						fall.Type		= (SurfaceInfo.TextureMapInfo.FallOffInfo.FallOffType)chunkWrapper.Reader.ReadUInt16();
						float fcx		= chunkWrapper.Reader.ReadSingle();
						float fcy		= chunkWrapper.Reader.ReadSingle();
						float fcz		= chunkWrapper.Reader.ReadSingle();
						int fnvlpe		= chunkWrapper.Reader.ReadVariableIndex();
						fall.Ratio		= CreateVariableDouble3(new Double3(fcx, fcy, fcz), fnvlpe);
						texture.FallOff	= fall;
						break;

					case "OREF":
						string refTex = chunkWrapper.Reader.ReadString();
						// The text "(none)" means there is no reference object, and ReferenceName
						// is left unset.
						if ( refTex != "(none)" )
						{
							texture.ReferenceName = refTex;
						}
						break;

					case "CSYS":
						// The 16-bit value is cast straight to the enum, so a number that no
						// member names is kept unchanged.
						texture.CoodinateSystem = (SurfaceInfo.TextureMapInfo.CoodinateSystemType)chunkWrapper.Reader.ReadUInt16();
						break;
				}
			}
		}

		#endregion // Methods
	}
	#endregion // LWOSurfaceBlockLoader Class
}
