using System;

namespace LWLoader
{
	/// <summary>
	/// Defines an envelope, i.e. an animation, ans allows to sample it at arbitrary times.
	/// </summary>
	[Serializable]
	public class EnvelopeInfo : ICloneable
	{
		/// <summary>
		/// What to do before the beginning of an animation:
		/// </summary>
		public enum Behavior
		{
			/// <summary>
			/// Reset the value to zero
			/// </summary>
			Reset,
			/// <summary>
			/// Everything is constant. Use the initial value.
			/// </summary>
			Constant,
			/// <summary>
			/// Repeat the animation in a loop
			/// </summary>
			Repeat,
			/// <summary>
			/// Like Repeat, but invert for every other loop
			/// </summary>
			Oscillate,
			/// <summary>
			/// Like repeat, but offset the repetitions
			/// </summary>
			Offset,
			/// <summary>
			/// Follow the slope of the first key to the end
			/// </summary>
			Linear
		}

		/// <summary>
		/// What to do before the beginning of an animation:
		/// </summary>
		public Behavior PreBehaviors;

		/// <summary>
		/// What to do after the end of an animation:
		/// </summary>
		public Behavior PostBehaviors;


		/// <summary>
		/// The type of key animation
		/// </summary>
		public enum ShapeType
		{
			/// <summary>
			/// Full Kochanek Bartels Spline using all 3 parameters.
			/// </summary>
			TCB,
			/// <summary>
			/// Hermite Spline using 2 parameters.
			/// </summary>
			Hermite,
			/// <summary>
			/// [Bezier Spline using 2 parameters (saved as hermitespline)
			/// This is not recommended to create new files,
			/// and only exists for backwards compatability!
			/// Rather use the TCB or Hermite spline.]
			/// </summary>
			[Obsolete]
			Bezier,
			/// <summary>
			/// Linear segment
			/// </summary>
			Line,
			/// <summary>
			/// No Interpolation: Keep a constant value until the next change.
			/// </summary>
			Step,
			/// <summary>
			/// Bezier Spline using 4 control points.
			/// </summary>
			Bezier2
		}


		/// <summary>
		/// A single key frame
		/// </summary>
		[Serializable]
		public struct KeyFrame : IComparable
		{
			/// <summary>
			/// The interpolation type of the segment between this and the next keyframe
			/// </summary>
			public ShapeType Shape;

			/// <summary>
			/// Time of the keyframe
			/// </summary>
			public double Time;

			/// <summary>
			/// The value in units at this time
			/// </summary>
			public double Value;

			/// <summary>
			/// For TCB: TCB parameter: Tension
			/// For Hermite: Incoming tangent, in units per second, relative to this Key's time.
			/// For Bezier: Incoming tangent, in units per second, relative to the PREVIOUS Key's time.
			/// For Bezier2: First control point, relative to this Key's time.
			/// For Line: Slope of this section (i.e. the same as the next key if it's a line)
			/// </summary>
			public double Param0;

			/// <summary>
			/// For TCB: TCB parameter: Continuity
			/// For Hermite: Outgoing tangent, in units per second, relative to this Key's time.
			/// For Bezier: Outgoing tangent, in units per second, relative to the NEXT Key's time.
			/// For Bezier2: Second control point, relative to this Key's time.
			/// For Line: Slope of the NEXT segment
			/// </summary>
			public double Param1;

			/// <summary>
			/// For TCB: TCB parameter: Bias
			/// For Bezier2: Third control point relative to the NEXT key's time.
			/// </summary>
			public double Param2;

			/// <summary>
			/// For Step: Unused
			/// For TCB, Hermite, Line and Bezier: Should be 0.0
			/// For Bezier2: Fourth control point relative to the NEXT key's time.
			/// </summary>
			public double Param3;

			/// <summary>
			/// For Step: Unused
			/// For TCB, Hermite, Line and Bezier: Read only. Can be derived from constant+time and/or value.
			/// For Bezier2: Read only. Equals Param0+key.Time-current.Time
			/// </summary>
			public double Param4;

			/// <summary>
			/// For Step: Unused
			/// For TCB, Hermite, Line and Bezier: Read only. Can be derived from constant+time and/or value.
			/// For Bezier2: Read only. Equals Param1+time-next.Value
			/// </summary>
			public double Param5;

			/// <summary>
			/// Gets the Hash Code. WARNING: Not very unique!
			/// </summary>
			/// <returns>Returns the Hash Code.</returns>
			public override int GetHashCode()
			{
				// Only Time is hashed, matching CompareTo, which orders by Time alone. Keys at the
				// same time share a hash whatever their values.
				return Time.GetHashCode();
			}

