/*
 * Writes a frame tree as an X text file in three passes: a header with template declarations, the
 * nested Frame hierarchy with transforms and meshes, then an AnimationSet with one Animation per
 * frame. Animation blocks refer to frames by name, so those names must match the hierarchy. Key
 * times in seconds are scaled to ticks at the rate written in AnimTicksPerSecond.
 */
using System;
using D3D = Microsoft.DirectX.Direct3D;
using D3DX = Microsoft.DirectX.Direct3D;

namespace LWLoader.XFile
{


internal sealed class SceneExporter : ExporterBase
{
	#region フレーム
	/// <summary>
	/// スキンに関係するGUIDを記したヘッダーファイル。
	/// X形式ファイルのバージョンは03.03。
	/// </summary>
	private const string SkinGuidHeader = @"template XSkinMeshHeader {
 <3cf169ce-ff7c-44ab-93c0-f78f62d172e2>
 WORD nMaxSkinWeightsPerVertex;
 WORD nMaxSkinWeightsPerFace;
 WORD nBones;
}

template SkinWeights {
 <6f0d123b-bad2-4167-a0d0-80224f25fabb>
 STRING transformNodeName;
 DWORD nWeights;
 array DWORD vertexIndices[nWeights];
 array FLOAT weights[nWeights];
 Matrix4x4 matrixOffset;
}

template LWAnimationChannelKey {
 <942ae4f8-5e7a-4813-a19f-278c3c921463>
 FLOAT value;
 FLOAT time;
 DWORD shapeType;
 FLOATKEYS pamams;
}
";

	private readonly XItemInfo _root;
	/// <summary>
	/// This one rate is used both for AnimTicksPerSecond and for every key time; a key at 0.5 s is
	/// written as tick 2048.
	/// </summary>
	private int _tickCount = 4096;

	public SceneExporter(XItemInfo root)
	{
		this._root = root;
	}

	private void SaveHeader()
	{
		this.WriteLine("xof 0303txt 0032");
		this.WriteLine(SkinGuidHeader);
	}

    /// <summary>
    /// Writes the transform first, then the frame's meshes, then child frames inside the same
    /// braces, so the file's nesting mirrors the XItemInfo tree.
    /// </summary>
    private void SaveFrame(XItemInfo item)
    {
        string header = "Frame " + item.Name + " {";
        string footer = "}";
        this.WriteLineOpenBracket(header);
        this.SaveMatrix(item);
		foreach (XMeshInfo mesh in item.MeshList)
		{
			this.SaveMesh(mesh);
		}
        foreach (XItemInfo child in item.Children)
        {
            this.SaveFrame(child);
        }
        this.WriteLineCloseBracket(footer);
    }

    private void SaveMatrix(XItemInfo item)
    {
        Microsoft.DirectX.Matrix m = item.FrameTransformMatrix;
        string header = "FrameTransformMatrix {";
        string footer = "}";
        // The sixteen elements are written row by row, M11 through M44, comma-separated and ended
        // with ";;".
        string fmt = "{0:e},{1:e},{2:e},{3:e},{4:e},{5:e},{6:e},{7:e},{8:e},{9:e},{10:e},{11:e},{12:e},{13:e},{14:e},{15:e};;";
        string formatted = String.Format(System.Globalization.CultureInfo.InvariantCulture, fmt
                  , m.M11, m.M12, m.M13, m.M14
                  , m.M21, m.M22, m.M23, m.M24
                  , m.M31, m.M32, m.M33, m.M34
                  , m.M41, m.M42, m.M43, m.M44
                 );
        this.WriteLineOpenBracket(header);
        this.WriteLine(formatted);
        this.WriteLineCloseBracket(footer);
    }
	#endregion

	#region アニメーション

	private void SaveFrameAnimationSet()
	{
		// The tick-rate block is written at top level, before the AnimationSet.
		SaveFrameAnimationTPS();
		this.WriteLineOpenBracket("AnimationSet {");
		this.SaveFrameAnimation(_root);
		this.WriteLineCloseBracket("}");
	}

	private void SaveFrameAnimationTPS()
	{
		string header = "AnimTicksPerSecond {";
		string footer = "}";
		this.WriteLineOpenBracket(header);
		this.WriteLine(_tickCount.ToString() + ";");
		this.WriteLineCloseBracket(footer);
	}

