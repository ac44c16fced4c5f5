using System;

namespace LWLoader.SceneFile
{
	/// <summary>
	/// アイテム情報
	/// </summary>
	[Serializable]
	public class ItemInfo
	{
		/// <summary>
		/// 回転制御タイプ
		/// </summary>
		public enum RotationControllerType
		{
			/// <summary>キーフレーム</summary>
			KeyFrame = 0,
			/// <summary>ターゲット</summary>
			Target = 1,
			/// <summary>Align</summary>
			Align = 2,
			/// <summary>IK</summary>
			IK = 3
		}
		/// <summary>アイテムインデックス</summary>
		public ItemIndex ItemIndex;
		/// <summary>親アイテムインデックス</summary>
		public ItemIndex ParentItemIndex;
		/// <summary>回転ターゲットの指定</summary>
		public ItemIndex RotationTarget;
		/// <summary>PathAlign先読みフレーム数</summary>
		public double PathAlignLookAhead;
		/// <summary>子アイテムインデックスの配列</summary>
		public ItemIndex[] Children;
		/// <summary>オブジェクトの名前</summary>
		public string Name;
		/// <summary>ゴールへの追従度</summary>
		public double GoalStrength;
		/// <summary>ターゲットオブジェクトの回転にゴールオブジェクトを追従させる</summary>
		public bool MatchGoalOrientation;
		/// <summary>ターゲットからゴールオブジェクトまでの距離を、関節の可動範囲に制限する</summary>
		public bool KeepGoalWithinReach;
		/// <summary>ターゲットオブジェクトが追従するゴールオブジェクトを指定する</summary>
		public ItemIndex GoalObject;
		/// <summary>IKタイム 追従度</summary>
		public bool FullTimeIK;
		/// <summary>IKタイムで追従する</summary>
		public bool IKAnchor;
		/// <summary>水平角度を制限 角度の範囲</summary>
		public Double2 HeadLimits;
		/// <summary>垂直角度を制限 角度の範囲</summary>
		public Double2 PitchLimits;
		/// <summary>ひねり角度を制限 角度の範囲</summary>
		public Double2 BankLimits;
		/// <summary>オブジェクト ピボット軸 オブジェクトを操作する時の中心となる位置</summary>
		public Double3 PivotPosition;
		/// <summary>オブジェクト ピボット軸 初期時の回転度</summary>
		public Double3 PivotRotation;
		/// <summary>アイテム 水平方向の曲がり強度</summary>
		public Double3 JointStiffness;
		/// <summary>回転制御タイプ 水平方向の回転を制御する</summary>
		public RotationControllerType HeadController;
		/// <summary>回転制御タイプ 垂直方向の回転を制御する</summary>
		public RotationControllerType PitchController;
		/// <summary>回転制御タイプ ひねり方向の回転を制御する</summary>
		public RotationControllerType BankController;
		/// <summary>エンベロープ情報</summary>
		public EnvelopeInfo[] Channels;
	}
}