			/// <summary>
			/// Compares two generic objects. Implements IComparable.
			/// </summary>
			/// <param name="obj">The object we are comparing.</param>
			/// <returns>Returns &lt; 0 if object is greater, 0 if equal and &gt;0 otherwise</returns>
			/// <exception cref="ArgumentException">Thrown if object is not a KeyFrame.</exception>
			public int CompareTo(object obj)
			{
				// A null obj throws NullReferenceException from GetType before the type test.
				if (obj.GetType() == typeof(KeyFrame))
				{
					KeyFrame key = (KeyFrame)obj;
					if (Time < key.Time) return -1;
					else if (Time != key.Time) return 1;

					return 0;
				}
				else
					throw new ArgumentException("object is not a KeyFrame");
			}
		}


		/// <summary>
		/// A  Comparer which Compares a KeyFrame and a number
		/// </summary>
		private sealed class keyFrameComparer : System.Collections.IComparer
		{
			/// <summary>
			/// Compares two generic objects. Implements IComparable.
			/// </summary>
			/// <param name="x">The object we are comparing. Must be derived from either KeyFrame or double</param>
			/// <param name="y">The object we are comparing. Must be derived from either KeyFrame or double</param>
			/// <returns>Returns &lt; 0 if object is greater, 0 if equal and &gt;0 otherwise</returns>
			/// <exception cref="System.ArgumentException">Thrown if both objects are of the same type, or a type other than KeyFrame or double</exception>
			public int Compare(object x, object y)
			{
				// Array.BinarySearch may pass the key and the searched double in either order, so
				// both orders are accepted. Any other pairing throws.
				if (x.GetType() == typeof(KeyFrame) && y.GetType() == typeof(double))
				{
					KeyFrame k = (KeyFrame)x;
					double d = (double)y;

					if (k.Time < d) return -1;
					if (k.Time > d) return 1;
					return 0;
				}
				else if (x.GetType() == typeof(double) && y.GetType() == typeof(KeyFrame))
				{
					double d = (double)x;
					KeyFrame k = (KeyFrame)y;

					if (d < k.Time) return -1;
					if (d > k.Time) return 1;
					return 0;
				}
				else
				{
					throw new System.ArgumentException("Invalid Type");
				}

			}
		}
		

		/// <summary>
		/// The Animation Curve Keys
		/// </summary>
		public KeyFrame[] Keys;