	/// <summary>
	/// Every frame, Root included, gets an Animation block that names the frame in braces. The
	/// block is closed before recursing, so the blocks are siblings rather than nested. A frame
	/// without keys writes a count of 0 and no key lines.
	/// </summary>
	private void SaveFrameAnimation(XItemInfo item)
	{
		string header = "Animation {";
		string footer = "}";
		this.WriteLineOpenBracket(header);
		this.WriteLine("{ " + item.Name + " }");
		this.SaveFrameAnimationKeyRotate(item);
		this.SaveFrameAnimationKeyScale(item);
		this.SaveFrameAnimationKeyTranslate(item);
		this.WriteLineCloseBracket(footer);
		foreach (XItemInfo child in item.Children)
		{
			this.SaveFrameAnimation(child);
		}
	}

	private void SaveFrameAnimationKeyRotate(XItemInfo item)
	{
		string header = "AnimationKey {";
		string footer = "}";
		this.WriteLineOpenBracket(header);
		// Key type 0 marks rotation; scale uses 1 and translation uses 2.
		this.WriteLine("0;");
		this.WriteLine(item.MotionList.Length.ToString() + ";");
		{
			System.Collections.ArrayList keyList = new System.Collections.ArrayList();
			foreach (XKeyFrameInfo key in item.MotionList)
			{
				// Rotation keys hold four values in W, X, Y, Z order. X, Y and Z are negated,
				// which writes the conjugate of the stored quaternion.
				string fmt = "{0};4;{1:e},{2:e},{3:e},{4:e};;";
				string formatted = String.Format(System.Globalization.CultureInfo.InvariantCulture, fmt
						   , (int)(key.Time * _tickCount)
						   , key.Motion.Rotatation.W
						   , -key.Motion.Rotatation.X
						   , -key.Motion.Rotatation.Y
						   , -key.Motion.Rotatation.Z
					 );
				keyList.Add(formatted);
			}
			this.WriteLineArray(keyList);
		}
		this.WriteLineCloseBracket(footer);
	}

	private void SaveFrameAnimationKeyScale(XItemInfo item)
	{
		string header = "AnimationKey {";
		string footer = "}";
		this.WriteLineOpenBracket(header);
		this.WriteLine("1;");
		this.WriteLine(item.MotionList.Length.ToString() + ";");
		{
			System.Collections.ArrayList keyList = new System.Collections.ArrayList();
			foreach (XKeyFrameInfo key in item.MotionList)
			{
				string fmt = "{0};3;{1:e},{2:e},{3:e};;";
				string formatted = String.Format(System.Globalization.CultureInfo.InvariantCulture, fmt
					 , (int)(key.Time * _tickCount)
					 , key.Motion.Scaling.X
					 , key.Motion.Scaling.Y
					 , key.Motion.Scaling.Z
				 );
				keyList.Add(formatted);
			}
			this.WriteLineArray(keyList);
		}
		this.WriteLineCloseBracket(footer);
	}

	private void SaveFrameAnimationKeyTranslate(XItemInfo item)
	{
		string header = "AnimationKey {";
		string footer = "}";
		this.WriteLineOpenBracket(header);
		this.WriteLine("2;");
		this.WriteLine(item.MotionList.Length.ToString() + ";");
		{
			System.Collections.ArrayList keyList = new System.Collections.ArrayList();
			foreach (XKeyFrameInfo key in item.MotionList)
			{
				string fmt = "{0};3;{1:e},{2:e},{3:e};;";
				string formatted = String.Format(System.Globalization.CultureInfo.InvariantCulture, fmt
						   , (int)(key.Time * _tickCount)
							, key.Motion.Translatation.X
						   , key.Motion.Translatation.Y
						   , key.Motion.Translatation.Z
					 );
				keyList.Add(formatted);
			}
			this.WriteLineArray(keyList);
		}
		this.WriteLineCloseBracket(footer);
	}

	#endregion

	/// <summary>
	/// All three parts append to one stream, so this order is the order in the file.
	/// </summary>
	protected override void SaveImpl()
	{
		this.SaveHeader();
		this.SaveFrame(_root);
		this.SaveFrameAnimationSet();
	}
}

}
