namespace LWLoader.SceneFile
{
	/// <summary>
	/// 画像処理情報
	/// </summary>
	public sealed class ImageProcessingInfo
	{
		/// <summary>ディザ強度</summary>
		public int DitherIntensity;
		/// <summary>アニメーションディザ</summary>
		public bool AnimatedDither;
		/// <summary>彩度</summary>
		public VariableDouble Saturation;
		/// <summary>グロー効果 True/False</summary>
		public bool GlowEffect;
		/// <summary>グロー強度</summary>
		public VariableDouble GlowIntensity;
		/// <summary>グロー範囲 半径</summary>
		public VariableDouble GlowRadius;
	}
}
