/*
 * Turns scene item motion into DirectX transform data. The static helpers narrow double vectors to
 * float DirectX vectors, colours, quaternions and matrices. ConvertMotion gathers the key times of
 * an item's channels and calls GetMotion for the full scale, rotation and translation at each
 * time. GetMotion reads nine channels by fixed position and can derive heading and pitch from the
 * direction of travel, and the subclasses use both the helpers and this sampling.
 */
using D3D = Microsoft.DirectX.Direct3D;
using LWO = LWLoader.ObjectFile;
using LWS = LWLoader.SceneFile;
using System.Collections;

namespace LWLoader.XFile
{


internal class Converter
{
	#region 型変換

	public static Microsoft.DirectX.Vector2 ToVector(Double2 src)
	{
		return new Microsoft.DirectX.Vector2((float)src.X, (float)src.Y);
	}

	public static Microsoft.DirectX.Vector3 ToVector(Double3 src)
	{
		return new Microsoft.DirectX.Vector3((float)src.X, (float)src.Y, (float)src.Z);
	}

	public static Microsoft.DirectX.Vector4 ToVector(Double4 src)
	{
		return new Microsoft.DirectX.Vector4((float)src.X, (float)src.Y, (float)src.Z, (float)src.W);
	}

	/// <summary>
	/// X, Y and Z are taken as yaw, pitch and roll in radians.
	/// </summary>
	public static Microsoft.DirectX.Quaternion ToQuaternion(Double3 src)
	{
		return Microsoft.DirectX.Quaternion.RotationYawPitchRoll((float)src.X, (float)src.Y, (float)src.Z);
	}

	public static Microsoft.DirectX.Direct3D.ColorValue ToColor(Double3 src)
	{
		return new D3D.ColorValue((float)src.X, (float)src.Y, (float)src.Z);
	}

	public static Microsoft.DirectX.Direct3D.ColorValue ToColor(Double4 src)
	{
		return new D3D.ColorValue((float)src.X, (float)src.Y, (float)src.Z, (float)src.W);
	}

	/// <summary>
	/// Applies scaling, then the rotation, then translation on a fresh matrix stack and returns its
	/// top; changing the call order changes the composed matrix.
	/// </summary>
	public static Microsoft.DirectX.Matrix ToMatrix(Microsoft.DirectX.Direct3D.ScaleRotateTranslate srt)
	{
		Microsoft.DirectX.MatrixStack m = new Microsoft.DirectX.MatrixStack();
		m.Scale(srt.Scaling);
		m.MultiplyMatrix(Microsoft.DirectX.Matrix.RotationQuaternion(srt.Rotatation));
		m.Translate(srt.Translatation);
		return m.Top;
	}

	#endregion

	#region 本体

	/// <summary>
	/// Samples the item at each distinct key time and at the midpoint of each neighbouring pair,
	/// giving 2n-1 keys for n times; for example, times 0, 1 and 3 give samples at 0, 0.5, 1, 2 and
	/// 3. Some channel must hold at least one key for that length to be positive.
	/// </summary>
	protected XKeyFrameInfo[] ConvertMotion(LWS.ItemInfo item)
	{
		SortedList timeList = new SortedList();
		foreach (LWLoader.EnvelopeInfo envelope in item.Channels)
		{
			if (envelope != null)
			{
				foreach (LWLoader.EnvelopeInfo.KeyFrame key in envelope.Keys)
				{
					// SortedList keeps the times in ascending order, and the check drops a time
					// that another channel already added.
					float t = (float)key.Time;
					if (!timeList.ContainsKey(t))
					{
						timeList.Add(t, 0);
					}
				}
			}
		}

		float[] time = new float[timeList.Count * 2 - 1];
		{
			System.Collections.IList keyList = timeList.GetKeyList();
			for (int i = 0; i < keyList.Count; i++)
			{
				int j = i * 2;
				time[j] = (float)keyList[i];
				// The last time has no successor, so no midpoint follows it.
				if (i != keyList.Count - 1)
				{
					time[j + 1] = 0.5f * ((float)keyList[i] + (float)keyList[i + 1]);
				}
			}
		}

		XKeyFrameInfo[] retval = new XKeyFrameInfo[time.Length];
		for (int i = 0; i < time.Length; i++)
		{
			float t = time[i];
			retval[i].Time = t;
			retval[i].Motion = GetMotion(item, t);
		}
		return retval;
	}

