/*
 * Builds an IndexedEnvelopeInfo from one envelope chunk. After a 16-bit index, each subchunk
 * either sets a header field (NAME, TYPE, PRE, POST) or appends to the parallel key and span lists
 * (KEY, SPAN). Once the chunk is exhausted, MakeKeyFrame pairs the i-th key with the i-th span to
 * fill each keyframe's shape and parameters. CalcTangent then runs over each adjacent pair of keys
 * to derive tangents, reading the span list again for TCB settings.
 */
using System;
using System.Collections;
using LWLoader.ObjectFile;

namespace LWLoader.ObjectFile.Internal
{
	internal sealed class LWOEnvelopeLoader : LWOLoaderBase
	{
		readonly IndexedEnvelopeInfo _envelope = new IndexedEnvelopeInfo();
		readonly ArrayList _keyFrameList = new ArrayList();
		readonly ArrayList _spanList = new ArrayList();
		bool _pre_loaded = false;

		public LWOEnvelopeLoader(LWOLoaderBase loader) : base(loader) {}

		public IndexedEnvelopeInfo Load(ChunkInfo chunk)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				_envelope.Index = stream.Reader.ReadUInt16();

				while(!stream.Reader.Ended)
				{
					ChunkInfo sub = stream.Reader.ReadSubChunk();

					// CHAN and any unlisted subchunk types are skipped without reading.
					switch(sub.ChunkType.Name)
					{
						case("NAME"): LoadName(sub); break;
						case("TYPE"): LoadShapeType(sub); break;
						case("PRE "): LoadPre(sub); break;
						case("POST"): LoadPost(sub); break;
						case("KEY "): LoadKey(sub); break;
						case("SPAN"): LoadSpan(sub); break;
						case("CHAN"): break; /* 使用不能 */
					}
				}
			}