		/// <summary>
		/// Returns the value of the animation at a given time in seconds.
		/// </summary>
		/// <param name="time">The time in seconds</param>
		/// <returns>The value in units at this time.</returns>
		public double GetValue(double time)
		{
			// An envelope with no keys evaluates to 0 at every time, whatever the behaviors.
			if (Keys.Length==0)
			{
				return 0.0;
			}

			// A single key returns its value at every time. This skips the pre and post behaviors,
			// whose duration would be zero.
			if (Keys.Length==1)
			{
				return Keys[0].Value;
			}

			double adjust=0.0;

			// A time equal to the first key's time is inside the animation.
			if (time < Keys[0].Time)
			{
				KeyFrame first=Keys[0]; // Before animation

				double duration=Keys[Keys.Length-1].Time-first.Time;

				switch (PreBehaviors)
				{
					case Behavior.Reset:
						return 0.0;
					case Behavior.Constant:
						return first.Value;
					case Behavior.Repeat:
					{
						// Shifts time forward by whole durations into the key range. With keys at
						// 0..4 and time=-1, full=floor(-0.25)=-1 and time becomes 3.
						double full=Math.Floor((time-first.Time)/duration);
						time-=duration*full;
						break;
					}
					case Behavior.Oscillate:
					{
						double full=Math.Floor((time-first.Time)/duration);
						// full is negative here. In C#, % keeps the sign, so an odd count gives
						// -1, which still counts as odd.
						if ((int) full % 2!=0)
						{
							// Odd counts are a plain shift. With keys at 0..4 and time=-1, full=-1
							// and time becomes 3.
							time-=duration*full;
						}
						else
						{
							time=duration*(1.0-full)-time;
						}
						break;
					}
					case Behavior.Offset:
					{
						double full=Math.Floor((time-first.Time)/duration);
						// Each wrapped cycle shifts the value by the first-to-last change. For
						// values 0 to 10 over times 0..4 and time=-1, full=-1, adjust=-10 and time
						// becomes 3, giving the value at 3 minus 10.
						adjust=(Keys[Keys.Length-1].Value-first.Value)*full;
						time-=duration*full;
						break;
					}
					case Behavior.Linear:
					{
						if (first.Shape==ShapeType.Line)
						{
							// Extends the slope of the first segment backwards. This needs
							// Keys[1].Time to differ from first.Time.
							return ((Keys[1].Value-first.Value)/(Keys[1].Time-first.Time))*(time-first.Time)+first.Value;
						}
						else
						{
							// For other shapes, the first key's outgoing tangent, per second, is the slope.
							return outgoing(0,1)/(Keys[1].Time-first.Time)*(time-first.Time)+first.Value;
						}
					}
					default:
						throw new System.Exception("Unknown Behavior Type");
				}
			}
			else if (time > Keys[Keys.Length-1].Time)
			{
				KeyFrame last=Keys[Keys.Length-1]; // After Animation

				double duration=last.Time-Keys[0].Time;

				switch (PostBehaviors)
				{
					case Behavior.Reset:
						return 0.0;
					case Behavior.Constant:
						return last.Value;
					case Behavior.Repeat:
					{
						// With keys at 0..4 and time=6, full=1 and time becomes 2.
						double full=Math.Ceiling((time-last.Time)/duration);
						time-=duration*full;
						break;
					}
					case Behavior.Oscillate:
					{
						double full=Math.Ceiling((time-last.Time)/duration);
						// Even counts mirror the time. With keys at 0..4 and time=10,
						// full=ceil(1.5)=2 and time becomes 4*3-10=2.
						if ((int) full % 2!=0)
						{
							time-=duration*full;
						}
						else
						{
							time=duration*(1.0+full)-time;
						}
						break;
					}
					case Behavior.Offset:
					{
						double full=Math.Ceiling((time-last.Time)/duration);
						// Adds the first-to-last change once per wrapped cycle. For values 0 to 10
						// over times 0..4 and time=6, adjust=10 and time becomes 2.
						adjust=(last.Value-Keys[0].Value)*full;
						time-=duration*full;
						break;
					}
					case Behavior.Linear:
					{
						if (last.Shape==ShapeType.Line)
						{
							// Slope of the last segment. Both differences have the same sign, so
							// the order of subtraction does not matter.
							return ((Keys[Keys.Length-2].Value-last.Value)/(Keys[Keys.Length-2].Time-last.Time))*(time-last.Time)+last.Value;
						}
						else
						{
							// For other shapes, the last key's incoming tangent, per second, is the slope.
							return incoming(Keys.Length-2,Keys.Length-1)/(last.Time-Keys[Keys.Length-2].Time)*(time-last.Time)+last.Value;
						}
					}
					default:
						throw new System.Exception("Unknown Behavior Type");
				}
			}

			// We are somewhere within the animation range
			time=Math.Min(Math.Max(time,Keys[0].Time),Keys[Keys.Length-1].Time);
    
			// Find out the segment of the animation spline
			int segment=System.Array.BinarySearch(Keys,time,new keyFrameComparer());
			int key0,key1;
			if (segment<0)
			{
				key1=~segment;
				key0=key1-1;
			}
			else
			{
				// An exact hit on the last key is moved back one, so key1 stays inside the array
				// and the last segment is evaluated at t=1.
				if (segment==Keys.Length-1)
					--segment;
				key0=segment;
				key1=segment+1;
			}

			// Normalize the time to [0...1] over this segment.
			KeyFrame k0=Keys[key0],
				     k1=Keys[key1];
			// Normalised segment parameter. For k0.Time=2, k1.Time=6 and time=3, t=0.25.
			double t=(time-k0.Time)/(k1.Time-k0.Time);

			// The ending key's Shape selects the interpolation for the segment k0..k1.
			switch (k1.Shape)
			{
				case ShapeType.TCB:
				case ShapeType.Hermite:
				case ShapeType.Bezier:
				{
					double x1=outgoing(key0,key1);
					double x2=incoming(key0,key1);
                    
					double x=hermite_spline(t,k0.Value,k1.Value,x1,x2);
					return x+adjust;
				}
				case ShapeType.Line:
				{
					return k0.Value+t*(k1.Value-k0.Value)+adjust;
				}
				case ShapeType.Step:
					return k0.Value+adjust;
				case ShapeType.Bezier2:
					return bez2(key0,key1,time)+adjust;
				default:
					throw new System.Exception("Unknown Shape Type");
			}
		}
      

		/// <summary>
		/// Cubic Hermite basis. At t=0 the weights are (1,0,0,0) and at t=1 they are (0,1,0,0), so
		/// the curve passes through x1 and x2. x3 and x4 are the tangents in value per unit of t,
		/// meaning per whole segment rather than per second.
		/// </summary>
		private double hermite_spline(double t,double x1,double x2,double x3,double x4)
		{
			double t2=t*t;
			double t3=t*t2;
			double h1=2.0*t3-3.0*t2+1.0;
			double h2=-2.0*t3+3.0*t2;
			double h3=t3-2.0*t2+t;
			double h4=t3-t2;
			return h1*x1+h2*x2+h3*x3+h4*x4;
		}

        
		/// <summary>
		/// Cubic Bezier in power form. t=0 gives x0 and t=1 gives x3. For x=(0,1,2,3) it reduces to
		/// 3t.
		/// </summary>
		private double bezier(double x0,double x1,double x2,double x3,double t)
		{
			double ax,bx,cx;
			double tt=t*t;
			double ttt=tt*t;
        
			cx=3.0*(x1-x0);
			bx=3.0*(x2-x1)-cx;
			ax=x3-x0-cx-bx;

			return (ax*ttt+bx*tt+cx*t+x0);
		}
        
