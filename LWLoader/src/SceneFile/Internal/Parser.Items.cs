using System;
using System.Globalization;

namespace LWLoader.SceneFile.Internal {
	internal sealed partial class Parser {
		/// <summary>
		/// Gives the item its place in load order, appends it and makes it the current item. The
		/// first item registers the item keywords, as InitObject does for the object keywords.
		/// </summary>
		private void InitItem(ItemInfo item) {
			item.ItemIndex = new ItemIndex(ItemCount);
			ItemList.Add(item);
			if (CurrentItem == null) {
				AddHandler(BlockHandlerType.Item);
			}
			CurrentItem = item;
		}
		private void InitFog() {
			Fog.Type = FogInfo.FogType.None;
			Fog.MinDistance = new VariableDouble(0);
			Fog.MaxDistance = new VariableDouble(1);
			Fog.MinAmount = new VariableDouble(0);
			Fog.MaxAmoumt = new VariableDouble(1);
			Fog.BackdropFog = false;
		}
		[BlockHandlerAttribute(BlockHandlerType.Default)]
		public void AddCamera(string[] tokens) {
			var cam = new CameraInfo();
			InitItem(cam);
			cam.ZoomFactor = new VariableDouble(3.2);
			cam.ResolutionMultiplier = 1;
			cam.PixelAspect = 1;
			cam.Antialiasing = CameraInfo.AntialiasingType.None;
			cam.MotionBlur = CameraInfo.MotionBlurOptions.None;
			cam.BlurLength = new VariableDouble(0.5);
			cam.DepthOfField = false;
			cam.FocalDistance = new VariableDouble(1);
			cam.LensFStop = new VariableDouble(4);
			if (CurrentCamera == null) {
				AddHandler(BlockHandlerType.Camera);
			}
			CurrentCamera = cam;
		}
		/// <summary>
		/// A bone belongs to the object loaded last; bone numbers in the file count within it.
		/// </summary>
		[BlockHandlerAttribute(BlockHandlerType.Default)]
		public void AddBone(string[] tokens) {
			var bone = new BoneInfo();
			InitItem(bone);
			bone.TargetObject = CurrentObject.ItemIndex;
			bone.FalloffType = CurrentBoneFalloffType;
			bone.Active = true;
			bone.RestLength = 1;
			bone.Strength = 1;
			bone.ScaleStrength = 1;
			if (CurrentBone == null) {
				AddHandler(BlockHandlerType.Bone);
			}
			CurrentBone = bone;
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void PivotPosition(string[] tokens) {
			CurrentItem.PivotPosition = new Double3(
				Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture),
				Convert.ToDouble(tokens[2], CultureInfo.InvariantCulture),
				Convert.ToDouble(tokens[3], CultureInfo.InvariantCulture)
			);
		}
	}
}
