using System;
using System.Text;

namespace LWLoader
{
	/// <summary>
	/// IFFのチャンクID (4文字)
	/// </summary>
	[Serializable]
	public struct FourCC
	{
		/// <summary>4文字の名前 ("FORM" など)</summary>
		public readonly string Name;
		/// <summary>Big Endianの32bit値 ('F' &lt;&lt; 24 | 'O' &lt;&lt; 16 | 'R' &lt;&lt; 8 | 'M')</summary>
		public readonly int Value;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="bytes">ファイル上の4バイト</param>
		public FourCC(byte[] bytes)
		{
			Name = Encoding.ASCII.GetString(bytes, 0, 4);
			Value = (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
		}
	}
}
