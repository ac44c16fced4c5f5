/*
 * Loads small LWO2 byte streams and LWS texts built by the Lwo helpers and checks the resulting
 * MeshInfo and SceneInfo. The mesh test covers layers, points, polygons, tags, UV maps and
 * surfaces; the scene tests cover item order, parent and target links, bone numbering, motion
 * envelopes, lights, cameras and fog; others check that bad headers and a malformed envelope
 * throw.
 */
using System;
using System.Linq;
using LWLoader.ObjectFile;
using LWLoader.SceneFile;
using Xunit;
using static LWLoader.Tests.Lwo;

namespace LWLoader.Tests
{
	public class LoaderTests
	{
		[Fact]
		public void LoadMeshReadsLayerPolygonsTagsMapsAndSurface()
		{
			// PTAG gives polygon 0 tag 1 ("Red") and polygon 1 tag 0; the VMAP holds UVs only for
			// points 0 and 2.
			MeshInfo mesh = Load(
				Chunk("TAGS", S0("Default"), S0("Red")),
				Chunk("LAYR", U2(0, 0), F4(0, 0, 0), S0("Body")),
				Chunk("PNTS", F4(0, 0, 0, 1, 0, 0, 1, 1, 0, 0, 1, 0, 0, 0, 1)),
				Chunk("BBOX", F4(0, 0, 0, 1, 1, 1)),
				Chunk("POLS", Id("FACE"), U2(4, 0, 1, 2, 3), U2(3, 0, 1, 4)),
				Chunk("PTAG", Id("SURF"), U2(0, 1, 1, 0)),
				Chunk("VMAP", Id("TXUV"), U2(2), S0("UV"), U2(0), F4(0, 0), U2(2), F4(1, 1)),
				Chunk("SURF", S0("Red"), S0(""), Sub("COLR", F4(1, 0, 0), U2(0)), Sub("DIFF", F4(0.75f), U2(0))),
				Chunk("DESC", S0("A box")));

			Assert.Equal("A box", mesh.Description);
			Assert.Equal(new[] { "Default", "Red" }, mesh.TagList.Select(t => t.Name));
			LayerInfo layer = Assert.Single(mesh.LayerList);
			Assert.Equal("Body", layer.Name);
			// The LAYR chunk names no parent, which the loader records as -1.
			Assert.Equal(-1, layer.ParentLayerNo);
			Assert.Equal(5, layer.PointList.Length);
			Assert.Equal(new Double3(1, 1, 0), layer.PointList[2].Position);
			Assert.Equal(new Double3(1, 1, 1), layer.BoundingBoxMax);
			PolygonSetInfo set = Assert.Single(layer.PolygonSetList);
			Assert.Equal(PolygonSetInfo.PolygonSetType.Face, set.Type);
			Assert.Equal(new[] { 0, 1, 2, 3 }, set.PolygonList[0].PointIndexList);
			Assert.Equal(new[] { 0, 1, 4 }, set.PolygonList[1].PointIndexList);
			PolygonTagInfo tag = Assert.Single(set.PolygonTagList);
			Assert.Equal(PolygonTagInfo.PolygonTagType.Surface, tag.Type);
			Assert.Equal(new[] { (0, 1), (1, 0) }, tag.PolygonTagMapList.Select(m => (m.PolygonIndex, m.TagIndex)));
			ContinuousVMapInfo uv = Assert.Single(layer.ContinuousVMapList);
			// A TXUV map of dimension 2 is read as TextureUV, and the second entry keeps its point
			// index 2 rather than its position in the list.
			Assert.Equal((VMapInfo.VMapType.TextureUV, "UV", 2), (uv.Type, uv.Name, uv.Dimension));
			Assert.Equal(2, uv.PointList[1].PointIndex);
			Assert.Equal(new[] { 1.0, 1.0 }, uv.PointList[1].Values);
			SurfaceInfo surface = Assert.Single(mesh.SurfaceList);
			Assert.Equal("Red", surface.Name);
			Assert.Equal((1.0, 0.0, 0.0), (surface.Color.R.GetValue(0), surface.Color.G.GetValue(0), surface.Color.B.GetValue(0)));
			Assert.Equal(0.75, surface.Diffuse.GetValue(0));
		}