			// Runs after the using block, once every KEY and SPAN subchunk has been collected.
			MakeKeyFrame();
			return _envelope;
		}

		private void MakeKeyFrame()
		{
			// Keys and spans are matched by position, so their counts must agree.
			if(_keyFrameList.Count != _spanList.Count)
			{
				throw new Exception("キーフレームの数と区間の数が一致しません");
			}

			int num = _keyFrameList.Count;
			EnvelopeInfo.KeyFrame[] keyFrame = new EnvelopeInfo.KeyFrame[num];

			for(int i=0; i<num; i++)
			{
				EnvelopeInfo.KeyFrame frame = (EnvelopeInfo.KeyFrame)_keyFrameList[i];
				SpanInfo s = (SpanInfo)_spanList[i];

				frame.Shape = s.Shape;

				// TCB spans need at least three parameters, Bezier two and Bezier2 four, or the
				// array access throws; Step spans copy only the shape here.
				switch(s.Shape)
				{
					case(EnvelopeInfo.ShapeType.TCB):
						frame.Param0 = s.Params[0];
						frame.Param1 = s.Params[1];
						frame.Param2 = s.Params[2];
						break;

					case(EnvelopeInfo.ShapeType.Hermite):
						// Two or more span parameters are copied to Param3 and Param4. Otherwise,
						// for any key but the first, Param3 falls back to the change from the
						// previous key's value: values 2 then 6 give 4, with Param4 set to 0.
						if(s.Params.Length > 1)
						{
							frame.Param3 = s.Params[0];
							frame.Param4 = s.Params[1];
						}
						else if(i != 0)
						{
							EnvelopeInfo.KeyFrame last = (EnvelopeInfo.KeyFrame)_keyFrameList[i-1];
							frame.Param3 = frame.Value - last.Value;
							frame.Param4 = 0;
						}
						break;

					case(EnvelopeInfo.ShapeType.Bezier):
						frame.Param3 = s.Params[0];
						frame.Param4 = s.Params[1];
						break;

					// Same rule as Hermite; for any key but the first, CalcTangent then replaces
					// Param3 with its own Line value.
					case(EnvelopeInfo.ShapeType.Line):
						if(s.Params.Length > 1)
						{
							frame.Param3 = s.Params[0];
							frame.Param4 = s.Params[1];
						}
						else if(i != 0)
						{
							EnvelopeInfo.KeyFrame last = (EnvelopeInfo.KeyFrame)_keyFrameList[i-1];
							frame.Param3 = frame.Value - last.Value;
							frame.Param4 = 0;
						}
						break;

					case(EnvelopeInfo.ShapeType.Bezier2):
						frame.Param0 = s.Params[0];
						frame.Param1 = s.Params[1];
						frame.Param2 = s.Params[2];
						frame.Param3 = s.Params[3];
						break;
				}

				keyFrame[i] = frame;
			}

			// Tangents are computed per adjacent pair after every keyframe is filled, since a pair
			// reads keys on both sides; with fewer than two keys none are computed.
			for(int i=0; i<num - 1; i++)
			{
				CalcTangent(keyFrame, i);
			}

			_envelope.Keys = keyFrame;
		}

		private void CalcTangent(EnvelopeInfo.KeyFrame[] keys, int i)
		{
			int num = keys.Length;

			// The shape of the later key decides how the pair's tangents are derived; other shapes
			// keep the values set by MakeKeyFrame.
			switch(keys[i+1].Shape)
			{
				case(EnvelopeInfo.ShapeType.Line):
				case(EnvelopeInfo.ShapeType.Step):
					// Both tangents start as the value change across the pair, then are scaled by
					// the neighboring time span over this span's length when a neighbor exists.
					// Example: times 0,1,3 with values 0,2,6 and i=1 give t=2 and a difference of
					// 4. keys[1].Param4 becomes 4*(3-0)/2=6, while keys[2].Param3 stays 4 because
					// no third key follows.
					double t = keys[i+1].Time - keys[i].Time;
					keys[i].Param4 = keys[i+1].Value - keys[i].Value;
					keys[i+1].Param3 = keys[i+1].Value - keys[i].Value;

					if(i > 0)
					{
						keys[i].Param4 *= (keys[i+1].Time - keys[i-1].Time) / t;
					}

					if((i + 2) < num)
					{
						keys[i+1].Param3 *= (keys[i+2].Time - keys[i].Time) / t;
					}
					
					break;

				case(EnvelopeInfo.ShapeType.TCB):
					SpanInfo va = (SpanInfo)_spanList[i];
					SpanInfo vb = (SpanInfo)_spanList[i+1];

					// A span with fewer than three parameters, such as LINE or STEP, counts as all zero.
					double[] TCBA = va.Params.Length > 2 ? new double[]{va.Params[0], va.Params[1], va.Params[2]} : new double[3];
					double[] TCBB = new double[]{vb.Params[0], -vb.Params[1], vb.Params[2]};

					double p1;

					// The outgoing tangent uses the full TCB formula only when the current key is
					// itself TCB and has a predecessor; at the first key it scales the pair's own
					// value change instead.
					if(i > 0)
					{
						if(keys[i].Shape == EnvelopeInfo.ShapeType.TCB)
						{
							p1 = CalcTCBParam(TCBA, keys[i-1], keys[i], keys[i+1]);
						}
						else
						{
							p1 = keys[i+1].Value - keys[i-1].Value;
						}
					}
					else
					{
						p1 = (keys[i+1].Value - keys[i].Value) * (1.0 - TCBA[0]) * (1.0 + TCBA[1] * TCBA[2]);
					}

					double p2;

					if((i + 2) < num)
					{
						p2 = CalcTCBParam(TCBB, keys[i], keys[i+1], keys[i+2]);
					}
					else
					{
						p2 = (keys[i+1].Value - keys[i].Value) * (1.0 - TCBB[0]) * (1.0 + TCBB[1] * TCBB[2]);
					}

					keys[i].Param4 = p1;
					keys[i+1].Param3 = p2;
					break;
			}
		}

		private double CalcTCBParam(double[] tcb, params EnvelopeInfo.KeyFrame[] keys)
		{
			// keys holds the previous, current and next key; with all three tcb entries zero both
			// coefficients are 1, so values 0,2,6 give 2 + 4 = 6.
			double coef1 = (1.0 + tcb[1]) * (1.0 + tcb[2]) * (1.0 - tcb[0]);
			double coef2 = (1.0 - tcb[1]) * (1.0 - tcb[2]) * (1.0 - tcb[0]);
			return coef1 * (keys[1].Value - keys[0].Value) + coef2 * (keys[2].Value - keys[1].Value);
		}

		public struct SpanInfo
		{
			public EnvelopeInfo.ShapeType Shape;
			public float[] Params;
		}

		private void LoadKey(ChunkInfo chunk)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				float time = stream.Reader.ReadSingle();
				float value = stream.Reader.ReadSingle();

				EnvelopeInfo.KeyFrame key = new EnvelopeInfo.KeyFrame();
				key.Time = time;
				key.Value = value;
				_keyFrameList.Add(key);
			}
		}

		private void LoadSpan(ChunkInfo chunk)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				SpanInfo info = new SpanInfo();

				switch(stream.Reader.ReadFourCC().Name)
				{
					case("TCB "): info.Shape = EnvelopeInfo.ShapeType.TCB; break;
					case("HERM"): info.Shape = EnvelopeInfo.ShapeType.Hermite; break;
					case("BEZI"): info.Shape = EnvelopeInfo.ShapeType.Bezier; break;
					case("LINE"): info.Shape = EnvelopeInfo.ShapeType.Line; break;
					case("STEP"): info.Shape = EnvelopeInfo.ShapeType.Step; break;
					case("BEZ2"): info.Shape = EnvelopeInfo.ShapeType.Bezier2; break;
					default: throw new Exception("未知のEnvelope Shapeです");
				}

				// The parameter count comes from the bytes left after the four-character code,
				// four per float. For example, 12 remaining bytes give three parameters, and any
				// remainder under four is not read.
				int num = (int)((stream.Reader.BaseStream.Length - stream.Reader.BaseStream.Position) / 4);
				info.Params = new float[num];

				for(int i=0; i<num; i++)
				{
					info.Params[i] = stream.Reader.ReadSingle();
				}

				_spanList.Add(info);
			}
		}

		private void LoadName(ChunkInfo chunk)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				_envelope.Name = stream.Reader.ReadString();
			}
		}

		private void LoadShapeType(ChunkInfo chunk)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				_envelope.Format = (IndexedEnvelopeInfo.FormatType)stream.Reader.ReadByte();
				_envelope.Type = (IndexedEnvelopeInfo.EnvelopeType)stream.Reader.ReadByte();
			}
		}

		private void LoadPre(ChunkInfo chunk)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				if(_pre_loaded)
				{
					_envelope.PostBehaviors = (EnvelopeInfo.Behavior)stream.Reader.ReadUInt16();
				}
				else
				{
					_pre_loaded = true;
					_envelope.PreBehaviors = (EnvelopeInfo.Behavior)stream.Reader.ReadUInt16();
				}
			}
		}

		private void LoadPost(ChunkInfo chunk)
		{
			using(LWOChunkWrapper stream = CreateChunkWrapper(chunk))
			{
				_envelope.PostBehaviors = (EnvelopeInfo.Behavior)stream.Reader.ReadUInt16();
			}
		}
	}
}