		/// <summary>
		/// Bisection on the parameter t until the time curve at t equals time within 1e-4. Each
		/// level halves [t0,t1] and recurses once. It finds the right t only if the time curve
		/// rises over [0,1].
		/// </summary>
		private double bez2_time(double x0,double x1,double x2,double x3,double time,ref double t0,ref double t1)
		{
			double ret;
			// Midpoint of the current bracket. t0 and t1 are narrowed through the ref parameters.
			double t=t0+(t1-t0)*0.5; // bisect
			ret=bezier(x0,x1,x2,x3,t);
			if (Math.Abs(time-ret)>1e-4)
			{
				if (ret>time)
					t1=t;
				else
					t0=t;
				return bez2_time(x0,x1,x2,x3,time,ref t0,ref t1);
			}
			else
				return t;
		}
        
		private double bez2(int key0_index,int key1_index,double time)
		{
			KeyFrame key0=Keys[key0_index];
			KeyFrame key1=Keys[key1_index];

			// calculate time for the first two control points
			double x1=key0.Shape==ShapeType.Bezier2?key0.Time+key0.Param2:key0.Time+(key1.Time-key0.Time)/3.0;

			// calculate parameter value for time by bisecting the spline
			// on the time axis (first and second control points can lie
			// outside time, thus the use of the overlay function)
			double t0=0.0,t1=1.0;
			// The time axis runs through key0.Time, x1, key1.Time+key1.Param0 and key1.Time. t is
			// the spline parameter whose time equals the requested time.
			double t=bez2_time(key0.Time,x1,key1.Time+key1.Param0,key1.Time,time,ref t0,ref t1);

			// calculate value for the first two control points
			double y1=key0.Shape==ShapeType.Bezier2?key0.Value+key0.Param3:key0.Value+outgoing(key0_index,key1_index)/3.0;

			// evaluate bezier spline at parameter (not time!) t
			return bezier(key0.Value,y1,key1.Param1+key1.Value,key1.Value,t);
		}


		private double outgoing(int key0_index,int key1_index)
		{
			KeyFrame key0=Keys[key0_index];
			KeyFrame key1=Keys[key1_index];

			// The first key has no predecessor. key_2 then points at the last key only to keep the
			// index valid, and the branches that use the one-sided formula ignore it.
			bool normalTangent=(key0_index!=0);

			int key_2=normalTangent?key0_index-1:Keys.Length-1;
			KeyFrame key_2_ptr=Keys[key_2];

			switch (key0.Shape)
			{
				case ShapeType.TCB:
				{
					if (normalTangent)
					{
						// Kochanek-Bartels weights: a for the incoming chord, b for the outgoing
						// chord, from tension, continuity and bias.
						double a=(1.0-key0.Param0)*(1.0+key0.Param1)*(1.0+key0.Param2);
						double b=(1.0-key0.Param0)*(1.0-key0.Param1)*(1.0-key0.Param2);
						double dt=key1.Value-key0.Value;
						// Scales the tangent for uneven key spacing. With key_2 at 0, key0 at 1
						// and key1 at 2, m=(2-1)/(2-0)=0.5, which averages the two chords.
						double m=(key1.Time-key0.Time)/(key1.Time-key_2_ptr.Time);
						return m*(a*(key0.Value-key_2_ptr.Value)+b*dt);
					}
					else
					{
						double a=(1.0-key0.Param0)*(1.0-key0.Param1)*(1.0-key0.Param2);
						double dt=key1.Value-key0.Value;
						return a*dt;
					}
				}
				case ShapeType.Line:
				{
					double m=key1.Value-key0.Value;
					if (normalTangent)
					{
						// Same spacing factor as TCB. For evenly spaced keys the result is the
						// mean of the chord into key0 and the chord out of it.
						double f=(key1.Time-key0.Time)/(key1.Time-key_2_ptr.Time);
						return f*((key0.Value-key_2_ptr.Value)+m);
					}
					else
					{
						return m;
					}
				}
				case ShapeType.Hermite:
				case ShapeType.Bezier:
				{
					// Param1 is the outgoing tangent. It is rescaled by the spacing factor except
					// at the first key.
					if (normalTangent)
						return key0.Param1*(key1.Time-key0.Time)/(key1.Time-key_2_ptr.Time);
					else
						return key0.Param1;
				}
				case ShapeType.Bezier2:
				{
					// calculate third control point
					if (Math.Abs(key0.Param2)>4.94e-322)
						return key0.Param3*(key1.Time-key0.Time)/key0.Param2;
					else
						return key0.Param3*(key1.Time-key0.Time)/4.94e-322;
				}
				case ShapeType.Step:
				{
					return 0.0;
				}
				default:
					throw new System.Exception("Unknown Shape Type");
			}
		}
      

