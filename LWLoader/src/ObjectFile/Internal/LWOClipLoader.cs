/*
 * Reads one clip chunk into a ClipInfo: a leading 32-bit index, then subchunks, where the first
 * clip-type subchunk (STIL, ISEQ, ANIM, XREF or STCC) picks which ClipInfo subclass is built.
 * Every later modifier subchunk is parsed by AddModifier into _clipModifierList, which is copied
 * onto the clip at the end. Each subchunk gets its own chunk wrapper from the base class. Modifier
 * values with envelope indices are resolved against the mesh's envelope list. Both fields keep
 * their state, so a second Load on the same instance would start with the old clip and modifiers.
 */
using System;
using System.Collections;
using LWLoader.ObjectFile;

namespace LWLoader.ObjectFile.Internal
{
	internal sealed class LWOClipLoader : LWOLoaderBase
	{
		/// <summary>
		/// Stays null until a clip-type subchunk is seen; while null, Load treats subchunks as
		/// candidate clip types, and afterwards as modifiers.
		/// </summary>
		ClipInfo _clip = null;
		/// <summary>
		/// Collects modifiers in file order; Load copies it into a typed array at the end.
		/// </summary>
		readonly ArrayList _clipModifierList = new ArrayList();

		public LWOClipLoader(LWOLoaderBase loader) : base(loader) {}

		public ClipInfo Load(ChunkInfo chunk)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				// The clip's own index, read before any subchunk and copied onto the ClipInfo once
				// one is built.
				uint index = stream.Reader.ReadUInt32();

				while(!stream.Reader.Ended)
				{
					ChunkInfo sub = stream.Reader.ReadSubChunk();

					// Subchunks of any other type that come before the clip-type subchunk are
					// dropped, and once a clip exists any further clip-type subchunk is ignored.
					if(_clip == null)
					{
						switch(sub.ChunkType.Name)
						{
							case("STIL"): _clip = LoadStillClip(sub); break;
							case("ISEQ"): _clip = LoadSequenceClip(sub); break;
							case("ANIM"): _clip = LoadAnimationClip(sub); break;
							case("XREF"): _clip = LoadReferenceClip(sub); break;
							case("STCC"): _clip = LoadColorCyclingStillClip(sub); break;
						}
						
						if(_clip != null)
						{
							_clip.Index = index;
							// Gives the clip a non-null empty modifier array until the collected
							// list is copied in after the loop.
							_clip.ModifierList = new ClipInfo.ClipModifier[]{};
						}
					}
					else
					{
						// Names not listed here are skipped, so AddModifier only sees these nine
						// types.
						switch(sub.ChunkType.Name)
						{
							case("TIME"): AddModifier(sub); break;
							case("CONT"): AddModifier(sub); break;
							case("BRIT"): AddModifier(sub); break;
							case("SATR"): AddModifier(sub); break;
							case("HUE "): AddModifier(sub); break;
							case("GAMM"): AddModifier(sub); break;
							case("NEGA"): AddModifier(sub); break;
							case("IFLT"): AddModifier(sub); break;
							case("PFLT"): AddModifier(sub); break;
						}
					}
				}

				// Copies the collected modifiers into a ClipInfo.ClipModifier array, in the order
				// their subchunks appeared.
				_clip.ModifierList = (ClipInfo.ClipModifier[])_clipModifierList.ToArray(typeof(ClipInfo.ClipModifier));

