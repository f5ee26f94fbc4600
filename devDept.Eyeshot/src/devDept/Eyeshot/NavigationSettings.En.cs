using System;
using System.ComponentModel;
using System.Linq;
using devDept.Geometry;

namespace devDept.Eyeshot
{
	/// <summary>
	/// Settings for camera navigation.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Converters.NavigationSettingsConverter))]
	public class NavigationSettings : ICloneable
	{
		#region Constants

		private static Camera.navigationType defaultMode = Camera.navigationType.Examine;
		private static double defaultAcceleration = 8;
		private static double defaultSpeed = 50;
		private static double defaultRotationSpeed = 50;
		/// <summary>
		/// Each call builds a new value, so settings objects never share one default instance.
		/// </summary>
		private static MouseButton DefaultMouseButton()
		{
			return new MouseButton(System.Windows.Forms.MouseButtons.Left, modifierKeys.None);
		}
		private static Point3D DefaultMin()
		{
			// Together with DefaultMax this gives a cube 2000 units wide, centred on the origin.
			return new Point3D(-1000, -1000, -1000);
		}
		private static Point3D DefaultMax()
		{
			return new Point3D(1000, 1000, 1000);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Navigation mode.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Navigation mode.")]
		public Camera.navigationType Mode { get; set; }
		/// <summary>
		/// The designer finds ShouldSerialize and Reset methods by name, so they must keep the
		/// property name. A property is written only when it differs from its default.
		/// </summary>
		private bool ShouldSerializeMode()     { return (Mode != NavigationSettings.defaultMode);} 
		internal void ResetMode()		{ Mode = NavigationSettings.defaultMode;	}

		/// <summary>
		/// Mouse button and modifier key
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Mouse button and modifier key")]
		public MouseButton MouseButton { get; set; }
		/// <summary>
		/// The default is built afresh on each call, so this test depends on how MouseButton
		/// defines !=. Min and Max below work the same way with Point3D.
		/// </summary>
		private bool ShouldSerializeMouseButton() { return MouseButton != NavigationSettings.DefaultMouseButton();}
		internal void ResetMouseButton()	{ MouseButton = NavigationSettings.DefaultMouseButton();}

		/// <summary>
		/// Maximum limit of the navigation volume
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Maximum limit of the navigation volume")] 
		public Point3D Max { get; set; }
		private bool ShouldSerializeMax()     { return Max != NavigationSettings.DefaultMax();  } 
		internal void ResetMax()			{ Max = NavigationSettings.DefaultMax();		}

		/// <summary>
		/// Minimum limit of the navigation volume
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Minimum limit of the navigation volume")]
		public Point3D Min { get; set; }
		private bool ShouldSerializeMin()     { return Min != NavigationSettings.DefaultMin();} 
		internal void ResetMin()			{ Min = NavigationSettings.DefaultMin();		}

		/// <summary>
		/// Acceleration of the camera movement
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Acceleration of the camera movement")]
		public double Acceleration { get; set; }
		/// <summary>
		/// Comparison is exact, so any value other than 8, however close, is serialized.
		/// </summary>
		private bool ShouldSerializeAcceleration()			{ return (Acceleration != NavigationSettings.defaultAcceleration);} 
		internal void ResetAcceleration()				{ Acceleration = NavigationSettings.defaultAcceleration;		}

		/// <summary>
		/// Speed of the camera movement
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Speed of the camera movement")]
		public double Speed { get; set; }
		private bool ShouldSerializeSpeed()	{ return (Speed != NavigationSettings.defaultSpeed);} 
		internal void ResetSpeed()			{ Speed = NavigationSettings.defaultSpeed;		}

		/// <summary>
		/// Rotation speed of the camera movement
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Rotation speed of the camera movement")]
		public double RotationSpeed { get; set; }
		private bool ShouldSerializeRotationSpeed()			{ return (RotationSpeed != NavigationSettings.defaultRotationSpeed);} 
		internal void ResetRotationSpeed()				{ RotationSpeed = NavigationSettings.defaultRotationSpeed;		}

		#endregion

		#region Constructors

		/// <summary>
		/// Settings for camera navigation.
		/// </summary>
		public NavigationSettings()
			: this(defaultMode, NavigationSettings.DefaultMouseButton(), NavigationSettings.DefaultMin(), NavigationSettings.DefaultMax(),
			defaultAcceleration, defaultSpeed, defaultRotationSpeed)
		{ }

		/// <summary>
		/// Settings for camera navigation.
		/// </summary>
		/// <param name="mode">Navigation mode. Defaults to <see cref="Camera.navigationType.Examine"/>.</param>
		/// <param name="mouseButton">Mouse button and modifier key. Defaults to <see cref="System.Windows.Forms.MouseButtons.Left"/>, <see cref="modifierKeys.None"/>.</param>
		/// <param name="min">Minimum limit of the navigation volume. Defaults to (-1000, -1000, -1000).</param>
		/// <param name="max">Maximum limit of the navigation volume. Defaults to (1000, 1000, 1000).</param>
		/// <param name="acceleration">Acceleration of the camera movement. Defaults to 8.</param>
		/// <param name="speed">Speed of the camera movement. Defaults to 50.</param>
		/// <param name="rotationSpeed">Rotation speed of the camera movement. Defaults to 50.</param>
		public NavigationSettings(Camera.navigationType mode, MouseButton mouseButton, Point3D min, Point3D max,
			double acceleration, double speed, double rotationSpeed)
		{
			// Values are stored as given; nothing checks that Min lies below Max or that the
			// speeds are positive.
			this.Mode = mode;
			this.MouseButton = mouseButton;
			this.Min = min;
			this.Max = max;
			this.Acceleration = acceleration;
			this.Speed = speed;
			this.RotationSpeed = rotationSpeed;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Tests whether the current navigation settings are different from specified navigation settings.
		/// </summary>
		/// <param name="other">Other navigation settings for comparison.</param>
		/// <returns>True if the current navigation settings are different from specified navigation settings, otherwise false.</returns>
		internal bool IsDifferentFrom(NavigationSettings other)
		{
			// other must not be null. Doubles are compared exactly, so tiny rounding differences
			// count as a change.
			return Mode != other.Mode ||
				MouseButton != other.MouseButton ||
				Acceleration != other.Acceleration ||
				Speed != other.Speed ||
				RotationSpeed != other.RotationSpeed ||
				Min != other.Min ||
				Max != other.Max;
		}

		/// <summary>
		/// Create a copy of the object.
		/// </summary>
		/// <returns>A copy of the <see cref="NavigationSettings"/>.</returns>
		public virtual object Clone()
		{
			// This always builds a base NavigationSettings, so a derived class has to override it
			// to clone as its own type.
			return new NavigationSettings(Mode,	MouseButton, Min, Max, Acceleration, Speed,	RotationSpeed);
		}

		/// <summary>
		/// Determines whether the current mouse and modifier state matches the navigation button.
		/// </summary>
		/// <param name="mouseState">Current state of the mouse buttons.</param>
		/// <param name="modifierState">Current state of the modifier keys.</param>
		/// <returns>True if the current state is set to navigation, otherwise false.</returns>
		internal bool MatchesButtons(MouseStateProvider mouseState, ModifierStateProvider modifierState)
		{
			// Mode None turns navigation off whatever is pressed. Otherwise both the button and
			// the modifier must be down, and Button is cast to the WinForms MouseButtons type the
			// mouse state takes.
			return Mode != Camera.navigationType.None &&
			mouseState.IsButtonPressed((System.Windows.Forms.MouseButtons)MouseButton.Button) &&
			modifierState.IsModifierPressed(MouseButton.ModifierKey);
		}

		#endregion
	}
}
