using System.IO;
using System.Text;
using LWLoader.ObjectFile;
using LWLoader.ObjectFile.Internal;
using LWLoader.SceneFile;
using LWLoader.SceneFile.Internal;

namespace LWLoader
{
	/// <summary>
	/// マネージドローダー
	///  LWSDK無しでLWOデータやLWSデータを読むための
	/// 基本クラス。
	/// 生成したデータは、シリアライズ可能です。
	/// </summary>
	/// <example>
	/// example1:インポートした情報を使って三次元表示
	/// <code lang="CS">
	/// Stream stream = null;
	/// try
	/// {
	///     stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
	///     // LWOを読んで、(描画)できるデータにしてもらう
	///     result = LWLoader.ManagedLoader.LoadMesh(stream, encoding);
	/// }
	/// finally
	/// {
	///     if (stream != null)
	///     {
	///         stream.Close();
	///     }
	/// }
	/// </code>
	/// </example>
	public sealed class ManagedLoader
	{
		/// <summary>
		/// メッシュをロードする
		/// </summary>
		/// <param name="stream">LWOのStream</param>
		/// <param name="encoding">使用する文字コード</param>
		/// <returns>MeshInfo クラス</returns>
		public static MeshInfo LoadMesh(Stream stream, Encoding encoding)
		{
			// A new loader is made on every call, so separate calls share no loader state. The
			// encoding is passed on to the loader as given.
			LWOLoader loader = new LWOLoader(encoding);
			// The stream is read from its current position. It is not closed here, so the caller
			// stays responsible for closing it, as the example above shows.
			return loader.Load(stream);
		}
		/// <summary>
		/// シーンをロードする
		/// </summary>
		/// <param name="stream">LWSのStream</param>
		/// <param name="encoding">使用する文字コード</param>
		/// <returns>SceneInfo クラス</returns>
		public static SceneInfo LoadScene(Stream stream, Encoding encoding)
		{
			// As with LoadMesh, each call uses its own loader and the caller keeps ownership of
			// the stream.
			LWSLoader loader = new LWSLoader(encoding);
			return loader.Load(stream);
		}
	}
}
