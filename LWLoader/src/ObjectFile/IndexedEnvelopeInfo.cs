/*
 * Describes one envelope that is addressed by an index. It adds an index, a value format, a
 * channel type and a name to the base envelope's behaviors and keys. Clone builds an independent
 * copy of the whole object.
 */
using System;

namespace LWLoader.ObjectFile
{
	/// <summary>
	/// エンベロープ情報（指定インデックス版）
	/// </summary>
	[Serializable]
	public sealed class IndexedEnvelopeInfo : EnvelopeInfo
	{
		/// <summary>
		/// エンベロープ種別ID。
		/// allsdk.hの LWENV_*** をもとにします。
		/// （指定インデックス版なので LWCHANNEL にマップ）
		/// </summary>
		public enum EnvelopeType
		{
			/// <summary>
			/// Only this member is set explicitly; each later member counts up by one, so FallOffZ
			/// ends at 15.
			/// </summary>
			PositionX = 1,
			PositionY,
			PositionZ,
			RotateHeading,
			RotatePitch,
			RotateBank,
			ScaleX,
			ScaleY,
			ScaleZ,
			ColorR,
			ColorG,
			ColorB,
			FallOffX,
			FallOffY,
			FallOffZ,
		}

		/// <summary>
		/// エンベロープ値フォーマット
		/// </summary>
		public enum FormatType
		{
			/// <summary>
			/// Values start at 2, so a Format of 0 or 1 matches no named member.
			/// </summary>
			FlotingPoint = 2,
			Distance = 3,
			/// <summary>%</summary>
			Percentage = 4,
			/// <summary>deg</summary>
			Angle = 5,
		}

		public int Index;
		public FormatType Format;
		public EnvelopeType Type;
		public string Name;

		/// <summary>
		/// エンベロープ情報複製
		/// </summary>
		/// <returns>複製結果</returns>
		public override EnvelopeInfo Clone()
		{
			IndexedEnvelopeInfo info = new IndexedEnvelopeInfo();
			info.PreBehaviors = PreBehaviors;
			info.PostBehaviors = PostBehaviors;
			// A fresh array is used so that replacing a key in the copy leaves the original's Keys
			// untouched; Keys must not be null here, or Keys.Length throws.
			info.Keys = new KeyFrame[Keys.Length];
			for(int i=0; i<Keys.Length; i++)
			{
				info.Keys[i] = Keys[i];
			}
			info.Index = Index;
			info.Format = Format;
			info.Type = Type;
			info.Name = Name;
			return info;
		}
	}
}
