using System;

namespace LWLoader.SceneFile
{
    /// <summary>
    /// フォグ情報
    /// </summary>
    public sealed class FogInfo
    {
		/// <summary>
		/// フォグタイプ
		/// </summary>
		public enum FogType
		{
			/// <summary>None</summary>
			None = 0,
			/// <summary>線形</summary>
			Linear = 1,
			/// <summary>非線形1</summary>
			NonLinear1 = 2,
			/// <summary>非線形2</summary>
			NonLinear2 = 3,
		}
		/// <summary>フォグタイプ</summary>
		public FogType Type;
		/// <summary>最小距離</summary>
		public VariableDouble MinDistance;
		/// <summary>最大距離</summary>
		public VariableDouble MaxDistance;
		/// <summary>最小限界</summary>
		public VariableDouble MinAmount;
		/// <summary>最大限界</summary>
		public VariableDouble MaxAmoumt;
		/// <summary>色</summary>
		public Double3 Color;
		/// <summary>背景フォグ</summary>
		public bool BackdropFog;
	}
}
