using System;

namespace LWLoader.SceneFile
{
	/// <summary>
	/// シーン情報
	/// </summary>
	[Serializable]
	public sealed class SceneInfo
	{
		/// <summary>アイテムリスト</summary>
		public SceneFile.ItemInfo[] ItemList;
		/// <summary>背景</summary>
		public SceneFile.BackdropInfo Backdrop;
		/// <summary>合成情報</summary>
		public SceneFile.CompositionInfo Composition;
		/// <summary>フォグ情報</summary>
		public SceneFile.FogInfo Fog;
		/// <summary>画像処理情報</summary>
		public SceneFile.ImageProcessingInfo ImageProcessing;
		/// <summary>グローバルイルミネーション</summary>
		public SceneFile.GlobalIlluminationInfo GlobalIllumination;
		/// <summary>FPS</summary>
		public double FPS;
		/// <summary>プレビュー 開始フレーム</summary>
		public int PreviewFirstFrame;
		/// <summary>プレビュー 終了フレーム</summary>
		public int PreviewLastFrame;
		/// <summary>プレビュー ステップフレーム</summary>
		public int PreviewFrameStep;
		/// <summary>開始フレーム</summary>
		public int FirstFrame;
		/// <summary>終了フレーム</summary>
		public int LastFrame;
		/// <summary>ステップフレーム</summary>
		public int FrameStep;
	}
}
