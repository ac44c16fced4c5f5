using System;
using System.Drawing;

namespace LWLoader.SceneFile
{
	/// <summary>
	/// カメラ情報
	/// </summary>
	[Serializable]
	public sealed class CameraInfo: ItemInfo
	{
		/// <summary>
		/// モーションブラーのオプションフラグ
		/// </summary>
		[Flags]
		public enum MotionBlurOptions
		{
			/// <summary>モーションブラー無し</summary>
			None = 0x00,
			/// <summary>パーティクルブラー</summary>
			ParticleBlur = 0x01,
			/// <summary>モーションブラー</summary>
			MotionBlur = 0x02,
			/// <summary>ディザモーションブラー</summary>
			DitheredMotionBlur = 0x04,
		}
		/// <summary>
		/// アンチエリアスタイプ
		/// </summary>
		public enum AntialiasingType
		{
			/// <summary>None</summary>
			None = 0,
			/// <summary>Low(9sampling)</summary>
			Low = 1,
			/// <summary>Medium(25sampling)</summary>
			Medium = 2,
			/// <summary>High(49sampling)</summary>
			High = 3,
		}

		/// <summary>モーションブラー オプション</summary>
		public MotionBlurOptions MotionBlur;
		/// <summary>ブラー強度</summary>
		public VariableDouble BlurLength;
		/// <summary>被写体深度 True/False</summary>
		public bool DepthOfField;
		/// <summary>ピント距離</summary>
		public VariableDouble FocalDistance;
		/// <summary>ピント調節</summary>
		public VariableDouble LensFStop;
		/// <summary>ズーム率</summary>
		public VariableDouble ZoomFactor;
		/// <summary>水平・垂直画角 水平方向の画角、垂直方向の画角</summary>
		public Double2 FovAngles;
		/// <summary>フレームサイズ</summary>
		public Size FrameSize;
		/// <summary>互換性のあるセンサーサイズ</summary>
		public double ResolutionMultiplier;
		/// <summary>マスク設定</summary>
		public Rectangle MaskPosition;
		/// <summary>アンチエイリアス</summary>
		public AntialiasingType Antialiasing;
		/// <summary>='Adaptive sampling'と同じ</summary>
		public bool AdaptiveSampling;
		/// <summary>適応サンプリング閾値</summary>
		public double AdaptiveThreshold;
		/// <summary>ピクセルアスペクト比</summary>
		public double PixelAspect;
		/// <summary>縦の開口部</summary>
		public double ApertureHeight;
	}
}
