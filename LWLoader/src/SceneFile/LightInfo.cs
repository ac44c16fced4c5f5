using System;

namespace LWLoader.SceneFile
{
	/// <summary>
	/// ライト情報
	/// </summary>
	[Serializable]
	public sealed class LightInfo : ItemInfo
	{
		/// <summary>
		/// ライトの種類
		/// </summary>
		public enum LightType
		{
			/// <summary>平行光源</summary>
			Distant = 0,
			/// <summary>点光源</summary>
			Point = 1,
			/// <summary>スポットライト</summary>
			Spot = 2,
			/// <summary>線光源</summary>
			Linear = 3,
			/// <summary>面光源</summary>
			Area = 4,
		}
		/// <summary>減衰率設定</summary>
		public enum LightFallOffType
		{
			/// <summary>減衰なし</summary>
			Off = 0,
			/// <summary>線形</summary>
			Linear = 1,
			/// <summary>距離の逆数</summary>
			Distance = 2,
			/// <summary>距離の逆数の2乗</summary>
			Distance2 = 3,
		}
		/// <summary>シャドウマップ設定</summary>
		public enum LightShadowType
		{
			/// <summary>影なし</summary>
			Off = 0,
			/// <summary>レイトレースシャドウ</summary>
			RayTrace = 1,
			/// <summary>シャドウマップ</summary>
			ShadowMap = 2,
		}
		/// <summary>色</summary>
		public VariableColor Color;
		/// <summary>強度</summary>
		public VariableDouble Intensity;
		/// <summary>ライトの種類</summary>
		public LightType Type;
		/// <summary>中心線との境目</summary>
		public VariableDouble ConeAngle;
		/// <summary>柔らかなエッジ</summary>
		public VariableDouble EdgeAngle;
		/// <summary>影の質</summary>
		public int Quality;
		/// <summary>減衰率設定</summary>
		public LightFallOffType FalloffType;
		/// <summary>減衰範囲</summary>
		public VariableDouble Range;
		/// <summary>シャドウマップ設定</summary>
		public LightShadowType ShadowType;
		/// <summary>シャドウマップ範囲</summary>
		public VariableDouble ShadowMapAngle;
		/// <summary>拡散光に影響する</summary>
		public bool AffectDiffuse;
		/// <summary>スペキュラに影響する</summary>
		public bool AffectSpecular;
		/// <summary>コースティクを生成する</summary>
		public bool AffectCaustics;
		/// <summary>OpenGLライト有効</summary>
		public bool AffectOpenGL;
	}
}
