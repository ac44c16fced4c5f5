// Stand-in for Managed DirectX, written for this project: only the members that LWLoader.XFile calls.

namespace Microsoft.DirectX
{
	/// <summary>A rotation quaternion; the arithmetic is System.Numerics'.</summary>
	public struct Quaternion
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public static Quaternion Identity
		{
			get { return From(System.Numerics.Quaternion.Identity); }
		}

		/// <summary>Yaw about Y, pitch about X, roll about Z (applied roll, pitch, then yaw).</summary>
		public static Quaternion RotationYawPitchRoll(float yaw, float pitch, float roll)
		{
			return From(System.Numerics.Quaternion.CreateFromYawPitchRoll(yaw, pitch, roll));
		}

		/// <summary>a's rotation followed by b's.</summary>
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return From(System.Numerics.Quaternion.Concatenate(a.ToNumerics(), b.ToNumerics()));
		}

		internal System.Numerics.Quaternion ToNumerics()
		{
			return new System.Numerics.Quaternion(X, Y, Z, W);
		}

		private static Quaternion From(System.Numerics.Quaternion q)
		{
			Quaternion r;
			r.X = q.X;
			r.Y = q.Y;
			r.Z = q.Z;
			r.W = q.W;
			return r;
		}
	}
}