	protected D3D.ScaleRotateTranslate GetMotion(LWS.ItemInfo item, float time)
	{
		D3D.ScaleRotateTranslate retval = new D3D.ScaleRotateTranslate();
		LWLoader.EnvelopeInfo[] envelope = new LWLoader.EnvelopeInfo[9];
		// Indexes 0-2 are position, 3-5 are heading, pitch and bank, and 6-8 are scale. A null
		// channel becomes a constant 0, or 1 for scale, so an item without scale keys keeps unit
		// size.
		double[] defaultValues = new double[] { 0, 0, 0, 0, 0, 0, 1, 1, 1 };
		for (int i = 0; i < 9; i++)
		{
			envelope[i] = (item.Channels[i] != null) ? item.Channels[i] : LWLoader.EnvelopeInfo.FromConstant(defaultValues[i]);
		}
		retval.Translatation = new Microsoft.DirectX.Vector3((float)envelope[0].GetValue(time), (float)envelope[1].GetValue(time), (float)envelope[2].GetValue(time));
		retval.Scaling = new Microsoft.DirectX.Vector3((float)envelope[6].GetValue(time), (float)envelope[7].GetValue(time), (float)envelope[8].GetValue(time));

		float heading;
		switch (item.HeadController)
		{
		default:
			heading = (float)envelope[3].GetValue(time);
			break;
		case LWS.ItemInfo.RotationControllerType.Align:
			{
				// Align heading follows the XZ displacement over PathAlignLookAhead: d = (0, 0, 1)
				// gives atan2(1, 0) - pi/2 = 0, and d = (1, 0, 0) gives -pi/2. A displacement
				// shorter than the threshold gives a heading of 0.
				Microsoft.DirectX.Vector3 d = new Microsoft.DirectX.Vector3
				(
					(float)(envelope[0].GetValue(time + item.PathAlignLookAhead) - envelope[0].GetValue(time))
					, 0
					, (float)(envelope[2].GetValue(time + item.PathAlignLookAhead) - envelope[2].GetValue(time))
				);
				if (d.Length() < System.Double.Epsilon)
				{
					heading = 0;
				}
				else
				{
					heading = (float)(System.Math.Atan2(d.Z, d.X) - System.Math.PI * 0.5);
				}
			}
			break;
		case LWS.ItemInfo.RotationControllerType.Target:
			throw new System.Exception("Targeting には対応していません");
		}

		float pitch;
		switch (item.PitchController)
		{
		default:
			pitch = (float)envelope[4].GetValue(time);
			break;
		case LWS.ItemInfo.RotationControllerType.Align:
			{
				Microsoft.DirectX.Vector3 d = new Microsoft.DirectX.Vector3
				(
					(float)(envelope[0].GetValue(time + item.PathAlignLookAhead) - envelope[0].GetValue(time))
					, (float)(envelope[1].GetValue(time + item.PathAlignLookAhead) - envelope[1].GetValue(time))
					, (float)(envelope[2].GetValue(time + item.PathAlignLookAhead) - envelope[2].GetValue(time))
				);
				// Pitch is the climb angle against horizontal distance: d = (3, 5, 4) has a
				// horizontal length of 5, so pitch is atan2(5, 5) = pi/4.
				Microsoft.DirectX.Vector3 e = new Microsoft.DirectX.Vector3(0, d.Y, (float)System.Math.Sqrt(d.X * d.X + d.Z * d.Z));
				if (e.Length() < System.Double.Epsilon)
				{
					pitch = 0;
				}
				else
				{
					pitch = (float)System.Math.Atan2(e.Y, e.Z);
				}
			}
			break;
		case LWS.ItemInfo.RotationControllerType.Target:
			throw new System.Exception("Targeting には対応していません");
		}

		float bank = (float)envelope[5].GetValue(time);

		Microsoft.DirectX.Quaternion q1 = Microsoft.DirectX.Quaternion.RotationYawPitchRoll(heading, pitch, bank);
		Microsoft.DirectX.Quaternion q2 = Microsoft.DirectX.Quaternion.RotationYawPitchRoll((float)item.PivotRotation.X, (float)item.PivotRotation.Y, (float)item.PivotRotation.Z);
		// The keyed rotation is multiplied with the fixed pivot rotation. Quaternion products
		// don't commute, so the operand order matters.
		retval.Rotatation = q1 * q2;

		return retval;
	}

	#endregion
}

}
