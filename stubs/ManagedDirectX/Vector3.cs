// Stand-in for Managed DirectX, written for this project: only the members that LWLoader.XFile calls.

namespace Microsoft.DirectX
{
	/// <summary>A 3D vector of floats.</summary>
	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public float Length()
		{
			return ToNumerics().Length();
		}

		public static Vector3 operator -(Vector3 v)
		{
			return new Vector3(-v.X, -v.Y, -v.Z);
		}

		internal System.Numerics.Vector3 ToNumerics()
		{
			return new System.Numerics.Vector3(X, Y, Z);
		}
	}
}
