/*
 * Feeds hand-built LWO2 chunks and EnvelopeInfo objects through the loader and evaluator. It
 * checks surface blocks, texture maps, gradients, glow and vertex colours, clips with modifiers,
 * skipping of IFF pad bytes, points read before the first layer header, and envelope values
 * between keys and beyond the ends.
 */
using System.Linq;
using LWLoader.ObjectFile;
using Xunit;
using static LWLoader.Tests.Lwo;

namespace LWLoader.Tests
{
	public class MeshLoadTests
	{
		[Fact]
		public void SurfaceKeepsBlocksTextureMapsGradientGlowAndVertexColors()
		{
			// Envelope 1 has value 3 at time 0 and 5 at time 1; only the SIZE subchunk refers to
			// it.
			MeshInfo mesh = Load(
				Chunk("ENVL", U2(1), Sub("KEY ", F4(0, 3)), Sub("SPAN", Id("LINE")), Sub("KEY ", F4(1, 5)), Sub("SPAN", Id("LINE"))),
				Chunk("SURF", S0("Skin"), S0(""),
					Sub("GLOW", U2(1), F4(0.5f), U2(0), F4(2), U2(0)),
					Sub("GVAL", F4(0.75f), U2(0)),
					Sub("VCOL", F4(0.5f), U2(0), Id("RGB "), S0("Paint")),
					Sub("BLOK", Sub("IMAP", S0("A"), Sub("CHAN", Id("COLR"))),
						Sub("TMAP", Sub("CNTR", F4(1, 2, 3), U2(0)), Sub("SIZE", F4(4, 5, 6), U2(1)), Sub("ROTA", F4(7, 8, 9), U2(0))),
						Sub("PROJ", U2(5)), Sub("AXIS", U2(2)), Sub("IMAG", U2(1))),
					Sub("BLOK", Sub("GRAD", S0("B"), Sub("CHAN", Id("COLR"))),
						Sub("PNAM", S0("Slope")), Sub("FKEY", F4(0, 0, 0, 0, 1, 1, 1, 1, 1, 1)), Sub("IKEY", U2(0, 1)))));

			SurfaceInfo surface = Assert.Single(mesh.SurfaceList);
			Assert.Equal(2, surface.BlockList.Length);
			// IMAP, CHAN COLR, PROJ 5, AXIS 2 and IMAG 1 give an image block on Color with UV
			// projection, axis Z and clip 1.
			var image = Assert.IsType<SurfaceInfo.ImageMapBlockInfo>(surface.BlockList[0]);
			Assert.Equal(SurfaceInfo.BlockInfo.ChannelType.Color, image.Channel);
			Assert.Equal((SurfaceInfo.ImageMapBlockInfo.ProjectionType.UV, SurfaceInfo.BlockInfo.AxisType.AxisZ, 1), (image.ProjectionMode, image.MajorAxis, image.TextureClipIndex));
			SurfaceInfo.TextureMapInfo map = image.TextureMap;
			// Size.X reads 4 at time 0.5, where the envelope's line from 3 to 5 also gives 4;
			// Rotatetion.Z is the third ROTA value, 9.
			Assert.Equal((1.0, 4.0, 5.0, 6.0, 9.0), (map.Center.X.GetValue(0), map.Size.X.GetValue(0.5), map.Size.Y.GetValue(0), map.Size.Z.GetValue(0), map.Rotatetion.Z.GetValue(0)));
			Assert.Null(map.Size.Y.Envelope);

			var gradient = Assert.IsType<SurfaceInfo.GraduationBlockInfo>(surface.BlockList[1]);
			Assert.Equal("Slope", gradient.ParameterName);
			// FKEY holds two keys of five floats (input, then four outputs): input 0 with zeros
			// and input 1 with ones. IKEY values 0 and 1 become Linear and Spline.
			Assert.Equal(new[] { 0.0, 1.0 }, gradient.KeyList.Select(k => k.Input));
			Assert.Equal(1.0, gradient.KeyList[1].Output.W);
			Assert.Equal(new[] { SurfaceInfo.GraduationBlockInfo.InterpolateType.Linear, SurfaceInfo.GraduationBlockInfo.InterpolateType.Spline }, gradient.InterpolateTypeList);

			// GLOW type 1 is ImageConvolution with size 2, and the intensity comes from GVAL
			// (0.75), not the 0.5 inside GLOW.
			Assert.Equal((SurfaceInfo.GlowInfo.GlowType.ImageConvolution, 2.0, 0.75), (surface.Glow.Type, surface.Glow.Size.GetValue(0), surface.Glow.Intensity.GetValue(0)));
			Assert.Equal(("RGB ", "Paint", 0.5), (surface.VertexColorMap.VMapType.Name, surface.VertexColorMap.VMapName, surface.VertexColorMap.Intensity.GetValue(0)));
		}

