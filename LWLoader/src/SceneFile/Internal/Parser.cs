/*
 * Reads a LightWave scene from a stream of named blocks and builds a SceneInfo from it. The
 * constructor finds handler methods by reflection through BlockHandlerAttribute and groups them by
 * category. AddHandler binds a whole category, keyed by method name, so a block whose name matches
 * a bound handler is sent to it. Handlers fill the scene-wide settings or whichever object, light,
 * bone or camera is current, and handlers that take a reader can consume the blocks that follow,
 * such as envelopes. Once the stream ends, Parse turns per-category indexes into scene-wide item
 * indexes and fills each item's child list, and GetSceneInfo packages the result.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace LWLoader.SceneFile.Internal {
	internal sealed partial class Parser {
		/// <summary>
		/// Marks a public instance handler method with the category it is bound under; the
		/// constructor groups methods by this value and AddHandler later binds a whole category at
		/// once.
		/// </summary>
		[AttributeUsage(AttributeTargets.Method)]
		private sealed class BlockHandlerAttribute : Attribute {
			/// <summary>
			/// Category read by the constructor when grouping; it becomes the key in
			/// HandlerMethodList.
			/// </summary>
			public readonly BlockHandlerType Type;

			public BlockHandlerAttribute(BlockHandlerType type) {
				this.Type = type;
			}
		}

		/// <summary>
		/// Handler categories. Parse binds the scene-wide ones before the main loop; the object and
		/// light categories are bound when InitObject or AddLight first runs.
		/// </summary>
		private enum BlockHandlerType {
			Default,
			Item,
			Object,
			Bone,
			Light,
			Camera,
			Plugin,
			Fog,
			Backdrop,
			Composition,
			ImageProcessing,
			GlobalIllumination
		}

		/// <summary>
		/// Signature for handlers that use only the tokens of their own block; AddHandler picks it
		/// for methods with a single parameter.
		/// </summary>
		internal delegate void BlockHandler(string[] tokens);

		/// <summary>
		/// Signature for handlers that also read following blocks from the same reader, as
		/// envelopes and skipped plugin sections need; AddHandler picks it when a method has more
		/// than one parameter.
		/// </summary>
		internal delegate void BlockHandlerEx(string[] tokens, IBlockReader reader);
		

		/// <summary>
		/// Frame settings start with these defaults and keep them when the scene has no matching
		/// keyword; GetSceneInfo copies them out as they stand.
		/// </summary>
		double   _FPS              = 30;
		int      _PreviewFirstFrame = 1;
		int      _PreviewLastFrame = 60;
		int      _PreviewFrameStep = 1;
		int      _FirstFrame       = 1;
		int      _LastFrame        = 60;
		int      _FrameStep        = 1;

		/// <summary>
		/// The item each category's handlers write to. A later item of the same kind replaces it,
		/// so keywords apply to the most recently added one. Null means none of that kind exists
		/// yet, which InitObject and AddLight use to bind their handlers only once.
		/// </summary>
		ItemInfo CurrentItem       = null;
		ObjectInfo CurrentObject   = null;
		BoneInfo CurrentBone       = null;
		LightInfo CurrentLight     = null;
		CameraInfo CurrentCamera   = null;

		/// <summary>
		/// Every item in creation order; Parse relies on this order to map per-category indexes,
		/// and a resolved ParentItemIndex.Index is used as a position in this list.
		/// </summary>
		ArrayList ItemList = new ArrayList();

		/// <summary>
		/// The object that each bone reference names, keyed by the referring item and field.
		/// </summary>
		Hashtable BoneObjectList = new Hashtable();

		/// <summary>
		/// Scene-wide settings that hold the defaults set by the Init methods in the constructor
		/// until their handlers overwrite them.
		/// </summary>
		BackdropInfo             Backdrop             = new BackdropInfo();
		CompositionInfo          Composition          = new CompositionInfo();
		FogInfo                  Fog                  = new FogInfo();
		ImageProcessingInfo      ImageProcessing      = new ImageProcessingInfo();
		GlobalIlluminationInfo   GlobalIllumination   = new GlobalIlluminationInfo();

		/// <summary>
		/// Handler methods grouped by category that are not bound yet; AddHandler removes a
		/// category once it binds it.
		/// </summary>
		Hashtable HandlerMethodList = new Hashtable();

		/// <summary>
		/// Falloff type used until a BoneFalloffType keyword sets it.
		/// </summary>
		public int CurrentBoneFalloffType = 3;

		/// <summary>
		/// Bound handlers keyed by method name, which is also the block name they answer, so
		/// renaming a handler method changes which keyword reaches it. Hashtable.Add throws if two
		/// handlers in bound categories share a name.
		/// </summary>
		Hashtable HandlerList = new Hashtable();

		public Parser() {
			// Only public instance methods are scanned, so a handler made private or static is
			// never registered. Methods are only grouped here; they become callable once AddHandler
			// runs for their category.
			MethodInfo[] list = typeof(Parser).GetMethods(BindingFlags.Public | BindingFlags.Instance);
			foreach (MethodInfo info in list) {
				if (Attribute.IsDefined(info, typeof(BlockHandlerAttribute))) {
					var attr = Attribute.GetCustomAttribute(info, typeof(BlockHandlerAttribute)) as BlockHandlerAttribute;
					// A category's list is created the first time one of its methods is seen.
					if (!HandlerMethodList.ContainsKey(attr.Type)) {
						HandlerMethodList.Add(attr.Type, new ArrayList());
					}
					(HandlerMethodList[attr.Type] as ArrayList).Add(info);
				}
			}

			// Defaults are set before any block is read, so keywords in the file overwrite them.
			InitFog();
			InitBackdrop();
			InitComposition();
			InitImageProcessing();
			InitGlobalIllumination();
		}
		/// <summary>
		/// Packages the parser's state into a SceneInfo. Call it after Parse, so that indexes are
		/// resolved and child lists filled. ItemList.ToArray builds a new array in creation order.
		/// </summary>
		public SceneInfo GetSceneInfo() {
			SceneInfo scene = new SceneInfo();
			scene.Backdrop = Backdrop;
			scene.Composition = Composition;
			scene.FirstFrame = _FirstFrame;
			scene.Fog = Fog;
			scene.FPS = _FPS;
			scene.FrameStep = _FrameStep;
			scene.GlobalIllumination = GlobalIllumination;
			scene.ImageProcessing = ImageProcessing;
			scene.ItemList = (ItemInfo[])ItemList.ToArray(typeof(ItemInfo));
			scene.LastFrame = _LastFrame;
			scene.PreviewFirstFrame = _PreviewFirstFrame;
			scene.PreviewFrameStep = _PreviewFrameStep;
			scene.PreviewLastFrame = _PreviewLastFrame;
			return scene;
		}
		/// <summary>
		/// Binds every method of a category to this instance, storing each delegate under the
		/// method's name. A method with more than one parameter becomes a BlockHandlerEx, any other
		/// a BlockHandler. If the category is already bound, or has no methods, nothing happens.
		/// </summary>
		private void AddHandler(BlockHandlerType type) {
			if (HandlerMethodList.ContainsKey(type)) {
                var list = HandlerMethodList[type] as ArrayList;
				foreach (MethodInfo info in list) {
					if (info.GetParameters().Length > 1) {
						HandlerList.Add(info.Name, Delegate.CreateDelegate(typeof(BlockHandlerEx), this, info.Name));
					} else {
						HandlerList.Add(info.Name, Delegate.CreateDelegate(typeof(BlockHandler), this, info.Name));
					}
				}
				// With the category removed, later calls for it do nothing, so Hashtable.Add never
				// meets the same names twice.
				HandlerMethodList.Remove(type);
			}
		}

		/// <summary>
		/// Number of items created so far; Parse uses it to size the child lists.
		/// </summary>
		public int ItemCount {
			get {
				return ItemList.Count;
			}
		}
		/// <summary>
		/// Sets object defaults, binds the object handlers the first time any object is created,
		/// and makes this object current so that the object keywords that follow apply to it.
		/// Callers run InitItem on it first.
		/// </summary>
		private void InitObject(ObjectInfo obj) {
			obj.ShadowOptions = ObjectInfo.ShadowOptionsType.Default;
			obj.MorphAmount = new VariableDouble(0);
			obj.MorphTarget = new ItemIndex();
			obj.MorphSurfaces = false;
			obj.MTSEMorphing = false;
			obj.DistanceDissolve = false;
			obj.MaxDissolveDistance = 0;
			obj.ObjectDissolve = new VariableDouble(0);
			obj.PolygonSize = new VariableDouble(0.0);
			obj.ExcludeLightList = new ItemIndex[0];
			if (CurrentObject == null) {
				AddHandler(BlockHandlerType.Object);
			}
			CurrentObject = obj;
		}
		/// <summary>
		/// Backdrop defaults, kept when the scene leaves these values out.
		/// </summary>
		private void InitBackdrop() {
			Backdrop.SolidBackdrop = true;
			Backdrop.ZenithColor = new Double3(0.0, 0.1569, 0.3137);
			Backdrop.SkyColor = new Double3(0.4706, 0.7059, 0.9412);
			Backdrop.GroundColor = new Double3(0.1961, 0.1569, 0.1176);
			Backdrop.NadirColor = new Double3(0.3922, 0.3137, 0.2353);
		}
		private void InitComposition() {
			Composition.ForegroundDissolve = new VariableDouble(0);
		}
		/// <summary>
		/// Image processing defaults, kept when the scene leaves these values out.
		/// </summary>
		private void InitImageProcessing() {
			ImageProcessing.DitherIntensity = 1;
			ImageProcessing.Saturation = new VariableDouble(1.0);
			ImageProcessing.GlowIntensity = new VariableDouble(0.5);
			ImageProcessing.GlowRadius = new VariableDouble(8);
		}
		private void InitGlobalIllumination() {
			GlobalIllumination.AmbientColor = new VariableColor();
			GlobalIllumination.AmbientIntensity = new VariableDouble(0.25);
		}
		/// <summary>
		/// Only "0" and "false", in any letter case, give false; any other text, such as "1" or
		/// "yes", gives true.
		/// </summary>
		private bool ParseBool(string boolean) {
			switch (boolean.ToLower()) {
				case "0":
				case "false":
					return false;
				default:
					return true;
			}
		}
		/// <summary>
		/// Reads the motion that follows a motion keyword: a NumChannels block giving the count,
		/// then for each channel a Channel block with its number and an Envelope block. Envelopes
		/// land in a nine-slot array by channel number, so slots whose number never appears stay
		/// null, and a repeated number keeps the later envelope. Any other block order throws.
		/// </summary>
		private void LoadMotion(ItemInfo item, IBlockReader reader) {
			DataBlock block = reader.ReadBlock();
			if (block.Name != "NumChannels") { throw new Exception("Motionデータが足りません"); }
			var list = new EnvelopeInfo[9];

			// With NumChannels 3, exactly six more blocks are read, a Channel and an Envelope for
			// each.
			int numChannels = Convert.ToInt32(block.Tokens[1]);
			for (int i = 0; i < numChannels; i++) {
				DataBlock channel = reader.ReadBlock();
				if (channel.Name != "Channel") { throw new Exception("Motionデータが足りません"); }
				int n = Convert.ToInt32(channel.Tokens[1]);
				// Channel numbers outside 0 to 8 would not fit the nine-slot array, so they throw.
				if (n < 0 || 8 < n) { throw new Exception("Channel番号が範囲外です"); }

				DataBlock envelope = reader.ReadBlock();
				if (envelope.Name != "Envelope") { throw new Exception("Motionデータが足りません"); }
				list[n] = LoadEnvelope(envelope);
			}

			item.Channels = list;
		}
		/// <summary>
		/// The value is either a constant on the same line or the text (envelope), in which case
		/// the next block is read as its envelope and the constant part is 0. Invariant culture
		/// means "0.5" reads as one half whatever the system locale.
		/// </summary>
		private VariableDouble LoadVariableDouble(string[] tokens, IBlockReader reader) {
			if (tokens[1] == "(envelope)") {
				return new VariableDouble(0, LoadEnvelope(reader.ReadBlock()));
			} else {
				return new VariableDouble(Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture));
			}
		}
		/// <summary>
		/// The envelope form reads three consecutive blocks, one envelope per component in order,
		/// with constants of 0.
		/// </summary>
		private VariableColor LoadVariableColor(string[] tokens, IBlockReader reader) {
			if (tokens[1] == "(envelope)") {
				EnvelopeInfo[] list = new EnvelopeInfo[3];
				for (int i = 0; i < 3; i++) {
					list[i] = LoadEnvelope(reader.ReadBlock());
				}
				return new VariableColor(0.0, 0.0, 0.0, list[0], list[1], list[2]);
			} else {
				// The constant form sits entirely on its own line and consumes nothing more.
				return new VariableColor(Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture), Convert.ToDouble(tokens[2], CultureInfo.InvariantCulture), Convert.ToDouble(tokens[3], CultureInfo.InvariantCulture));
			}
		}
		/// <summary>
		/// Builds an envelope from a block whose first child holds the key count in Tokens[0] and
		/// whose later children are Key and Behaviors lines. The count is only checked against the
		/// number of children: a count of 2 needs at least 3 children, but every Key child found is
		/// kept whatever the count. Children with other names are ignored.
		/// </summary>
		private EnvelopeInfo LoadEnvelope(DataBlock block) {
			int n = Convert.ToInt32(block.Children[0].Tokens[0]);
			if (block.Children.Count < (n + 1)) {
				throw new Exception("Envelopeデータが足りません");
			}
			var keyList = new ArrayList();
			var envelope = new EnvelopeInfo();
			// Both behaviours stay Constant unless a Behaviors child sets them.
			envelope.PreBehaviors = EnvelopeInfo.Behavior.Constant;
			envelope.PostBehaviors = EnvelopeInfo.Behavior.Constant;
			for (int i = 1; i < block.Children.Count; i++) {
				string[] tokens = block.Children[i].Tokens;
				switch (block.Children[i].Name) {
					case "Key":
						// A Key line needs ten tokens: Tokens[1] is the value, Tokens[2] the time,
						// Tokens[3] the shape number and Tokens[4] to Tokens[9] the six
						// parameters.
						if (tokens.Length < 10) {
							throw new Exception("Envelopeデータが足りません");
						}
						EnvelopeInfo.KeyFrame key = new EnvelopeInfo.KeyFrame();
						key.Value = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
						key.Time = Convert.ToDouble(tokens[2], CultureInfo.InvariantCulture);
						key.Shape = (EnvelopeInfo.ShapeType)Convert.ToInt32(tokens[3]);
						key.Param0 = Convert.ToDouble(tokens[4], CultureInfo.InvariantCulture);
						key.Param1 = Convert.ToDouble(tokens[5], CultureInfo.InvariantCulture);
						key.Param2 = Convert.ToDouble(tokens[6], CultureInfo.InvariantCulture);
						key.Param3 = Convert.ToDouble(tokens[7], CultureInfo.InvariantCulture);
						key.Param4 = Convert.ToDouble(tokens[8], CultureInfo.InvariantCulture);
						key.Param5 = Convert.ToDouble(tokens[9], CultureInfo.InvariantCulture);
						keyList.Add(key);
						break;
					case "Behaviors":
						if (tokens.Length < 3) {
							throw new Exception("Envelopeデータが足りません");
						}
						envelope.PreBehaviors = (EnvelopeInfo.Behavior)Convert.ToInt32(tokens[1]);
						envelope.PostBehaviors = (EnvelopeInfo.Behavior)Convert.ToInt32(tokens[2]);
						break;
				}
			}
			// Tangents are computed pair by pair once all keys are read, because each pair can
			// look at the key before and the key after it; an envelope with fewer than two keys
			// gets no tangent pass.
			envelope.Keys = (EnvelopeInfo.KeyFrame[])keyList.ToArray(typeof(EnvelopeInfo.KeyFrame));
			for (int i = 0; i < envelope.Keys.Length - 1; i++) {
				MakeTangent(envelope.Keys, i);
			}
			return envelope;
		}
		/// <summary>
		/// Computes the tangents between keys i and i+1, chosen by the shape of the later key: the
		/// outgoing tangent goes into key i's Param4 and the incoming one into key i+1's Param3.
		/// Over all pairs, each key's Param4 comes from the pair starting at it and its Param3 from
		/// the pair ending at it. The first key's Param3 and the last key's Param4 keep their
		/// parsed values, as do both for shapes other than TCB, Line and Step.
		/// </summary>
		private void MakeTangent(EnvelopeInfo.KeyFrame[] keys, int i) {
			int len = keys.Length;
			EnvelopeInfo.KeyFrame key0 = keys[i];
			EnvelopeInfo.KeyFrame key1 = keys[i + 1];
			switch (key1.Shape) {
				case EnvelopeInfo.ShapeType.TCB:
					// The first three parameters of each key form the triple passed to
					// CalcTCBParam; the later key's second parameter is negated for its incoming
					// tangent.
					var tcb0 = new double[3] { key0.Param0, key0.Param1, key0.Param2 };
					var tcb1 = new double[3] { key1.Param0, -key1.Param1, key1.Param2 };
					double h0;
					// Only the first key has no key before it, so it uses the one-sided form: with
					// values 0 and 10 and all three parameters 0, h0 is 10 × 1 × 1 = 10.
					if (i > 0) {
						h0 = CalcTCBParam(tcb0, keys[i-1], key0, key1);
					} else {
						h0 = (key1.Value - key0.Value) * (1 - tcb0[0]) * (1 + tcb0[1] * tcb0[2]);
					}
					double h1;
					// The last pair has no key after it and uses the same one-sided form with the
					// later key's triple.
					if (i + 2 < len) {
						h1 = CalcTCBParam(tcb1, key0, key1, keys[i+2]);
					} else {
						h1 = (key1.Value - key0.Value) * (1 - tcb1[0]) * (1 + tcb1[1] * tcb1[2]);
					}
					key0.Param4 = h0;
					key1.Param3 = h1;
					break;
				case EnvelopeInfo.ShapeType.Line:
				case EnvelopeInfo.ShapeType.Step:
					// Both tangents start as the value difference and are scaled by how the
					// neighbouring span compares with this one. With times 0, 1, 3 and values 0,
					// 10, 20, the pair at i = 1 has delta 2 and difference 10, so key 1's Param4
					// becomes 10 × (3 − 0) / 2 = 15; key 2 has no later key, so its Param3 stays
					// 10.
					double delta = key1.Time - key0.Time;
					key0.Param4 = key1.Value - key0.Value;
					key1.Param3 = key1.Value - key0.Value;
					if (i > 0) {
						key0.Param4 *= (key1.Time - keys[i-1].Time) / delta;
					}
					if (i + 2 < len) {
						key1.Param3 *= (keys[i+2].Time - key0.Time) / delta;
					}
					break;
			}
			// Writing both keys back keeps the updated tangents in the array whether KeyFrame is a
			// value type or a reference type.
			keys[i] = key0;
			keys[i + 1] = key1;
		}

		/// <summary>
		/// Weights the two spans around keys[1]: a scales the incoming span and b the outgoing one.
		/// With the triple all 0, a and b are both 1, so for values 0, 10, 30 the result is 10 + 20
		/// = 30.
		/// </summary>
		private double CalcTCBParam(double[] tcb, params EnvelopeInfo.KeyFrame[] keys) {
			double a = (1 - tcb[0]) * (1 + tcb[1]) * (1 + tcb[2]);
			double b = (1 - tcb[0]) * (1 - tcb[1]) * (1 - tcb[2]);
			return a * (keys[1].Value - keys[0].Value) + b * (keys[2].Value - keys[1].Value);
		}

		/// <summary>
		/// Frame numbers are read with int.Parse under the current culture; the rate below uses
		/// invariant culture.
		/// </summary>
		[BlockHandlerAttribute(BlockHandlerType.Default)]
		public void FirstFrame(string[] tokens) {
			_FirstFrame = int.Parse(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Default)]
		public void LastFrame(string[] tokens) {
			_LastFrame = int.Parse(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Default)]
		public void FrameStep(string[] tokens) {
			_FrameStep = int.Parse(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Default)]
		public void PreviewFirstFrame(string[] tokens) {
			_PreviewFirstFrame = int.Parse(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Default)]
		public void PreviewLastFrame(string[] tokens) {
			_PreviewLastFrame = int.Parse(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Default)]
		public void PreviewFrameStep(string[] tokens) {
			_PreviewFrameStep = int.Parse(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Default)]
		public void FramesPerSecond(string[] tokens) {
			_FPS = double.Parse(tokens[1], CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// A null object gets item and object defaults but no file name.
		/// </summary>
		[BlockHandlerAttribute(BlockHandlerType.Default)]
		public void AddNullObject(string[] tokens) {
			NullObjectInfo obj = new NullObjectInfo();
			InitItem(obj);
			InitObject(obj);
		}
		[BlockHandlerAttribute(BlockHandlerType.Default)]
		public void LoadObjectLayer(string[] tokens) {
			var obj = new MeshObjectInfo();
			InitItem(obj);
			obj.FileName = new FileName(tokens[2]);
			obj.LayerNo = int.Parse(tokens[1]) - 1;
			InitObject(obj);
		}
		[BlockHandlerAttribute(BlockHandlerType.Default)]
		public void AddLight(string[] tokens) {
			var lit = new LightInfo();
			InitItem(lit);
			lit.Color = new VariableColor();
			lit.Intensity = new VariableDouble(1);
			lit.Type = LightInfo.LightType.Point;
			lit.ConeAngle = new VariableDouble(30);
			lit.EdgeAngle = new VariableDouble(5);
			lit.Quality = 4;
			lit.FalloffType = LightInfo.LightFallOffType.Off;
			lit.Range = new VariableDouble(1);
			lit.ShadowType = LightInfo.LightShadowType.Off;
			lit.ShadowMapAngle = new VariableDouble(0);
			lit.AffectSpecular = true;
			lit.AffectCaustics = false;
			lit.AffectOpenGL = true;
			if (CurrentLight == null) {
				AddHandler(BlockHandlerType.Light);
			}
			CurrentLight = lit;
		}
		[BlockHandlerAttribute(BlockHandlerType.Default)]
		public void BoneFalloffType(string[] tokens) {
			CurrentBoneFalloffType = Convert.ToInt32(tokens[1]);
		}
		/// <summary>
		/// Item keywords write to CurrentItem, so they apply to the item created last. The three
		/// angles arrive in degrees and are stored in radians: 90 becomes π/2, about 1.5708.
		/// </summary>
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void PivotRotation(string[] tokens) {
			Double3 rotation = new Double3(
				Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture),
				Convert.ToDouble(tokens[2], CultureInfo.InvariantCulture),
				Convert.ToDouble(tokens[3], CultureInfo.InvariantCulture)
			);
			CurrentItem.PivotRotation = (Math.PI / 180.0) * rotation;
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void ParentItem(string[] tokens) {
			// The parent is given in hexadecimal. NativeItemIndexInfo yields the index and a
			// BoneTargetObjectIndex, which is stored so that Parse can find the owning object when
			// the index turns out to be a bone index.
			var parent = new NativeItemIndexInfo(Convert.ToInt32(tokens[1], 16));
			CurrentItem.ParentItemIndex = parent.Index;
			// The key is built with nameof, so it matches the field name that Parse reads by
			// reflection only while the member keeps that name and stays a field.
			BoneObjectList[(CurrentItem, nameof(ItemInfo.ParentItemIndex))] = parent.BoneTargetObjectIndex;
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void TargetItem(string[] tokens) {
			var target = new NativeItemIndexInfo(Convert.ToInt32(tokens[1], 16));
			CurrentItem.RotationTarget = target.Index;
			BoneObjectList[(CurrentItem, nameof(ItemInfo.RotationTarget))] = target.BoneTargetObjectIndex;
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void HController(string[] tokens) {
			CurrentItem.HeadController = (ItemInfo.RotationControllerType)Convert.ToInt32(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void PController(string[] tokens) {
			CurrentItem.PitchController = (ItemInfo.RotationControllerType)Convert.ToInt32(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void BController(string[] tokens) {
			CurrentItem.BankController = (ItemInfo.RotationControllerType)Convert.ToInt32(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void HJointStiffness(string[] tokens) {
			// HJointStiffness sets X, PJointStiffness sets Y and BJointStiffness sets Z.
			CurrentItem.JointStiffness.X = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void PJointStiffness(string[] tokens) {
			CurrentItem.JointStiffness.Y = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void BJointStiffness(string[] tokens) {
			CurrentItem.JointStiffness.Z = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void PathAlignLookAhead(string[] tokens) {
			CurrentItem.PathAlignLookAhead = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void FullTimeIK(string[] tokens) {
			CurrentItem.FullTimeIK = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void GoalStrength(string[] tokens) {
			CurrentItem.GoalStrength = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void MatchGoalOrientation(string[] tokens) {
			CurrentItem.MatchGoalOrientation = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void KeepGoalWithinReach(string[] tokens) {
			CurrentItem.KeepGoalWithinReach = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void IKAnchor(string[] tokens) {
			CurrentItem.IKAnchor = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void SchematicPosition(string[] tokens) {
			// do nothing
		}
		[BlockHandlerAttribute(BlockHandlerType.Item)]
		public void LockedChannels(string[] tokens) {
			// do nothing
		}

		[BlockHandlerAttribute(BlockHandlerType.Object)]
		public void ExcludeLight(string[] tokens) {
			// Each ExcludeLight keyword appends one hexadecimal light reference and keeps earlier
			// entries in order, so two entries become a new array of three; Parse later resolves
			// each entry in place.
			var list = new ItemIndex[CurrentObject.ExcludeLightList.Length + 1];
			Array.Copy(CurrentObject.ExcludeLightList, list, CurrentObject.ExcludeLightList.Length);
			list[CurrentObject.ExcludeLightList.Length] = new NativeItemIndexInfo(Convert.ToUInt32(tokens[1], 16)).Index;
			CurrentObject.ExcludeLightList = list;
		}
		[BlockHandlerAttribute(BlockHandlerType.Object)]
		public void ObjectMotion(string[] tokens, IBlockReader reader) {
			// Motion data follows as separate blocks, so this handler takes the reader.
			LoadMotion(CurrentObject, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Object)]
		public void ShadowOptions(string[] tokens) {
			CurrentObject.ShadowOptions = (ObjectInfo.ShadowOptionsType)Convert.ToInt32(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Object)]
		public void MorphAmount(string[] tokens, IBlockReader reader) {
			CurrentObject.MorphAmount = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Object)]
		public void MorphTarget(string[] tokens) {
			CurrentObject.MorphTarget = new NativeItemIndexInfo(Convert.ToInt32(tokens[1], 16)).Index;
		}
		[BlockHandlerAttribute(BlockHandlerType.Object)]
		public void MorphSurfaces(string[] tokens) {
			CurrentObject.MorphSurfaces = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Object)]
		public void MTSEMorphing(string[] tokens) {
			CurrentObject.MTSEMorphing = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Object)]
		public void ObjectDissolve(string[] tokens, IBlockReader reader) {
			CurrentObject.ObjectDissolve = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Object)]
		public void DistanceDissolve(string[] tokens) {
			CurrentObject.DistanceDissolve = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Object)]
		public void MaxDissolveDistance(string[] tokens) {
			CurrentObject.MaxDissolveDistance = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Object)]
		public void PolygonSize(string[] tokens, IBlockReader reader) {
			CurrentObject.PolygonSize = LoadVariableDouble(tokens, reader);
		}

		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneName(string[] tokens) {
			// Bone keywords write to CurrentBone, the bone made current most recently.
			CurrentBone.Name = tokens[1];
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneMotion(string[] tokens, IBlockReader reader) {
			LoadMotion(CurrentBone, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneActive(string[] tokens) {
			CurrentBone.Active = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneRestDirection(string[] tokens) {
			Double3 rest = new Double3(
				Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture),
				Convert.ToDouble(tokens[2], CultureInfo.InvariantCulture),
				Convert.ToDouble(tokens[3], CultureInfo.InvariantCulture)
			);
			// Degrees to radians, as in PivotRotation.
			CurrentBone.RestDirection = (Math.PI / 180.0) * rest;
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneWeightMapName(string[] tokens) {
			CurrentBone.WeightMapName = tokens[1];
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneWeightMapOnly(string[] tokens) {
			CurrentBone.WeightMapOnly = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneNormalization(string[] tokens) {
			CurrentBone.Normalization = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneRestLength(string[] tokens) {
			CurrentBone.RestLength = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void ScaleBoneStrength(string[] tokens) {
			CurrentBone.ScaleStrength = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneStrength(string[] tokens) {
			CurrentBone.Strength = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneLimitedRange(string[] tokens) {
			CurrentBone.LimitedRange = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneMinRange(string[] tokens) {
			// BoneMinRange fills Range.X and BoneMaxRange fills Range.Y.
			CurrentBone.Range.X = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneMaxRange(string[] tokens) {
			CurrentBone.Range.Y = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneJointComp(string[] tokens) {
			CurrentBone.JointComp = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneJointCompParent(string[] tokens) {
			CurrentBone.JointCompParent = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneMuscleFlex(string[] tokens) {
			CurrentBone.MuscleFlex = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Bone)]
		public void BoneMuscleFlexParent(string[] tokens) {
			CurrentBone.MuscleFlexParent = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Light)]
		public void LightName(string[] tokens) {
			// Light keywords apply to the light that AddLight made current.
			CurrentLight.Name = tokens[1];
		}
		[BlockHandlerAttribute(BlockHandlerType.Light)]
		public void LightMotion(string[] tokens, IBlockReader reader) {
			LoadMotion(CurrentLight, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Light)]
		public void LightColor(string[] tokens, IBlockReader reader) {
			// Colour and intensity take either a constant or an envelope in the blocks that
			// follow.
			CurrentLight.Color = LoadVariableColor(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Light)]
		public void LightIntensity(string[] tokens, IBlockReader reader) {
			CurrentLight.Intensity = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Light)]
		public void LightType(string[] tokens) {
			CurrentLight.Type = (LightInfo.LightType)Convert.ToInt32(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Light)]
		public void LightConeAngle(string[] tokens, IBlockReader reader) {
			CurrentLight.ConeAngle = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Light)]
		public void LightEdgeAngle(string[] tokens, IBlockReader reader) {
			CurrentLight.EdgeAngle = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Light)]
		public void LightFalloffType(string[] tokens) {
			CurrentLight.FalloffType = (LightInfo.LightFallOffType)Convert.ToInt32(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Light)]
		public void LightRange(string[] tokens, IBlockReader reader) {
			CurrentLight.Range = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Light)]
		public void ShadowType(string[] tokens) {
			CurrentLight.ShadowType = (LightInfo.LightShadowType)Convert.ToInt32(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Light)]
		public void ShadowMapAngle(string[] tokens, IBlockReader reader) {
			CurrentLight.ShadowMapAngle = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Light)]
		public void AffectDiffuse(string[] tokens) {
			CurrentLight.AffectDiffuse = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Light)]
		public void AffectSpecular(string[] tokens) {
			CurrentLight.AffectSpecular = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Light)]
		public void AffectCaustics(string[] tokens) {
			CurrentLight.AffectCaustics = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Light)]
		public void AffectOpenGL(string[] tokens) {
			CurrentLight.AffectOpenGL = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Camera)]
		public void CameraName(string[] tokens) {
			CurrentCamera.Name = tokens[1];
		}
		[BlockHandlerAttribute(BlockHandlerType.Camera)]
		public void CameraMotion(string[] tokens, IBlockReader reader) {
			LoadMotion(CurrentCamera, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Camera)]
		public void ZoomFactor(string[] tokens, IBlockReader reader) {
			CurrentCamera.ZoomFactor = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Camera)]
		public void ResolutionMultiplier(string[] tokens) {
			CurrentCamera.ResolutionMultiplier = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Camera)]
		public void PixelAspect(string[] tokens) {
			CurrentCamera.PixelAspect = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Camera)]
		public void MaskPosition(string[] tokens) {
			// The four integers are read as left, top, right and bottom, so 0 0 640 480 gives a
			// 640 by 480 rectangle at the origin.
			CurrentCamera.MaskPosition = Rectangle.FromLTRB(
				Convert.ToInt32(tokens[1]),
				Convert.ToInt32(tokens[2]),
				Convert.ToInt32(tokens[3]),
				Convert.ToInt32(tokens[4])
			);
		}
		[BlockHandlerAttribute(BlockHandlerType.Camera)]
		public void ApertureHeight(string[] tokens) {
			CurrentCamera.ApertureHeight = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Camera)]
		public void Antialiasing(string[] tokens) {
			CurrentCamera.Antialiasing = (CameraInfo.AntialiasingType)Convert.ToInt32(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Camera)]
		public void AdaptiveSampling(string[] tokens) {
			CurrentCamera.AdaptiveSampling = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Camera)]
		public void AdaptiveThreshold(string[] tokens) {
			CurrentCamera.AdaptiveThreshold = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
		}
		[BlockHandlerAttribute(BlockHandlerType.Camera)]
		public void MotionBlur(string[] tokens) {
			CurrentCamera.MotionBlur = (CameraInfo.MotionBlurOptions)Convert.ToInt32(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Camera)]
		public void BlurLength(string[] tokens, IBlockReader reader) {
			CurrentCamera.BlurLength = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Camera)]
		public void DepthOfField(string[] tokens) {
			CurrentCamera.DepthOfField = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Camera)]
		public void FocalDistance(string[] tokens, IBlockReader reader) {
			CurrentCamera.FocalDistance = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Camera)]
		public void LensFStop(string[] tokens, IBlockReader reader) {
			CurrentCamera.LensFStop = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Fog)]
		public void FogType(string[] tokens) {
			Fog.Type = (FogInfo.FogType)Convert.ToInt32(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Fog)]
		public void FogMinDist(string[] tokens, IBlockReader reader) {
			// Both the short and the long keyword are accepted; the short form forwards to the
			// long one.
			FogMinDistance(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Fog)]
		public void FogMinDistance(string[] tokens, IBlockReader reader) {
			Fog.MinDistance = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Fog)]
		public void FogMaxDist(string[] tokens, IBlockReader reader) {
			FogMaxDistance(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Fog)]
		public void FogMaxDistance(string[] tokens, IBlockReader reader) {
			Fog.MaxDistance = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Fog)]
		public void FogMinAmount(string[] tokens, IBlockReader reader) {
			Fog.MinAmount = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Fog)]
		public void FogMaxAmount(string[] tokens, IBlockReader reader) {
			Fog.MaxAmoumt = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Fog)]
		public void BackdropFog(string[] tokens) {
			Fog.BackdropFog = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Backdrop)]
		public void SolidBackdrop(string[] tokens) {
			Backdrop.SolidBackdrop = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Composition)]
		public void FGDissolve(string[] tokens, IBlockReader reader) {
			Composition.ForegroundDissolve = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.Composition)]
		public void FGFaderAlphaMode(string[] tokens) {
			Composition.ForegroundFaderAlpha = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Composition)]
		public void ForegroundKey(string[] tokens) {
			Composition.ForegroundKey = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.Composition)]
		public void BGImage(string[] tokens) {
			// do nothing
		}
		[BlockHandlerAttribute(BlockHandlerType.Composition)]
		public void FGImage(string[] tokens) {
			// do nothing
		}
		[BlockHandlerAttribute(BlockHandlerType.Composition)]
		public void FGAlphaImage(string[] tokens) {
			// do nothing
		}
		[BlockHandlerAttribute(BlockHandlerType.Plugin)]
		public void Plugin(string[] tokens, IBlockReader reader) {
			// 取り敢えずプラグインセクションは無視
			DataBlock b;
			// Blocks are read and dropped up to and including EndPlugin. If the stream ends first,
			// the EndOfStreamException reaches Parse and ends parsing there.
			do {
				b = reader.ReadBlock();
			} while (b.Name != "EndPlugin");
		}
		[BlockHandlerAttribute(BlockHandlerType.ImageProcessing)]
		public void DitherIntensity(string[] tokens) {
			ImageProcessing.DitherIntensity = Convert.ToInt32(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.ImageProcessing)]
		public void AnimatedDither(string[] tokens) {
			ImageProcessing.AnimatedDither = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.ImageProcessing)]
		public void Saturation(string[] tokens, IBlockReader reader) {
			ImageProcessing.Saturation = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.ImageProcessing)]
		public void GlowEffect(string[] tokens) {
			ImageProcessing.GlowEffect = ParseBool(tokens[1]);
		}
		[BlockHandlerAttribute(BlockHandlerType.ImageProcessing)]
		public void GlowIntensity(string[] tokens, IBlockReader reader) {
			ImageProcessing.GlowIntensity = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.ImageProcessing)]
		public void GlowRadius(string[] tokens, IBlockReader reader) {
			ImageProcessing.GlowRadius = LoadVariableDouble(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.GlobalIllumination)]
		public void AmbientColor(string[] tokens, IBlockReader reader) {
			GlobalIllumination.AmbientColor = LoadVariableColor(tokens, reader);
		}
		[BlockHandlerAttribute(BlockHandlerType.GlobalIllumination)]
		public void AmbientIntensity(string[] tokens, IBlockReader reader) {
			GlobalIllumination.AmbientIntensity = LoadVariableDouble(tokens, reader);
		}

		/// <summary>
		/// Reads the whole stream, then resolves indexes and builds child lists. The first two
		/// blocks must be LWSC and 3, or it throws before any handler runs.
		/// </summary>
		public void Parse(IBlockReader reader) {
			DataBlock block;

			try {
				block = reader.ReadBlock();
				if (block.Name != "LWSC") {
					throw new Exception("LightWave シーンファイルではありません");
				}
				block = reader.ReadBlock();
				if (block.Name != "3") {
					throw new Exception("このバージョンの LightWave シーンファイルには対応していません");
				}

				// Scene-wide categories are bound now. The object and light categories wait until
				// the first such item is created, so their keywords are skipped before that point.
				AddHandler(BlockHandlerType.Default);
				AddHandler(BlockHandlerType.Backdrop);
				AddHandler(BlockHandlerType.Composition);
				AddHandler(BlockHandlerType.Fog);
				AddHandler(BlockHandlerType.GlobalIllumination);
				AddHandler(BlockHandlerType.ImageProcessing);
				AddHandler(BlockHandlerType.Plugin);

				// The loop has no exit of its own: it ends when ReadBlock throws
				// EndOfStreamException, which the catch below swallows. Blocks whose name has no
				// bound handler are skipped, and an Ex handler may consume the blocks after its
				// own.
				for (;;) {
					block = reader.ReadBlock();
					if (HandlerList.Contains(block.Name)) {
						var action = HandlerList[block.Name];
						if (action is BlockHandler) {
							var handler = (BlockHandler)action;
							handler(block.Tokens);
						} else if (action is BlockHandlerEx) {
							var handler = (BlockHandlerEx)action;
							handler(block.Tokens, reader);
						}
					}
				}
			} catch (System.IO.EndOfStreamException) {
				// おしまい
			}
			// Per-category lists of global item indexes in creation order, so position n in a list
			// holds the n-th item of that kind; bones are also grouped by the index of their
			// target object.
			var objectList = new ArrayList();
			var boneList = new Hashtable();
			var cameraList = new ArrayList();
			var lightList = new ArrayList();
			foreach (ItemInfo item in ItemList) {
				if (item is ObjectInfo) {
					objectList.Add(item.ItemIndex);
				} else if (item is BoneInfo) {
					var bone = item as BoneInfo;
					if (!boneList.ContainsKey(bone.TargetObject.Index)) {
						boneList.Add(bone.TargetObject.Index, new ArrayList());
					}
					(boneList[bone.TargetObject.Index] as ArrayList).Add(item.ItemIndex);
				} else if (item is CameraInfo) {
					cameraList.Add(item.ItemIndex);
				} else if (item is LightInfo) {
					lightList.Add(item.ItemIndex);
				}
			}
			// リンク解決
			foreach (ItemInfo item in ItemList) {
				// Each public field of type ItemIndex or ItemIndex[] is rewritten from a
				// per-category index to a global one; values kept in properties are not visited.
				var fields = item.GetType().GetFields();
				foreach (FieldInfo field in fields) {
					if (field.FieldType == typeof(ItemIndex)) {
						ItemIndex index = (ItemIndex)field.GetValue(item);
						ItemIndex value;
						// AllIndex is already global and kept as it is; every other type takes the
						// entry at index.Index from its list, so ObjectIndex 1 becomes the
						// ItemIndex of the second object created. An index past the end of its
						// list throws.
						switch (index.Type) {
							case ItemIndex.IndexType.AllIndex:
								value = index;
								break;
							case ItemIndex.IndexType.ObjectIndex:
								value = (ItemIndex)objectList[index.Index];
								break;
							case ItemIndex.IndexType.BoneIndex:
								// A bone number is looked up among the bones of one object: a
								// bone's own target object, or the object that another item's
								// reference names.
								var bone = item as BoneInfo;
								var owner = bone != null ? bone.TargetObject : (ItemIndex)objectList[((ItemIndex)BoneObjectList[(item, field.Name)]).Index];
                                var bones = boneList[owner.Index] as ArrayList;
								value = (ItemIndex)bones[index.Index];
								break;
							case ItemIndex.IndexType.CameraIndex:
								value = (ItemIndex)cameraList[index.Index];
								break;
							case ItemIndex.IndexType.LightIndex:
								value = (ItemIndex)lightList[index.Index];
								break;
							default:
								throw new Exception("未知のアイテムタイプです");
						}
						field.SetValue(item, value);
					} else if (field.FieldType == typeof(ItemIndex[])) {
						// Array entries are rewritten in place by the same rules, and a null array
						// is left alone. Bone indexes here are looked up among the bones of the
						// item's own target object.
						var array = (ItemIndex[])field.GetValue(item);
						if (array != null) {
							for (int i = 0; i < array.Length; i++) {
								var index = array[i];
								ItemIndex value;
								switch (index.Type) {
									case ItemIndex.IndexType.AllIndex:
										value = index;
										break;
									case ItemIndex.IndexType.ObjectIndex:
										value = (ItemIndex)objectList[index.Index];
										break;
									case ItemIndex.IndexType.BoneIndex:
										var bone = item as BoneInfo;
                                        var bones = boneList[bone.TargetObject.Index] as ArrayList;
										value = (ItemIndex)bones[index.Index];
										break;
									case ItemIndex.IndexType.CameraIndex:
										value = (ItemIndex)cameraList[index.Index];
										break;
									case ItemIndex.IndexType.LightIndex:
										value = (ItemIndex)lightList[index.Index];
										break;
									default:
										throw new Exception("未知のアイテムタイプです");
								}
								array[i] = value;
							}
						}
					}
				}
			}
			{
				// Builds child lists from the resolved parents: an item with a valid
				// ParentItemIndex is appended to the list at its parent's position. If item 1
				// names item 0 as parent, item 0's Children holds one entry, item 1's index.
				// Children follow creation order, and an item with no children gets an empty
				// array.
				ArrayList[] children = new ArrayList[ItemCount];
				for (int i = 0; i < ItemCount; i++) {
					children[i] = new ArrayList();
				}
				foreach (ItemInfo info in ItemList) {
					if (info.ParentItemIndex.Valid) {
						children[info.ParentItemIndex.Index].Add(info.ItemIndex);
					}
				}
				for (int i = 0; i < ItemCount; i++) {
					(ItemList[i] as ItemInfo).Children = (ItemIndex[])children[i].ToArray(typeof(ItemIndex));
				}
			}
		}
	}
}