		private double incoming(int key0_index,int key1_index)
		{
			KeyFrame key0=Keys[key0_index];
			KeyFrame key1=Keys[key1_index];

			// Mirror of outgoing. The last key has no successor, so index 0 is used as a
			// placeholder and the one-sided formula applies.
			bool normalTangent=(key1_index!=Keys.Length-1);
			int key2=normalTangent?key1_index+1:0;
			KeyFrame key2_ptr=Keys[key2];
			switch (key1.Shape)
			{
				case ShapeType.Line:
				{
					double m=key1.Value-key0.Value;
					if (normalTangent)
					{
						double m2=(key1.Time-key0.Time)/(key2_ptr.Time-key0.Time);
						return m2*(key2_ptr.Value-key1.Value+m);
					}
					else
						return m;
				}
				case ShapeType.TCB:
				{
					double b=(1.0-key1.Param0)*(1.0-key1.Param1)*(1.0+key1.Param2);
					double m=key1.Value-key0.Value;
					if (normalTangent)
					{
						double a=(1.0-key1.Param0)*(1.0+key1.Param1)*(1.0-key1.Param2);
						// Spacing factor over the span key0..key2. With key0 at 0, key1 at 1 and
						// key2 at 3, m2=1/3.
						double m2=(key1.Time-key0.Time)/(key2_ptr.Time-key0.Time);
						return m2*(a*(key2_ptr.Value-key1.Value)+b*m);
					}
					else
						return b*m;
				}
				case ShapeType.Hermite:
				case ShapeType.Bezier:
				{
					if (normalTangent)
					{
						// Param0 is the incoming tangent, rescaled by the same spacing factor
						// except at the last key.
						return key1.Param0*(key1.Time-key0.Time)/(key2_ptr.Time-key0.Time);
					}
					else
					{
						return key1.Param0;
					}
				}
				case ShapeType.Bezier2:
				{
					// calculate fourth control point
					if (Math.Abs(key0.Param0)>4.94e-322)
						return key0.Param1*(key1.Time-key0.Time)/key0.Param0;
					else
						return key0.Param1*(key1.Time-key0.Time)/4.94e-322;
				}
				case ShapeType.Step:
					return 0.0;
				default:
					throw new System.Exception("Unknown Shape Type");
			}
		}


		/// <summary>
		/// Creates an EnvelopeInfo for an constant value.
		/// </summary>
		/// <param name="constant">The constant value over time.</param>
		/// <returns>The new EnvelopeInfo object.</returns>
		public static EnvelopeInfo FromConstant(double constant)
		{
			EnvelopeInfo e=new EnvelopeInfo();
			e.PreBehaviors=EnvelopeInfo.Behavior.Constant;
			e.PostBehaviors=EnvelopeInfo.Behavior.Constant;
			e.Keys=new KeyFrame[1];
			// A single key is enough, since GetValue returns Keys[0].Value for every time when
			// there is one key.
			e.Keys[0].Shape=ShapeType.Step;
			e.Keys[0].Value=constant;
			e.Keys[0].Time=0.0;
			return e;
		}


		/// <summary>
		/// Clones the object.
		/// </summary>
		/// <returns>A new copy of the object.</returns>
		public virtual EnvelopeInfo Clone()
		{
			EnvelopeInfo ret=new EnvelopeInfo();
			ret.PreBehaviors=PreBehaviors;
			ret.PostBehaviors=PostBehaviors;
			// KeyFrame is a struct, so copying the elements gives the clone its own keys. Edits to
			// either envelope do not affect the other. A null Keys throws here.
			ret.Keys=new KeyFrame[Keys.Length];
			for (int i=0;i<Keys.Length;i++)
			{
				ret.Keys[i]=Keys[i];
			}
			return ret;
		}

		object  ICloneable.Clone()
		{
			return Clone();
		}
	}


	/// <summary>
	/// Describes a variable real number
	/// </summary>
	[Serializable]
	public sealed class VariableDouble
	{
		/// <summary>
		/// The constant value, if there is no envelope.
		/// </summary>
		public readonly double StaticValue;

		/// <summary>
		/// The Animation, if applicable. Otherwise null.
		/// </summary>
		public readonly EnvelopeInfo Envelope;

		/// <summary>
		/// Gets the value at a given time in seconds.
		/// </summary>
		/// <param name="time">The time in seconds.</param>
		/// <returns>The value in units.</returns>
		public double GetValue(double time)
		{
			if (Envelope==null)
				return StaticValue;
			else
				return Envelope.GetValue(time);
		}

		/// <summary>
		/// Creates an empty VariableDouble
		/// </summary>
		public VariableDouble()
			: this(0.0,false) { }

