namespace LWLoader.SceneFile
{
	/// <summary>
	/// 背景情報
	/// </summary>
	public sealed class BackdropInfo
	{
		/// <summary>背景 単一色True/False</summary>
		public bool SolidBackdrop;
		/// <summary>背景単色輝度</summary>
		public Double3 BackdropColor;
		/// <summary>空 頭上の輝度</summary>
		public Double3 ZenithColor;
		/// <summary>空 地平線の輝度</summary>
		public Double3 SkyColor;
		/// <summary>地平線下 地面の輝度</summary>
		public Double3 GroundColor;
		/// <summary>地平線下 足元の輝度</summary>
		public Double3 NadirColor;
	}
}