		[Fact]
		public void ClipsReachTheCallerAndPadBytesAreSkipped()
		{
			// XTRA declares 3 bytes but Chunk pads it to 4, so reading DESC afterwards proves the
			// pad byte was skipped; IFLT's data is odd-length too.
			MeshInfo mesh = Load(
				Chunk("XTRA", new byte[3]),
				Chunk("CLIP", U4(1), Sub("STIL", S0("skin.png")), Sub("NEGA", U2(1)),
					Sub("IFLT", S0("Blur"), U2(0), new byte[] { 7 }), Sub("GAMM", F4(2), U2(0))),
				Chunk("DESC", S0("after")));

			Assert.Equal("after", mesh.Description);
			var clip = Assert.IsType<StillClipInfo>(Assert.Single(mesh.ClipList));
			Assert.Equal(("skin.png", 1u), (clip.FileName.Name, clip.Index));
			Assert.Equal(3, clip.ModifierList.Length);
			Assert.True(Assert.IsType<ClipInfo.NegativeModifier>(clip.ModifierList[0]).Enabled);
			// The IFLT bytes after the server name and flags (here the single byte 7) are kept as
			// the plugin's Data.
			PluginInfo plugin = Assert.IsType<ClipInfo.PluginImageModifier>(clip.ModifierList[1]).ImagePlugin;
			Assert.Equal("Blur", plugin.ServerName);
			Assert.Equal(new byte[] { 7 }, plugin.Data);
			Assert.Equal(2.0, Assert.IsType<ClipInfo.GammaCorrectionModifier>(clip.ModifierList[2]).GammaCorrection.GetValue(0));
		}

		[Fact]
		public void PointsBeforeTheFirstLayerHeaderStayInThatLayer()
		{
			// PNTS comes before LAYR, yet the points and the polygon end up in the single layer
			// that LAYR names.
			MeshInfo mesh = Load(
				Chunk("PNTS", F4(0, 0, 0, 1, 0, 0, 0, 1, 0)),
				Chunk("LAYR", U2(0, 0), F4(0, 0, 0), S0("Main")),
				Chunk("POLS", Id("FACE"), U2(3, 0, 1, 2)));

			LayerInfo layer = Assert.Single(mesh.LayerList);
			Assert.Equal("Main", layer.Name);
			Assert.Equal(3, layer.PointList.Length);
			Assert.Single(layer.PolygonSetList[0].PolygonList);
		}

		[Fact]
		public void Bezier2EnvelopeEvaluatesBetweenKeys()
		{
			var envelope = new EnvelopeInfo();
			envelope.Keys = new[] { 0.0, 1.0, 2.0 }.Select(t => new EnvelopeInfo.KeyFrame { Time = t, Value = 4 * t, Shape = EnvelopeInfo.ShapeType.Bezier2 }).ToArray();

			// Keys lie on the line value = 4·time, so the Bezier2 curve gives 1 at time 0.25, to 3
			// places.
			Assert.Equal(1.0, envelope.GetValue(0.25), 3);
		}

		[Fact]
		public void EnvelopeEndsKeepTheirKeyValuesAndLinearBehaviorsFollowTheEndTangents()
		{
			var envelope = new EnvelopeInfo { PreBehaviors = EnvelopeInfo.Behavior.Linear, PostBehaviors = EnvelopeInfo.Behavior.Linear };
			envelope.Keys = new[] { new EnvelopeInfo.KeyFrame { Time = 0, Value = 1 }, new EnvelopeInfo.KeyFrame { Time = 2, Value = 5 } };

			// The end slopes are (5 − 1) / 2 = 2, so time −1 gives 1 − 2 = −1 and time 3 gives 5 +
			// 2 = 7.
			Assert.Equal((-1.0, 7.0), (envelope.GetValue(-1), envelope.GetValue(3)));
			envelope.PreBehaviors = envelope.PostBehaviors = EnvelopeInfo.Behavior.Reset;
			// At exactly the first and last key times, Reset behaviours still return the key
			// values 1 and 5.
			Assert.Equal((1.0, 5.0), (envelope.GetValue(0), envelope.GetValue(2)));
		}

		[Fact]
		public void TcbSpanAfterALineSpanLoads()
		{
			// Keys are value 0 at time 0 and 2 at time 1; a LINE span follows the first key and a
			// TCB span with three zero parameters follows the second.
			MeshInfo mesh = Load(Chunk("ENVL", U2(1), Sub("KEY ", F4(0, 0)), Sub("SPAN", Id("LINE")), Sub("KEY ", F4(1, 2)), Sub("SPAN", Id("TCB "), F4(0, 0, 0))));

			// Halfway between the keys the value is the straight-line midpoint 1, to 6 places.
			Assert.Equal(1.0, Assert.Single(mesh.EnvelopeList).GetValue(0.5), 6);
		}
	}
}