		[Fact]
		public void LoadSceneReadsItemsParentsMotionsLightAndFog()
		{
			// The object's Channel 0 envelope runs from 0 at time 0 to 2 at time 1; the second
			// bone's parent 40000000 names bone 0, and the null's parent and morph target 10000000
			// name object 0.
			SceneInfo scene = Scene(
				"LWSC\n3\n\nFirstFrame 1\nLastFrame 30\nFramesPerSecond 24\n\n" +
				"LoadObjectLayer 1 Objects/box.lwo\nPivotPosition 0 0.5 0\nObjectMotion\nNumChannels 1\nChannel 0\n" + Envelope((0, 0), (2, 1)) +
				"AddBone\nBoneName Root\nAddBone\nBoneName Tip\nParentItem 40000000\n" +
				"AddNullObject Null\nParentItem 10000000\nMorphTarget 10000000\n" +
				"AmbientColor 1 1 1\nAmbientIntensity 0.5\n" +
				"AddLight\nLightName Sun\nLightColor 1 0.5 0.25\nLightIntensity 0.8\nLightType 0\n" +
				"AddCamera\nCameraName Cam\nZoomFactor 2\nFogType 1\n");

			Assert.Equal((1, 30, 24.0), (scene.FirstFrame, scene.LastFrame, scene.FPS));
			Assert.Equal(FogInfo.FogType.Linear, scene.Fog.Type);
			Assert.Equal(0.5, scene.GlobalIllumination.AmbientIntensity.GetValue(0));
			ItemInfo[] items = scene.ItemList;
			Assert.Equal(new[] { typeof(MeshObjectInfo), typeof(BoneInfo), typeof(BoneInfo), typeof(NullObjectInfo), typeof(LightInfo), typeof(CameraInfo) }, items.Select(i => i.GetType()));
			// Every item kind shares one index sequence in load order, so the light is 4 and the
			// camera 5.
			Assert.Equal(Enumerable.Range(0, 6), items.Select(i => i.ItemIndex.Index));

			var mesh = (MeshObjectInfo)items[0];
			// "LoadObjectLayer 1" becomes LayerNo 0.
			Assert.Equal(("Objects/box.lwo", 0), (mesh.FileName.Name, mesh.LayerNo));
			Assert.Equal(new Double3(0, 0.5, 0), mesh.PivotPosition);
			// Linear keys 0 and 2 give 1 halfway; Channel 1 was never given, so it stays null.
			Assert.Equal(1.0, mesh.Channels[0].GetValue(0.5), 6);
			Assert.Null(mesh.Channels[1]);
			Assert.Equal(new[] { items[3].ItemIndex }, mesh.Children);
			Assert.True(items[3].ParentItemIndex == mesh.ItemIndex);
			Assert.True(((ObjectInfo)items[3]).MorphTarget == mesh.ItemIndex);
			// Equals(null) returns false instead of throwing.
			Assert.False(mesh.ItemIndex.Equals(null));

			var root = (BoneInfo)items[1];
			Assert.Equal("Root", root.Name);
			Assert.True(root.TargetObject == mesh.ItemIndex);
			Assert.False(root.ParentItemIndex.Valid);
			Assert.True(items[2].ParentItemIndex == root.ItemIndex);
			Assert.Equal(new[] { items[2].ItemIndex }, root.Children);

			var light = (LightInfo)items[4];
			// LightType 0 reads as Distant.
			Assert.Equal(("Sun", LightInfo.LightType.Distant), (light.Name, light.Type));
			Assert.Equal((1.0, 0.5, 0.25), (light.Color.R.GetValue(0), light.Color.G.GetValue(0), light.Color.B.GetValue(0)));
			Assert.Equal(0.8, light.Intensity.GetValue(0));
			var camera = (CameraInfo)items[5];
			Assert.Equal(("Cam", 2.0), (camera.Name, camera.ZoomFactor.GetValue(0)));
		}

		[Fact]
		public void WrongHeadersAreRejected()
		{
			// Each call changes one header: RIFF instead of FORM, LWOB instead of LWO2, scene
			// version 2 instead of 3, and LWMO instead of LWSC.
			byte[] body = Cat(Id("LWO2"), Chunk("PNTS", F4(0, 0, 0)));
			Assert.ThrowsAny<Exception>(() => ManagedLoader.LoadMesh(new System.IO.MemoryStream(Cat(Id("RIFF"), U4(body.Length), body)), System.Text.Encoding.ASCII));
			byte[] lwob = Cat(Id("LWOB"), Chunk("PNTS", F4(0, 0, 0)));
			Assert.ThrowsAny<Exception>(() => ManagedLoader.LoadMesh(new System.IO.MemoryStream(Cat(Id("FORM"), U4(lwob.Length), lwob)), System.Text.Encoding.ASCII));
			Assert.ThrowsAny<Exception>(() => Scene("LWSC\n2\nAddNullObject Null\n"));
			Assert.ThrowsAny<Exception>(() => Scene("LWMO\n3\n"));
		}

		[Fact]
		public void BoneNumbersCountWithinTheirObject()
		{
			// Items: 0 A, 1 and 2 bones of A, 3 B, 4 to 6 bones of B, 7 C; objects count
			// separately, so A is object 0 and B object 1.
			SceneInfo scene = Scene(
				"LWSC\n3\n" +
				"AddNullObject A\nAddBone\nAddBone\nParentItem 40000000\n" +
				"AddNullObject B\nAddBone\nAddBone\nParentItem 40000000\nAddBone\nParentItem 40010001\n" +
				"AddNullObject C\nParentItem 40010000\nTargetItem 40000001\n");

			ItemInfo[] items = scene.ItemList;
			Assert.True(items[2].ParentItemIndex == items[1].ItemIndex);
			// Under B, parent 40000000 resolves to B's bone 0 (item 4), not to A's, because a
			// bone's parent counts within the bone's own object.
			Assert.True(items[5].ParentItemIndex == items[4].ItemIndex);
			Assert.True(items[6].ParentItemIndex == items[5].ItemIndex);
			// A bone's TargetObject is the object loaded before it, here B at item 3.
			Assert.True(((BoneInfo)items[5]).TargetObject == items[3].ItemIndex);
			// An object names a bone together with the bone's object.
			Assert.True(items[7].ParentItemIndex == items[2].ItemIndex);
			// 40010000 is bone 1 of object A (item 2) and 40000001 is bone 0 of object B (item 4).
			Assert.True(items[7].RotationTarget == items[4].ItemIndex);
		}

		[Fact]
		public void EnvelopeWithMoreKeysThanSpansIsRejected()
		{
			byte[] key0 = Sub("KEY ", F4(0, 0)), key1 = Sub("KEY ", F4(1, 1)), span = Sub("SPAN", Id("LINE"));
			// Two keys but only one SPAN: the second key has no span after it, and the load
			// throws.
			Assert.ThrowsAny<Exception>(() => Load(Chunk("ENVL", U2(1), key0, span, key1)));
		}
	}
}