				return _clip;
			}
		}

		private void AddModifier(ChunkInfo chunk)
		{
			// Opens the modifier's own subchunk and parses it by type; each case reads fields in
			// the subchunk's byte order.
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				ClipInfo.ClipModifier mod = null;

				switch(chunk.ChunkType.Name)
				{
					case("TIME"):
						ClipInfo.TimeModifier tmod = new ClipInfo.TimeModifier();
						tmod.StartTime = stream.Reader.ReadSingle();
						tmod.Duration = stream.Reader.ReadSingle();
						tmod.FrameRate = stream.Reader.ReadSingle();
						mod = tmod;
						break;

					case("CONT"):
						ClipInfo.ContrastModifier cmod = new ClipInfo.ContrastModifier();
						// Each of these five value modifiers reads a float constant, then an
						// envelope index. CreateVariableDouble ties the constant to the envelope
						// with that index when the index is positive and found in the mesh, and
						// otherwise keeps the constant alone.
						float cconst = stream.Reader.ReadSingle();
						int cindex = stream.Reader.ReadVariableIndex();
						cmod.Contrast = CreateVariableDouble(cconst, cindex);
						mod = cmod;
						break;

					case("BRIT"):
						ClipInfo.BrightnessModifier bmod = new ClipInfo.BrightnessModifier();
						float bconst = stream.Reader.ReadSingle();
						int bindex = stream.Reader.ReadVariableIndex();
						bmod.Brightness = CreateVariableDouble(bconst, bindex);
						mod = bmod;
						break;

					case("SATR"):
						ClipInfo.SaturationModifier smod = new ClipInfo.SaturationModifier();
						float sconst = stream.Reader.ReadSingle();
						int sindex = stream.Reader.ReadVariableIndex();
						smod.Saturation = CreateVariableDouble(sconst, sindex);
						mod = smod;
						break;

					case("HUE "):
						ClipInfo.HueRotationModifier hmod = new ClipInfo.HueRotationModifier();
						float hconst = stream.Reader.ReadSingle();
						int hindex = stream.Reader.ReadVariableIndex();
						hmod.HueRotation = CreateVariableDouble(hconst, hindex);
						mod = hmod;
						break;

					case("GAMM"):
						ClipInfo.GammaCorrectionModifier gmod = new ClipInfo.GammaCorrectionModifier();
						float gconst = stream.Reader.ReadSingle();
						int gindex = stream.Reader.ReadVariableIndex();
						gmod.GammaCorrection = CreateVariableDouble(gconst, gindex);
						mod = gmod;
						break;

					case("NEGA"):
						ClipInfo.NegativeModifier nmod = new ClipInfo.NegativeModifier();
						// Any nonzero 16-bit value sets Enabled; zero clears it.
						nmod.Enabled = stream.Reader.ReadUInt16() != 0;
						mod = nmod;
						break;

					case("IFLT"):
						ClipInfo.PluginImageModifier imod = new ClipInfo.PluginImageModifier();
						imod.ImagePlugin = stream.Reader.ReadPluginData();
						mod = imod;
						break;

					case("PFLT"):
						ClipInfo.PluginPixelModifier pmod = new ClipInfo.PluginPixelModifier();
						pmod.PixelPlugin = stream.Reader.ReadPluginData();
						mod = pmod;
						break;

					default:
						throw new Exception("未知のチャンクです");
				}

				if(mod != null)
				{
					_clipModifierList.Add(mod);
				}
			}
		}

		private ClipInfo LoadStillClip(ChunkInfo chunk)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				StillClipInfo clip = new StillClipInfo();
				clip.FileName = stream.Reader.ReadFileName();
				return clip;
			}
		}

		private ClipInfo LoadSequenceClip(ChunkInfo chunk)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				SequenceClipInfo clip = new SequenceClipInfo();
				// Reads a fixed ten-byte header of two bytes and four 16-bit values before the
				// prefix and suffix strings; the read order must match the subchunk layout.
				clip.NumDigits = stream.Reader.ReadByte();
				clip.Flags = (SequenceClipInfo.SequenceClipFlags)stream.Reader.ReadByte();
				clip.Offset = stream.Reader.ReadInt16();
				clip.Reserved = stream.Reader.ReadUInt16();
				clip.Start = stream.Reader.ReadInt16();
				clip.End = stream.Reader.ReadInt16();
				clip.Prefix = stream.Reader.ReadFileName();
				clip.Suffix = stream.Reader.ReadString();
				return clip;
			}
		}

		private ClipInfo LoadAnimationClip(ChunkInfo chunk)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				AnimationClipInfo clip = new AnimationClipInfo();
				clip.FileName = stream.Reader.ReadFileName();
				// The plugin data follows the file name in the same subchunk, so the name must be
				// read first.
				clip.PluginData = stream.Reader.ReadPluginData();
				return clip;
			}
		}

		private ClipInfo LoadReferenceClip(ChunkInfo chunk)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				ReferenceClipInfo clip = new ReferenceClipInfo();
				clip.ReferenceIndex = stream.Reader.ReadUInt32();
				clip.Name = stream.Reader.ReadString();
				return clip;
			}
		}

		private ClipInfo LoadColorCyclingStillClip(ChunkInfo chunk)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				ColorCyclingStillClipInfo clip = new ColorCyclingStillClipInfo();
				// Two 16-bit values come before the file name in this subchunk.
				clip.Low = stream.Reader.ReadInt16();
				clip.High = stream.Reader.ReadInt16();
				clip.FileName = stream.Reader.ReadFileName();
				return clip;
			}
		}
	}
}
