namespace LWLoader.SceneFile
{
	/// <summary>
	/// グローバルイルミネーション情報
	/// </summary>
	public sealed class GlobalIlluminationInfo
	{
		/// <summary>アンビエント色</summary>
		public VariableColor AmbientColor;
		/// <summary>強度</summary>
		public VariableDouble AmbientIntensity;
	}
}
