/*
 * Loads a scene file. A reader built over the stream with the chosen text encoding feeds the
 * parser, and the scene info is taken from the parser only after the reader is disposed.
 */
using System.IO;
using System.Text;

namespace LWLoader.SceneFile.Internal
{
	#region LWSLoaderBase Class

	internal class LWSLoaderBase
	{
		protected readonly Encoding Encoding;

		protected LWSLoaderBase(Encoding encoding)
		{
			this.Encoding = encoding;
		}
	}
	#endregion // LWSLoaderBase Class


	#region LWSLoader Class

	internal sealed class LWSLoader : LWSLoaderBase
	{
		/// <summary>
		/// Kept as a field so GetSceneInfo can return what Parse built.
		/// </summary>
		private readonly Parser parser = new Parser();

		public LWSLoader(Encoding encoding) : base(encoding) {}

		public SceneInfo Load(Stream stream)
		{
			using (LWSStreamReader reader = new LWSStreamReader(stream, this.Encoding))
			{
				this.parser.Parse(reader);
			}

			return parser.GetSceneInfo();
		}
	}
	#endregion // LWSLoader Class
}
