namespace LWLoader.SceneFile
{
	/// <summary>
	/// 合成情報
	/// </summary>
	public sealed class CompositionInfo
	{
		/// <summary>背景画像</summary>
		[NotImplemented("ロードルーチン未完成のため、常にnullです")]
		public ClipInfo BackgroundImage;
		/// <summary>前景画像</summary>
		[NotImplemented("ロードルーチン未完成のため、常にnullです")]
		public ClipInfo ForegroundImage;
		/// <summary>前景アルファ画像</summary>
		[NotImplemented("ロードルーチン未完成のため、常にnullです")]
		public ClipInfo ForegroundAlphaImage;
		/// <summary>フェードアウトで使用する前景の不透明度</summary>
		public VariableDouble ForegroundDissolve;
		/// <summary>レイヤに対してチャンネルアルファを適用する True/False</summary>
		public bool ForegroundFaderAlpha;
		/// <summary>クリップ 有効/無効</summary>
		public bool ForegroundKey;
		/// <summary>背景にクリップする最小の色</summary>
		public Double3 LowClipColor;
		/// <summary>背景内にクリップする最大の色</summary>
		public Double3 HighClipColor;
	}
}
