using System;

namespace LWLoader.SceneFile
{
	/// <summary>
	/// アイテム参照構造体
	/// </summary>
	[Serializable]
	public struct ItemIndex
	{
		/// <summary>
		/// アイテム参照情報のインデックスタイプ
		/// </summary>
		public enum IndexType
		{
			/// <summary>表示順によるアイテムIndex</summary>
			AllIndex = 0,
			/// <summary>表示順によるオブジェクトIndex</summary>
			ObjectIndex = 1,
			/// <summary>表示順によるライトIndex</summary>
			LightIndex = 2,
			/// <summary>表示順によるカメラIndex</summary>
			CameraIndex = 3,
			/// <summary>表示順によるボーンIndex</summary>
			BoneIndex = 4,
		}
		/// <summary>Index</summary>
		public readonly int Index;
		/// <summary>
		/// A default-constructed ItemIndex, such as an unset field or an array element, keeps this
		/// false. Both constructors set it to true.
		/// </summary>
		private readonly bool Initialized;
		/// <summary>Indexタイプ</summary>
		public readonly IndexType Type;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="index">アイテムIndex</param>
		/// <param name="type">Indexタイプ</param>
		public ItemIndex(int index, IndexType type)
		{
			Index = index;
			Type = type;
			Initialized = true;
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="index">アイテムIndex</param>
		/// <remarks>
		/// このコンストラクタでは、デフォルトのIndexタイプ AllIndexになる
		/// </remarks>
		public ItemIndex(int index): this(index, IndexType.AllIndex)
		{
		}
		/// <summary>
		/// Valid(True/False) Index<0時、 Falseとなる
		/// </summary>
		public bool Valid
		{
			get
			{
				// An uninitialized value is invalid even when its Index is 0, so
				// default(ItemIndex) never reads as item 0.
				if (!Initialized)
				{
					return false;
				}
				// The Type is not checked here. Any initialized value with Index 0 or more is
				// valid, whatever its Type.
				return Index >= 0;
			}
		}
		/// <summary>
		/// 比較==演算子
		/// </summary>
		/// <param name="arg1">オペランド1</param>
		/// <param name="arg2">オペランド2</param>
		/// <returns>結果</returns>
		public static bool operator ==(ItemIndex arg1, ItemIndex arg2)
		{
			// If either side is uninitialized the result is false, even when a default value is
			// compared with itself, so default(ItemIndex) == default(ItemIndex) is false.
			if (!arg1.Initialized || !arg2.Initialized)
			{
				return false;
			}
			// Both Index and Type must match. Index 3 as ObjectIndex is not equal to Index 3 as
			// LightIndex.
			return (arg1.Index == arg2.Index && arg1.Type == arg2.Type);
		}
		/// <summary>
		/// 比較!=演算子
		/// </summary>
		/// <param name="arg1">オペランド1</param>
		/// <param name="arg2">オペランド2</param>
		/// <returns>結果</returns>
		public static bool operator !=(ItemIndex arg1, ItemIndex arg2)
		{
			// This keeps != the exact negation of ==, so an uninitialized operand always gives
			// true.
			if (!arg1.Initialized || !arg2.Initialized)
			{
				return true;
			}
			return (arg1.Index != arg2.Index || arg1.Type != arg2.Type);
		}
		/// <summary>
		/// 比較
		/// </summary>
		/// <param name="obj">比較対象</param>
		/// <returns>結果</returns>
		public override bool Equals(object obj)
		{
			// Null or any other type is not equal.
			if (!(obj is ItemIndex))
			{
				return false;
			}
			// This compares all fields through the value-type default, Initialized included, so
			// unlike == two default values are equal here.
			return base.Equals(obj);
		}
		/// <summary>
		/// ハッシュ
		/// </summary>
		/// <returns>結果</returns>
		public override int GetHashCode()
		{
			// Only Index is hashed, so values that differ only in Type collide. Values that are
			// equal still always get equal hashes.
			return Index.GetHashCode();
		}
	}
}
