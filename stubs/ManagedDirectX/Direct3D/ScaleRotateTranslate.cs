// Stand-in for Managed DirectX, written for this project: only the members that LWLoader.XFile calls.

namespace Microsoft.DirectX.Direct3D
{
	/// <summary>A transform kept as its scale, rotation and translation (spelled as its callers spell them).</summary>
	public struct ScaleRotateTranslate
	{
		public Vector3 Scaling;
		public Quaternion Rotatation;
		public Vector3 Translatation;
	}
}
