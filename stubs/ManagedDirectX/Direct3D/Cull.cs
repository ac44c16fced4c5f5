// Stand-in for Managed DirectX, written for this project: only the members that LWLoader.XFile calls.

namespace Microsoft.DirectX.Direct3D
{
	/// <summary>Which faces are culled.</summary>
	public enum Cull
	{
		Clockwise = 2,
	}
}
