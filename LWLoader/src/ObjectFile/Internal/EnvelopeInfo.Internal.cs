/*
 * Declares four static Hashtable fields for the loader's internal use.
 */
using LWLoader.ObjectFile;

namespace LWLoader.ObjectFile.Internal
{
	/// <summary>
	/// LWLOader内部処理用
	/// </summary>
	internal class EnvelopeInfoCreator
	{
		/// <summary>
		/// Static fields are shared by every caller in the process.
		/// </summary>
		internal static System.Collections.Hashtable ConversionTable;

		internal static System.Collections.Hashtable ConversionTable2;

		internal static System.Collections.Hashtable ConversionTable3;

		internal static System.Collections.Hashtable ConversionTable4;
	}
}
