/*
 * Checks the DirectX .x text that Exporter writes, once for a single mesh layer and once for a
 * scene whose object meshes come from a loader callback. Both tests build their input with the Lwo
 * helpers, trim the output into lines and compare exact lines, so any change to number format,
 * indentation-free layout or frame naming shows up here.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LWLoader.ObjectFile;
using LWLoader.SceneFile;
using LWLoader.XFile;
using Xunit;
using static LWLoader.Tests.Lwo;

namespace LWLoader.Tests
{
	public class ExporterTests
	{
		/// <summary>
		/// Five points with a quad on points 0 to 3 and a triangle on 0, 1 and 4; no PTAG chunk, so
		/// both faces share one material.
		/// </summary>
		private static MeshInfo QuadAndTriangle() => Load(
			Chunk("LAYR", U2(0, 0), F4(0, 0, 0), S0("Body")),
			Chunk("PNTS", F4(0, 0, 0, 1, 0, 0, 1, 1, 0, 0, 1, 0, 0, 0, 1)),
			Chunk("POLS", Id("FACE"), U2(4, 0, 1, 2, 3), U2(3, 0, 1, 4)));

		/// <summary>
		/// Trim drops indentation and any carriage return, so the asserts do not depend on the line
		/// ending Exporter uses.
		/// </summary>
		private static string[] Lines(Stream x) => new StreamReader(x).ReadToEnd().Split('\n').Select(l => l.Trim()).ToArray();

		[Fact]
		public void MeshExportWritesVerticesFacesAndMaterials()
		{
			string[] lines = Lines(Exporter.Export(QuadAndTriangle(), 0));

			Assert.Equal("xof 0303txt 0032", lines[0]);
			Assert.Equal("5;", lines[2]);
			Assert.Equal("1.000000e+000;1.000000e+000;0.000000e+000;,", lines[5]);
			Assert.Equal("0.000000e+000;0.000000e+000;1.000000e+000;;", lines[7]);
			Assert.Equal(new[] { "2;", "4;0,1,2,3;,", "3;0,1,4;;", "MeshMaterialList {", "1;", "2;", "0,", "0;", "Material {" }, lines.Skip(8).Take(9));
		}

		[Fact]
		public void SceneExportNestsFramesUnderPivotsWithMatricesAndAnimationKeys()
		{
			string text = "LWSC\n3\n" +
				"LoadObjectLayer 1 Objects/box.lwo\nPivotPosition 0 0.5 0\nObjectMotion\nNumChannels 1\nChannel 1\n" + Envelope((0.5, 0)) +
				"AddNullObject Null\nParentItem 10000000\nObjectMotion\nNumChannels 3\nChannel 0\n" + Envelope((1, 0), (3, 1)) +
				"Channel 3\n" + Envelope((System.Math.PI / 2, 0)) + "Channel 6\n" + Envelope((2, 0)) +
				"AddLight\nHController 2\nPController 2\nLightMotion\nNumChannels 1\nChannel 1\n" + Envelope((4, 0));
			var asked = new List<string>();

			// The loader is called with the file name exactly as the scene wrote it, and the
			// export runs under a comma-decimal culture so the asserts prove the output ignores
			// the current culture.
			string[] lines = WithDecimalComma(() => Lines(Exporter.Export(Scene(text), name => { asked.Add(name); return QuadAndTriangle(); })));

			Assert.Equal(new[] { "Objects/box.lwo" }, asked);
			string[] frames = lines.Where(l => l.StartsWith("Frame ") || l.StartsWith("Mesh ")).ToArray();
			Assert.Equal(new[] { "Frame Root {", "Frame Item0 {", "Frame Item0_Pivot {", "Mesh Item0_Mesh_Layer0 {", "Frame Item1 {", "Frame Item2 {" }, frames);
			int pivot = System.Array.IndexOf(lines, "Frame Item0_Pivot {");
			Assert.True(pivot < System.Array.IndexOf(lines, "Frame Item1 {") && System.Array.IndexOf(lines, "Frame Item1 {") < System.Array.IndexOf(lines, "Frame Item2 {"));
			// The pivot frame moves by the negated PivotPosition (0, 0.5, 0), so the mesh turns
			// about its pivot.
			AssertMatrix(lines, "Item0_Pivot", 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, -0.5f, 0, 1);
			// Scale x 2, then heading 90 degrees about Y, then the position (1, 0, 0) at time 0.
			AssertMatrix(lines, "Item1", 0, 0, -2, 0, 0, 1, 0, 0, 1, 0, 0, 0, 1, 0, 0, 1);
			// The light's PController and HController are 2 and its Channel 1 is 4, giving a Y
			// translation of 4.
			AssertMatrix(lines, "Item2", 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 4, 0, 1);

			Assert.Contains("4096;", lines);
			int animation = System.Array.IndexOf(lines, "{ Item1 }");
			int translation = System.Array.IndexOf(lines, "2;", animation);
			// Keys of value 1 at time 0 and 3 at time 1 come out as time 0 value 1, time 2048
			// value 2 and time 4096 value 3.
			Assert.Equal(new[] { "3;", "0;3;1.000000e+000,0.000000e+000,0.000000e+000;;,", "2048;3;2.000000e+000,0.000000e+000,0.000000e+000;;,", "4096;3;3.000000e+000,0.000000e+000,0.000000e+000;;;" }, lines.Skip(translation + 1).Take(4));
			Assert.Contains("1.000000e+000;1.000000e+000;0.000000e+000;,", lines);
		}

		/// <summary>Runs the work in a culture whose decimal mark is a comma.</summary>
		private static T WithDecimalComma<T>(System.Func<T> work)
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				return work();
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		private static void AssertMatrix(string[] lines, string frame, params float[] expected)
		{
			int at = System.Array.IndexOf(lines, "Frame " + frame + " {");
			Assert.Equal("FrameTransformMatrix {", lines[at + 1]);
			// The matrix line ends in ";;", which TrimEnd removes before the 16 comma-separated
			// floats are parsed.
			float[] actual = lines[at + 2].TrimEnd(';').Split(',').Select(float.Parse).ToArray();
			Assert.Equal(expected, actual, (a, b) => System.Math.Abs(a - b) < 1e-5f);
		}
	}
}
