// Stand-in for Managed DirectX, written for this project: only the members that LWLoader.XFile calls.

namespace Microsoft.DirectX.Direct3D
{
	/// <summary>A colour with float components from 0 to 1.</summary>
	public struct ColorValue
	{
		public float Red;
		public float Green;
		public float Blue;
		public float Alpha;

		public ColorValue(float r, float g, float b)
			: this(r, g, b, 1f) {}

		public ColorValue(float r, float g, float b, float a)
		{
			Red = r;
			Green = g;
			Blue = b;
			Alpha = a;
		}

		public static ColorValue FromColor(System.Drawing.Color color)
		{
			return new ColorValue(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
		}
	}
}
