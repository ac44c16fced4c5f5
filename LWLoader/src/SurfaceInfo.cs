using System;
using System.Diagnostics.CodeAnalysis;
using LWLoader;

namespace LWLoader
{
	/// <summary>
	/// サーフェイス情報
	/// </summary>
	[Serializable]
	public sealed class SurfaceInfo
	{
		/// <summary>レンダリングモード</summary>
		public enum AlphaModeType
		{
			/// <summary>このサーフェスに影響しない</summary>
			Unaffected = 0,
			/// <summary>恒常的</summary>
			Constant = 1,
			/// <summary>サーフェスの不透明度を使用する</summary>
			SurfaceOpacity = 2,
			/// <summary>シャドウ濃度を使用する</summary>
			ShadowDensity = 3,
		}
		/// <summary>
		/// レフレクションメニュー
		/// </summary>
		public enum ReflectionOptionType
		{
			/// <summary>バックドロップのみを使用する</summary>
			BackdropOnly = 0,
			/// <summary>レイトレースとバックドロップを使用する</summary>
			RaytracingAndBackdrop = 1,
			/// <summary>球面レフレクションマップを使用する</summary>
			SphericalMap = 2,
			/// <summary>レイトレースと球面レフレクションマップを使用する</summary>
			RaytracingAndSphericalMap = 3,
		}
		/// <summary>
		/// グローエフェクト情報
		/// </summary>
		[Serializable]
		public sealed class GlowInfo
		{
			/// <summary>
			/// グロータイプ
			/// </summary>
			public enum GlowType
			{
				/// <summary>Hastings法</summary>
				Hastings = 0,
				/// <summary>イメージコンボリューション</summary>
				ImageConvolution = 1,
			}
			/// <summary>タイプ</summary>
			public GlowType Type = GlowType.Hastings;
			/// <summary>強度</summary>
			public VariableDouble Intensity = new VariableDouble(0.0d);
			/// <summary>サイズ</summary>
			public VariableDouble Size = new VariableDouble(1.0d);
		}
		/// <summary>
		/// レンダリングアウトラインのプロパティ
		/// </summary>
		[Serializable]
		public sealed class RenderOutlineInfo
		{
			/// <summary>レンダリングアウトラインの各種フラグ</summary>
			[Flags]
			public enum RenderOutlineFlags
			{
				/// <summary>アウトラインが有効</summary>
				Enabled = 0x01,
			}
			/// <summary>各種フラグ</summary>
			public RenderOutlineFlags Flags;
			/// <summary>輪郭の太さ</summary>
			public VariableDouble Size = new VariableDouble(1.0);
			/// <summary>輪郭の色</summary>
			public VariableColor Color = new VariableColor();
		}
		/// <summary>
		/// 頂点カラーマップ情報
		/// </summary>
		[Serializable]
		public sealed class VertexColorMapInfo
		{
			/// <summary>頂点カラーマップのタイプ</summary>
			public FourCC VMapType;
			/// <summary>強度</summary>
			public VariableDouble Intensity = new VariableDouble(1d);
			/// <summary>頂点カラーマップ名</summary>
			public string VMapName;
		}
		/// <summary>
		/// テクスチャーマップの共通情報
		/// </summary>
		[Serializable]
		public sealed class TextureMapInfo
		{
			/// <summary>
			/// テクスチャー座標系のタイプ
			/// </summary>
			public enum CoodinateSystemType
			{
				/// <summary>オブジェクト座標系</summary>
				ObjectSystem = 0,
				/// <summary>ワールド座標系</summary>
				WorldSystem = 1,
			}
			/// <summary>
			/// 落下タイプ
			/// </summary>
			[Serializable]
			public sealed class FallOffInfo
			{
				/// <summary>
				/// 落下タイプ
				/// </summary>
				public enum FallOffType
				{
					/// <summary>立方体</summary>
					Cubic = 0,
					/// <summary>球面</summary>
					Spherical = 1,
					/// <summary>X線形</summary>
					LinearX = 2,
					/// <summary>Y線形</summary>
					LinearY = 3,
					/// <summary>Z線形</summary>
					LinearZ = 4,
				}
				/// <summary>落下タイプ</summary>
				public FallOffType Type = FallOffType.Cubic;
				/// <summary>比</summary>
				public VariableDouble3 Ratio = new VariableDouble3(1d, 1d, 1d);
			}
			/// <summary>座標系のタイプ</summary>
			public CoodinateSystemType CoodinateSystem = CoodinateSystemType.ObjectSystem;
			/// <summary> 参照用文字列 </summary>
			public string ReferenceName = null;
			/// <summary> テクスチャーサイズ </summary>
			public VariableDouble3 Size = null;
			/// <summary> テクスチャ配置先 </summary>
			public VariableDouble3 Center = new VariableDouble3(0.0, 0.0, 0.0);
			/// <summary>テクスチャ配置角度</summary>
			public VariableDouble3 Rotatetion = new VariableDouble3(0.0, 0.0, 0.0);
			/// <summary>落下情報</summary>
			public FallOffInfo FallOff = null;
		}
		/// <summary>ブロック情報</summary>
		[Serializable]
		public class BlockInfo
		{
			/// <summary>ブロックタイプ</summary>
			[FourCC]
			public enum BlockType
			{
				/// <summary>イメージマップ</summary>
				ImageMap = ('I' << 24) | ('M' << 16) | ('A' << 8) | 'P',
				/// <summary>工程手順マップ</summary>
				Procedural = ('P' << 24) | ('R' << 16) | ('O' << 8) | 'C',
				/// <summary>滑らかに変化するマップ</summary>
				Graduation = ('G' << 24) | ('R' << 16) | ('A' << 8) | 'D',
				/// <summary>シェーダ</summary>
				Shader = ('S' << 24) | ('H' << 16) | ('D' << 8) | 'R',
			}
			/// <summary>チャンネル</summary>
			[FourCC]
			public enum ChannelType
			{
				/// <summary>色</summary>
				Color = ('C' << 24) | ('O' << 16) | ('L' << 8) | 'R',
				/// <summary>発光</summary>
				Luminosity = ('L' << 24) | ('U' << 16) | ('M' << 8) | 'I',
				/// <summary>拡散光</summary>
				Diffuse = ('D' << 24) | ('I' << 16) | ('F' << 8) | 'F',
				/// <summary>鏡面光</summary>
				Specular = ('S' << 24) | ('P' << 16) | ('E' << 8) | 'C',
				/// <summary>光沢</summary>
				Gros = ('G' << 24) | ('L' << 16) | ('O' << 8) | 'S',
				/// <summary>反射率</summary>
				Reflection = ('R' << 24) | ('E' << 16) | ('F' << 8) | 'L',
				/// <summary>透明度</summary>
				Transparency = ('T' << 24) | ('R' << 16) | ('A' << 8) | 'N',
				/// <summary>屈折率</summary>
				RefractiveIndex = ('R' << 24) | ('I' << 16) | ('N' << 8) | 'D',
				/// <summary>半透明度</summary>
				Translucency = ('T' << 24) | ('R' << 16) | ('N' << 8) | 'L',
				/// <summary>凹凸</summary>
				Bump = ('B' << 24) | ('U' << 16) | ('M' << 8) | 'P',
			}
			/// <summary>不透明度 タイプ</summary>
			public enum OpacityType
			{
				/// <summary>通常</summary>
				Normal = 0,
				/// <summary>減算</summary>
				Subtructive = 1,
				/// <summary>差</summary>
				Difference = 2,
				/// <summary>乗算</summary>
				Multiply = 3,
				/// <summary>除算</summary>
				Divide = 4,
				/// <summary>アルファ</summary>
				Alpha = 5,
				/// <summary>変位テクスチャ</summary>
				TextureDisplacement = 6,
				/// <summary>加算</summary>
				Additive = 7,
			}
			/// <summary>
			/// マッピングする軸を示す
			/// </summary>
			/// <remarks>
			/// この値はイメージマップ、工程手順マップ、滑らかに変化するマップで
			/// 付加情報の解析に使われる
			/// </remarks>
			public enum AxisType
			{
				/// <summary>X軸</summary>
				AxisX = 0,
				/// <summary>Y軸</summary>
				AxisY = 1,
				/// <summary>Z軸</summary>
				AxisZ = 2,
			}
			/// <summary>
			/// ブロック有効/無効
			/// </summary>
			/// <remarks>
			/// ブロックを素通りさせたい場合等に使われる
			/// </remarks>
			public bool Enabled = true;
			/// <summary>ブロックタイプ</summary>
			public BlockType Type;
			/// <summary>チャンネル</summary>
			public ChannelType Channel;
			/// <summary>不透明度 タイプ</summary>
			public OpacityType OpacityMode = OpacityType.Additive;
			/// <summary>不透明度</summary>
			public VariableDouble Opacity = new VariableDouble(1.0);
			/// <summary>
			/// チャンネルに付く序数
			/// </summary>
			/// <remarks>
			/// 序数の意味はLWSDK付属SampleFileLWSN_Blocks.c参照の事
			/// </remarks>
			public byte[] OrdinalBytes;
			/// <summary>変位するベクター軸</summary>
			public AxisType DisplacementAxis;
		}
		/// <summary>
		/// イメージマップ情報
		/// </summary>
		[Serializable]
		public sealed class ImageMapBlockInfo : BlockInfo
		{
			/// <summary>
			/// 投影タイプ
			/// </summary>
			public enum ProjectionType
			{
				/// <summary>平面</summary>
				Planar = 0,
				/// <summary>円柱</summary>
				Cylindarical = 1,
				/// <summary>球面</summary>
				Spherical = 2,
				/// <summary>立方体</summary>
				Cubic = 3,
				/// <summary>前面</summary>
				Front = 4,
				/// <summary>UV</summary>
				UV = 5,
			}
			/// <summary>
			/// ラップ タイプ
			/// </summary>
			public enum WrapType
			{
				/// <summary>描画範囲以外は対象を描画しない</summary>
				Reset = 0,
				/// <summary>繰り返し</summary>
				Repeat = 1,
				/// <summary>反転して繰り返す</summary>
				Mirror = 2,
				/// <summary>端のピクセルを繰り返す</summary>
				Edge = 3,
			}
			/// <summary>
			/// アンチエリアシング情報
			/// </summary>
			[Serializable]
			public sealed class AntiAlisingInfo
			{
				/// <summary>エイリアシング 有効/無効 </summary>
				public bool Enabled = false;
				/// <summary>強度</summary>
				public double Strength = 0.0;
			}
			/// <summary>
			/// 放射状投影情報
			/// </summary>
			[Serializable]
			public sealed class StickyProjectionInfo
			{
				/// <summary>放射状投影 有効/無効</summary>
				public bool Enabled = false;
				/// <summary>放射状投影の遅延タイマー</summary>
				public double Timer = 0.0;
			}
			/// <summary>テクスチャ情報</summary>
			public TextureMapInfo TextureMap;
			/// <summary>投影モード ( プロシージャル以外で使用する )</summary>
			public ProjectionType ProjectionMode;
			/// <summary>投影軸 ( 投影モードが、プロシージャル、UV、前面以外で使用する )</summary>
			public AxisType MajorAxis = AxisType.AxisX;
			/// <summary>クリップ データベースのインデックス</summary>
			public int TextureClipIndex = 0;
			/// <summary>幅(テクスチャ横) ラップ モード</summary>
			public WrapType WidthWrapMode = WrapType.Repeat;
			/// <summary>高さ(テクスチャ縦) ラップ モード</summary>
			public WrapType HeightWrapMode = WrapType.Repeat;
			/// <summary>高さ(テクスチャ縦) ラップ 回数</summary>
			public VariableDouble WrapAmountH = new VariableDouble(1d);
			/// <summary>幅(テクスチャ横) ラップ 回数</summary>
			public VariableDouble WrapAmountW = new VariableDouble(1d);
			/// <summary>UVマップ名 ( 投影モードがUVの時使用する )</summary>
			public string UVMapName;
			/// <summary>アンチエリアシング情報</summary>
			public AntiAlisingInfo AntiAtialing = new AntiAlisingInfo();
			/// <summary>近接ピクセルによるブレンド有効/無効</summary>
			public bool PixelBlendingEnabled = false;
			/// <summary>放射状投影情報</summary>
			public StickyProjectionInfo StickyProjection = new StickyProjectionInfo();
			/// <summary>テクスチャ変位</summary>
			public VariableDouble TextureAmplitude = new VariableDouble(1.0);
		}
		/// <summary>
		/// 工程手順マップ情報
		/// </summary>
		[Serializable]
		public sealed class ProceduralBlockInfo : BlockInfo
		{
			/// <summary>テクスチャ情報</summary>
			public TextureMapInfo TextureMap;
			/// <summary>基値</summary>
			public double[] BaseValue = new double[0];
			/// <summary>マッピングする軸</summary>
			public AxisType ProceduralAxis = AxisType.AxisX;
			/// <summary>工程手順テクスチャ関数名</summary>
			public string FunctionName = "";
			/// <summary>工程手順テクスチャ関数データ</summary>
			public byte[] FunctionData = new byte[0];
		}
		/// <summary>
		/// 遷移マップ情報
		/// </summary>
		[Serializable]
		public sealed class GraduationBlockInfo : BlockInfo
		{
			/// <summary>
			/// 補間タイプ
			/// </summary>
			public enum InterpolateType
			{
				/// <summary>線形</summary>
				Linear = 0,
				/// <summary>スプライン</summary>
				Spline = 1,
				/// <summary>Step</summary>
				Step = 2,
			}
			/// <summary>
			/// キー情報
			/// </summary>
			[Serializable]
			public struct KeyInfo
			{
				/// <summary>入力値</summary>
				public double Input;
				/// <summary>出力値</summary>
				public Double4 Output;
			}
			/// <summary>入力に使うパラメタを選択するための文字列</summary>
			public string ParameterName = "";
			/// <summary>出力に使われるRGBを含むアイテムの名前</summary>
			public string ItemName = "";
			/// <summary>遷移キー</summary>
			public KeyInfo[] KeyList = new KeyInfo[0];
			/// <summary>キーの補間リスト</summary>
			public InterpolateType[] InterpolateTypeList = new InterpolateType[0];
			/// <summary>入力範囲</summary>
			public double InputRangeStart = 0.0;
			/// <summary>入力範囲</summary>
			public double InputRangeEnd = 1.0;
		}
		/// <summary>
		/// シェーダ―情報
		/// </summary>
		/// <remarks>
		/// シェーダ―はSDKでは使えないため常に空
		/// </remarks>
		[Serializable, SuppressMessage("Microsoft.Design", "CA1812")]
		public sealed class ShaderBlockInfo : BlockInfo
		{
		}
		/// <summary>スムーズする最大の角度</summary>
		public double MaxSmoothingAngle = 0.0;
		/// <summary>スムージング 角度(True/False)</summary>
		public bool ShootingEnabled
		{
			// The value is computed on each read from MaxSmoothingAngle and has no setter, so it
			// cannot drift out of step with the angle. To turn smoothing on or off, change
			// MaxSmoothingAngle.
			get
			{
				// The comparison is strict. An angle of exactly 0.0, which is the field's default,
				// reads as smoothing off, and so does any negative angle. A NaN angle also reads
				// as off, because every comparison with NaN is false.
				return MaxSmoothingAngle > 0.0;
			}
		}
		/// <summary>サーフェス名</summary>
		public string Name;
		/// <summary>ソースサーフェス名</summary>
		public string SourceSurface;
		/// <summary> 色 </summary>
		public VariableColor Color = new VariableColor(0.78, 0.78, 0.78);
		/// <summary>拡散光</summary>
		public VariableDouble Diffuse = new VariableDouble(1.0);
		/// <summary>発光</summary>
		public VariableDouble Luminosity = new VariableDouble(0.0);
		/// <summary>鏡面光</summary>
		public VariableDouble Specular = new VariableDouble(0.0);
		/// <summary>光沢</summary>
		public VariableDouble SpecularGlossiness = new VariableDouble(0.4);
		/// <summary>反射率</summary>
		public VariableDouble Reflection = new VariableDouble(0.0);
		/// <summary>透明度</summary>
		public VariableDouble Transparency = new VariableDouble(0.0);
		/// <summary>屈折率</summary>
		public VariableDouble RefractiveIndex = new VariableDouble(1.0);
		/// <summary>半透明度</summary>
		public VariableDouble Translucency = new VariableDouble(0.0);
		/// <summary>光沢 鋭さ</summary>
		public VariableDouble DiffuseSharpness = new VariableDouble(0.0);
		/// <summary>色の濃さ</summary>
		public VariableDouble ColorHighlight = new VariableDouble(0.0);
		/// <summary>色の濃さのフィルター</summary>
		public VariableDouble ColorFilter = new VariableDouble(0.0);
		/// <summary>加算透明度</summary>
		public VariableDouble AdditiveTransparency = new VariableDouble(0.0);
		/// <summary>なめらかさ</summary>
		public VariableDouble Bump = new VariableDouble(1.0);
		/// <summary>両面 </summary>
		public bool DoubleSided = false;
		/// <summary>反射情報</summary>
		public ReflectionOptionType ReflectionOption = ReflectionOptionType.BackdropOnly;
		/// <summary>反射マッピングに使うクリップ データベースのインデックス</summary>
		public int ReflectionMapClipIndex = 0;
		/// <summary>反射マッピング イメージシーム角度</summary>
		public VariableDouble ReflectionMapImageSeamAngle = new VariableDouble(0.0);
		/// <summary>反射ボケ</summary>
		public VariableDouble ReflectionBlur = new VariableDouble(0.0);
		/// <summary>透明度情報</summary>
		public ReflectionOptionType TransparencyOption = ReflectionOptionType.BackdropOnly;
		/// <summary>透明度マッピングに使うクリップ データベースのインデックス</summary>
		public int TransparencyMapClipIndex = 0;
		/// <summary>透明ボケ</summary>
		public VariableDouble TransparencyBlur = new VariableDouble(0.0);
		/// <summary>グローエフェクト情報</summary>
		public GlowInfo Glow = null;
		/// <summary>レンダリングアウトライン情報</summary>
		public RenderOutlineInfo RenderOutline = null;
		/// <summary>頂点カラーマップ情報</summary>
		public VertexColorMapInfo VertexColorMap = null;
		/// <summary>ブロックリスト (ファイル順)</summary>
		public BlockInfo[] BlockList;
		/// <summary>レンダリングモード</summary>
		public AlphaModeType AlphaMode = AlphaModeType.SurfaceOpacity;
		/// <summary>アルファ定数(恒常的モードでのみ使用)</summary>
		public double AlphaConstant = 0.0;
	}
}