		/// <summary>
		/// True if the channel is set explicitly, otherwise this is just a default
		/// </summary>
		public readonly Boolean Explichit = true;

		/// <summary>
		/// Used for defaults. Passing false marks the channel as not explicitly set. The public
		/// constructors leave Explichit at its initializer value of true.
		/// </summary>
		internal VariableDouble(double constant,Boolean initialize)
		{
			StaticValue=constant;
			Explichit=initialize;
		}

		/// <summary>
		/// Creates a VariableDouble with a constant value
		/// </summary>
		/// <param name="constant">The constant value</param>
		public VariableDouble(double constant)
		{
			StaticValue=constant;
			Envelope=null;
		}

		/// <summary>
		/// Creates a new VariableDouble from an Envelope, which will be copied.
		/// </summary>
		/// <param name="val">The value, if there is no animation.</param>
		/// <param name="envelope">The envelope the variable will use.</param>
		public VariableDouble(double val,EnvelopeInfo envelope)
		{
			StaticValue=val;
			// The envelope is copied, so later changes to the caller's EnvelopeInfo do not reach
			// this value. A null envelope stays null.
			Envelope=envelope?.Clone();
		}
	}


	/// <summary>
	/// Describes a variable 3D vector
	/// </summary>
	[Serializable]
	public sealed class VariableDouble3
	{
		/// <summary>
		/// The x-component
		/// </summary>
		public readonly VariableDouble X;

		/// <summary>
		/// The y-component
		/// </summary>
		public readonly VariableDouble Y;

		/// <summary>
		/// The z-component
		/// </summary>
		public readonly VariableDouble Z;


		/// <summary>
		/// Creates a VariableDouble3 with a constant value
		/// </summary>
		public VariableDouble3()
		{
			// Zero components created through the internal constructor, flagged as not explicitly
			// set.
			X=new VariableDouble(0.0,false);
			Y=new VariableDouble(0.0,false);
			Z=new VariableDouble(0.0,false);
		}

		/// <summary>
		/// Creates a VariableDouble3 with a constant value
		/// </summary>
		/// <param name="x">The x component</param>
		/// <param name="y">The y component</param>
		/// <param name="z">The z component</param>
		public VariableDouble3(double x,double y,double z)
		{
			X=new VariableDouble(x);
			Y=new VariableDouble(y);
			Z=new VariableDouble(z);
		}

		/// <summary>
		/// Creates a VariableDouble3 with a constant value
		/// </summary>
		/// <param name="constant">The constant value</param>
		public VariableDouble3(Double3 constant)
			: this(constant.X,constant.Y,constant.Z) { }

		/// <summary>
		/// Creates a new VariableDouble
		/// </summary>
		/// <param name="x">The x value, if it doesn't use Envelope.</param>
		/// <param name="y">The y value, if it doesn't use Envelope.</param>
		/// <param name="z">The z value, if it doesn't use Envelope.</param>
		/// <param name="ex">The x envelope, or null if it doesn't use one</param>
		/// <param name="ey">The y envelope, or null if it doesn't use one</param>
		/// <param name="ez">The z envelope, or null if it doesn't use one</param>
		public VariableDouble3(double x,double y,double z,
						   EnvelopeInfo ex,EnvelopeInfo ey,EnvelopeInfo ez)
		{
			X=new VariableDouble(x,ex);
			Y=new VariableDouble(y,ey);
			Z=new VariableDouble(z,ez);
		}

		/// <summary>
		/// Creates a new VariableDouble
		/// </summary>
		/// <param name="constant">The constant value, if it doesn't use Envelope.</param>
		/// <param name="ex">The x envelope, or null if it doesn't use one</param>
		/// <param name="ey">The y envelope, or null if it doesn't use one</param>
		/// <param name="ez">The z envelope, or null if it doesn't use one</param>
		public VariableDouble3(Double3 constant,
						   EnvelopeInfo ex,EnvelopeInfo ey,EnvelopeInfo ez)
			:this(constant.X,constant.Y,constant.Z,ex,ey,ez) { }

		/// <summary>
		/// Creates a new VariableDouble
		/// </summary>
		/// <param name="x">The x value, if it doesn't use Envelope.</param>
		/// <param name="y">The y value, if it doesn't use Envelope.</param>
		/// <param name="z">The z value, if it doesn't use Envelope.</param>
		public VariableDouble3(VariableDouble x,VariableDouble y,VariableDouble z)
			: this(x.StaticValue,y.StaticValue,z.StaticValue,x.Envelope,y.Envelope,z.Envelope) { }
	}


	/// <summary>
	/// Describes a variable RGB color
	/// </summary>
	[Serializable]
	public sealed class VariableColor
	{
		/// <summary>
		/// Canal R of the color
		/// </summary>
		public readonly VariableDouble R;

		/// <summary>
		/// Canal G of the color
		/// </summary>
		public readonly VariableDouble G;

