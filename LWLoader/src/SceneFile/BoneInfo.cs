using System;

namespace LWLoader.SceneFile
{
	/// <summary>
	/// ボーン情報
	/// </summary>
	[Serializable]
	public sealed class BoneInfo: ItemInfo
	{
		/// <summary>ターゲット オブジェクト</summary>
		public ItemIndex TargetObject;
		/// <summary>距離に比例した度合い</summary>
		public int FalloffType;
		/// <summary>ボーン 有効/無効 ウェイト最適化する時用</summary>
		public bool Active;
		/// <summary>ウェイト マップのみ</summary>
		public bool WeightMapOnly;
		/// <summary>ウェイト正規化 有効/無効</summary>
		public bool Normalization;
		/// <summary>ボーンを角度範囲で制限する True/False</summary>
		public bool LimitedRange;
		/// <summary>ボーンを角度範囲で制限した時の制限範囲</summary>
		public Double2 Range;
		/// <summary>ボーン 起点位置</summary>
		public Double3 RestStart;
		/// <summary>ボーン 終点位置</summary>
		public Double3 RestEnd;
		/// <summary>ボーン 起点ローカル座標系における起点位置</summary>
		public Double3 RestPosition;
		/// <summary>ボーン 起点ローカル座標系における終点入力位置</summary>
		public Double3 RestDirection;
		/// <summary>ボーン 起点〜終点、親ボーン間の長さ</summary>
		public double RestLength;
		/// <summary>親しいオブジェクトが子のポイントに影響を与える相対的な度合い</summary>
		public double Strength;
		/// <summary>親しいオブジェクトがその子のポイントのスケールに影響を与える相対的な度合い</summary>
		public double ScaleStrength;
		/// <summary>親とそのボーンの間のジョイント圧縮の量</summary>
		public double JointComp;
		/// <summary>このボーンと親ボーンの間で起こるジョイント圧縮の量</summary>
		public double JointCompParent;
		/// <summary>ボーンの両端が離れていくのを防ぐのに使う長さに比例した力</summary>
		public double MuscleFlex;
		/// <summary>親ボーン 表面を滑らかに保つジョイントに使う長さに比例した力</summary>
		public double MuscleFlexParent;
		/// <summary>ウェイト マップ名</summary>
		public string WeightMapName;
	}
}
