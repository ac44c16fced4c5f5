using System;
using System.IO;
using System.Linq;
using System.Text;
using LWLoader.ObjectFile;
using LWLoader.SceneFile;

namespace LWLoader.Tests
{
	/// <summary>
	/// Writes LWO2 bytes for the tests (big-endian numbers, IFF chunks padded to even length) and
	/// loads them, or scene text, through ManagedLoader.
	/// </summary>
	public static class Lwo
	{
		public static byte[] U2(params int[] values) => values.SelectMany(v => new[] { (byte)(v >> 8), (byte)v }).ToArray();
		public static byte[] U4(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
		public static byte[] F4(params float[] values) => values.SelectMany(f => U4(BitConverter.SingleToInt32Bits(f))).ToArray();
		public static byte[] Id(string id) => Encoding.ASCII.GetBytes(id);
		public static byte[] S0(string s) => Pad(Encoding.ASCII.GetBytes(s + "\0"));
		public static byte[] Cat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();
		public static byte[] Chunk(string id, params byte[][] parts) { byte[] data = Cat(parts); return Cat(Id(id), U4(data.Length), Pad(data)); }
		public static byte[] Sub(string id, params byte[][] parts) { byte[] data = Cat(parts); return Cat(Id(id), U2(data.Length), Pad(data)); }
		public static MemoryStream Form(params byte[][] chunks) { byte[] body = Cat(Id("LWO2"), Cat(chunks)); return new MemoryStream(Cat(Id("FORM"), U4(body.Length), body)); }
		public static MeshInfo Load(params byte[][] chunks) => ManagedLoader.LoadMesh(Form(chunks), Encoding.ASCII);
		public static SceneInfo Scene(string text) => ManagedLoader.LoadScene(new MemoryStream(Encoding.ASCII.GetBytes(text)), Encoding.ASCII);

		/// <summary>An envelope block of a scene file, the keys given as (value, time) with shape Line.</summary>
		public static string Envelope(params (double value, double time)[] keys) =>
			"{ Envelope\n  " + keys.Length + "\n" + string.Concat(keys.Select(k => $"  Key {k.value} {k.time} 3 0 0 0 0 0 0\n")) + "  Behaviors 1 1\n}\n";

		private static byte[] Pad(byte[] data) => data.Length % 2 == 0 ? data : Cat(data, new byte[1]);
	}
}