		/// <summary>
		/// Canal B of the color
		/// </summary>
		public readonly VariableDouble B;


		/// <summary>
		/// Creates a VariableColor initialized to white
		/// </summary>
		public VariableColor()
		{
			// White default, with each channel flagged as not explicitly set.
			R=new VariableDouble(1.0,false);
			G=new VariableDouble(1.0,false);
			B=new VariableDouble(1.0,false);
		}

		/// <summary>
		/// Creates a VariableColor with constant values
		/// </summary>
		public VariableColor(double r,double g,double b)
		{ 
			R=new VariableDouble(r);
			G=new VariableDouble(g);
			B=new VariableDouble(b);
		}

		/// <summary>
		/// Creates a VariableColor from three VariableDouble values
		/// </summary>
		public VariableColor(VariableDouble r,VariableDouble g,VariableDouble b)
		{ 
			// The given instances are stored as they are, not copied, so they are shared with the
			// caller.
			this.R=r;
			this.G=g;
			this.B=b;
		}

		/// <summary>
		/// Creates a new VariableDouble
		/// </summary>
		/// <param name="r">The red value, if it doesn't use Envelope.</param>
		/// <param name="g">The green value, if it doesn't use Envelope.</param>
		/// <param name="b">The blue value, if it doesn't use Envelope.</param>
		/// <param name="er">The red envelope, or null if it doesn't use one</param>
		/// <param name="eg">The green envelope, or null if it doesn't use one</param>
		/// <param name="eb">The blue envelope, or null if it doesn't use one</param>
		public VariableColor(double r,double g,double b,
						 EnvelopeInfo er,EnvelopeInfo eg,EnvelopeInfo eb)
		{ 
			R=new VariableDouble(r,er);
			G=new VariableDouble(g,eg);
			B=new VariableDouble(b,eb);
		}
	}


	/// <summary>
	/// Describes an image clip used in LW
	/// </summary>
	[Serializable]
	public abstract class ClipInfo
	{
		/// <summary>
		/// The type of the clip. Read-only
		/// </summary>
		abstract public ClipType Type { get; }

		/// <summary>
		/// The index of the clip in the master clip list. Set by LWScene.
		/// </summary>
        public uint Index;

		/// <summary>
		/// Base class for all modifiers to a clip 
		/// </summary>
		[Serializable]
		public abstract class ClipModifier
		{

		}

 
		/// <summary>
		/// Various kinds of image clips:
		/// </summary>
		[FourCCAttribute]
		public enum ClipType
		{
			/// <summary>
			/// A single still image
			/// </summary>
			Still=0x5354494C,

			/// <summary>
			/// An image sequence of still formats
			/// </summary>
			Sequence=0x49534551,

			/// <summary>
			/// A procedural animation
			/// </summary>
			Animation=0x414E494D,

			/// <summary>
			/// A reference to another clip
			/// </summary>
			Reference=0x58524546,

			/// <summary>
			/// A still image with cycling colors
			/// </summary>
			ColorCyclingStill=0x53544343
		}

  
		// Various kinds of modifications to a clip
		/// <summary>
		/// Clip Modifier: Time (unknown usage)
		/// </summary>
		[Serializable]
		public sealed class TimeModifier : ClipModifier
		{
			/// <summary>
			/// Unknown usage
			/// </summary>
			public double StartTime;

			/// <summary>
			/// Unknown usage
			/// </summary>
			public double Duration;

			/// <summary>
			/// Unknown usage
			/// </summary>
			public double FrameRate;
		}

		/// <summary>
		/// Clip Modifier: Contrast Adjustment
		/// </summary>
		[Serializable]
		public sealed class ContrastModifier : ClipModifier
		{
			/// <summary>
			/// A Color Adjust. Could be envelopes
			/// </summary>
			public VariableDouble Contrast;
		}

		/// <summary>
		/// Clip Modifier: Brightness Adjustment
		/// </summary>
		public sealed class BrightnessModifier : ClipModifier
		{
			/// <summary>
			/// A Color Adjust. Could be envelopes
			/// </summary>
			public VariableDouble Brightness;
		}

		/// <summary>
		/// Clip Modifier: Saturation Adjustment
		/// </summary>
		[Serializable]
		public sealed class SaturationModifier : ClipModifier
		{
			/// <summary>
			/// A Color Adjust. Could be envelopes
			/// </summary>
			public VariableDouble Saturation;
		}

		/// <summary>
		/// Clip Modifier: Hue Rotation Adjustment
		/// </summary>
		[Serializable]
		public sealed class HueRotationModifier : ClipModifier
		{
			/// <summary>
			/// A color adjust
			/// </summary>
			public VariableDouble HueRotation;
		}

