using System;

namespace LWLoader.SceneFile
{
	/// <summary>
	/// オブジェクト情報
	/// </summary>
	[Serializable]
	public class ObjectInfo : ItemInfo
	{
		/// <summary>
		/// シャドウタイプ
		/// </summary>
		[Flags]
		public enum ShadowOptionsType
		{
			/// <summary>セルフシャドウ</summary>
			SelfShadow = 0x01,
			/// <summary>キャストシャドウ</summary>
			CastShadow = 0x02,
			/// <summary>レシーブシャドウ</summary>
			ReceiveShadow = 0x04,
			/// <summary>既定値 (全て)</summary>
			Default = SelfShadow | CastShadow | ReceiveShadow,
		}
		/// <summary>影に関係のない光</summary>
		public ItemIndex[] ExcludeLightList;
		/// <summary>変形率</summary>
		public VariableDouble MorphAmount;
		/// <summary>シャドウタイプ</summary>
		public ShadowOptionsType ShadowOptions;
		/// <summary>モーフターゲット ターゲットオブジェクト</summary>
		public ItemIndex MorphTarget;
		/// <summary>表面変化にする True/False</summary>
		public bool MorphSurfaces;
		/// <summary>滑らかに変化する True/False</summary>
		public bool MTSEMorphing;
		/// <summary>遠距離に消す True/False</summary>
		public bool DistanceDissolve;
		/// <summary>消し始める最大距離</summary>
		public double MaxDissolveDistance;
		/// <summary>オブジェクトの可視度</summary>
		public VariableDouble ObjectDissolve;
		/// <summary>ポリゴンサイズ</summary>
		public VariableDouble PolygonSize;
	}
}