		/// <summary>
		/// Clip Modifier: Gamma Correction Adjustment
		/// </summary>
		[Serializable]
		public sealed class GammaCorrectionModifier : ClipModifier
		{
			/// <summary>
			/// A color adjust
			/// </summary>
			public VariableDouble GammaCorrection;
		}

		/// <summary>
		/// Clip Modifier: Negative (Inverted) Enable
		/// </summary>
		[Serializable]
		public sealed class NegativeModifier : ClipModifier
		{
			/// <summary>
			/// True if it should invert the colors
			/// </summary>
			public Boolean Enabled;
		}

		/// <summary>
		/// Clip Modifier: Apply an Image Filter. Un-used later versions
		/// </summary>
		[Serializable]
		public sealed class PluginImageModifier : ClipModifier
		{
			/// <summary>
			/// The loaded plugin info
			/// </summary>
			public PluginInfo ImagePlugin;
		}

		/// <summary>
		/// Clip Modifier: Apply a Pixel Filter. Un-used later versions
		/// </summary>
		[Serializable]
		public sealed class PluginPixelModifier : ClipModifier
		{
			/// <summary>
			/// The loaded plugin info
			/// </summary>
			public PluginInfo PixelPlugin;
		}

        /// <summary>
        /// A single list of image modifiers. Usually one.
        /// </summary>
        public ClipModifier[] ModifierList;
	}


	/// <summary>
	/// A single-still-image clip
	/// </summary>
	[Serializable]
	public sealed class StillClipInfo : ClipInfo
	{
		/// <summary>
		/// Read-only
		/// </summary>
		public override ClipType Type { get { return ClipType.Still; } }

		/// <summary>
		/// The Filename of the image clip
		/// </summary>
		public FileName FileName;
	}


	/// <summary>
	/// A sequence of still images
	/// </summary>
	[Serializable]
	public sealed class SequenceClipInfo : ClipInfo
	{
		/// <summary>
		/// Read-only
		/// </summary>
		public override ClipType Type { get { return ClipType.Sequence; } }


		/// <summary>
		/// Sequence Flags
		/// </summary>
		[Flags]
		public enum SequenceClipFlags : int
		{
			/// <summary>
			/// Set if the sequence currently loops
			/// </summary>
			Loop=0x0001,

			/// <summary>
			/// Set if the images needs field rendering to work
			/// </summary>
			Interlace=0x0002
		}

		/// <summary>
		/// The minimum number of digits to wright. E.g. 1 means can be 3, 2 out of 346, or any frames. 5 would mean the number always uses five-digits.
		/// </summary>
		public int NumDigits;

		/// <summary>
		/// The Sequence Flags
		/// </summary>
		public SequenceClipFlags Flags;

		/// <summary>
		///  offset of the first image
		/// </summary>
		public short Offset;

		/// <summary>
		/// Unused
		/// </summary>
		public ushort Reserved;

		/// <summary>
		/// The first numerical index
		/// </summary>
		public short Start;

		/// <summary>
		/// The last numerical index
		/// </summary>
		public short End;

		/// <summary>
		/// the path and base name of the images (e.g. c:/images/)
		/// </summary>
		public FileName Prefix;

		/// <summary>
		/// the common suffix of the images, includes the file extension
		/// </summary>
		public String Suffix;
	}


	/// <summary>
	/// An animation which utilizes a plugin
	/// </summary>
	[Serializable]
	public sealed class AnimationClipInfo : ClipInfo
	{
		/// <summary>
		/// Read-only
		/// </summary>
		public override ClipType Type { get { return ClipType.Animation; } }


		/// <summary>
		/// The filename. Often unused
		/// </summary>
		public FileName FileName;


		/// <summary>
		/// The plugin's data and type.
		/// </summary>
		public PluginInfo PluginData;
	}

    /// <summary>
    /// A filename pointing to another clip in the file
    /// </summary>
    [Serializable]
	public sealed class ReferenceClipInfo : ClipInfo
	{
		/// <summary>
		/// Read-only
		/// </summary>
		public override ClipType Type { get { return ClipType.Reference; } }

        /// <summary>
        /// The index of the target clip in the master list.
        /// </summary>
        public uint ReferenceIndex;

        /// <summary>
        /// The Name of the reference clip. For reference only, this has no meaning in the file.
        /// </summary>
        public String Name;
	}

	/// <summary>
	/// A still image where some of the colors cycle.
	/// </summary>
	[Serializable]
	public sealed class ColorCyclingStillClipInfo : ClipInfo
	{
		/// <summary>
		/// Read-only
		/// </summary>
        public override ClipType Type
        {
            get { return ClipType.ColorCyclingStill; }
        }

		/// <summary>
		/// The Low color cycling index
		/// </summary>
		public short Low;

		/// <summary>
		/// The High color cycling index
		/// </summary>
		public short High;

		/// <summary>
		/// The Filename
		/// </summary>
		public FileName FileName;
	}
}
