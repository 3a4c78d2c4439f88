using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using Wisej.Core;
using Wisej.Web;

namespace Wisej.Core
{
	/// <summary>
	/// Provides the event data that is passed to the server components.
	/// </summary>
	[ApiCategory("General")]
	public class WisejEventArgs
	{
		public IWisejComponent Target;
		public IWisejComponent OriginalTarget;
		public string Type;
		public dynamic Parameters;
		public PointerInfo Pointer;
		public string Role;
		public KeyboardInfo Keyboard;

		public WisejEventArgs(IWisejComponent target, string type, object args)
		{
			this.Initialize(target, type, args);
		}

		public WisejEventArgs(dynamic e)
		{
			this.Initialize(ComponentManager.GetComponent(e.id), e.type, e.args);
		}

		void Initialize(IWisejComponent target, string type, dynamic args)
		{
			this.Type = type;
			this.Target = target;

			// A failure while reading pointer or keyboard data is logged and leaves the remaining
			// fields unset, but Parameters are still translated below.
			try
			{
				if (args != null)
				{
					var x = (int?)args.x;
					var y = (int?)args.y;
					var key = (string)args.key;
					var button = (int?)args.button;
					var keyCode = (int?)args.keyCode;
					var modifiers = (int?)args.modifiers;
					var lockState = (int?)args.lockState;
					var wheelDelta = (int?)args.wheelDelta;
					// Pointer and Keyboard are built only when at least one of their fields was
					// sent; otherwise they keep their default value, whose IsEmpty is true.
					if (x.HasValue || y.HasValue || button.HasValue || wheelDelta.HasValue)
						this.Pointer = new PointerInfo(new Point(x ?? 0, y ?? 0), GetMouseButtons(button ?? 0), wheelDelta ?? 0, GetModifiers(modifiers ?? 0));
					if (keyCode.HasValue || modifiers.HasValue || lockState.HasValue)
						this.Keyboard = new KeyboardInfo(GetKeyCode(key, keyCode ?? 0), GetModifiers(modifiers ?? 0), GetLockKeys(lockState ?? 0), keyCode ?? 0);

					this.Role = (string)args.role;
					this.OriginalTarget = ComponentManager.GetComponent(args.originalId);
				}
			}
			catch (Exception ex)
			{
				LogManager.Log(ex);
			}

			// convert the event args into CompRef instances.
			this.Parameters = this.TranslateEventArgs(args);
		}

		private dynamic TranslateEventArgs(dynamic args)
		{
			if (args != null)
			{
				// convert the "id_xxx" parameters into a CompRef object.
				foreach (var arg in args)
				{
					object value = arg.Value;
					try
					{
						if (value != null)
						{
							var objectType = value.GetType();
							if (objectType == typeof(string))
							{
								// detect components by id. they use the prefix "id_". ie: "id_1001"
								string id = (string)value;
								if (IsComponentId(id))
									value = new CompRef(id);
							}
							else if (objectType.IsArray)
							{
								value = this.TranslateEventArgsArray((Array)value);
							}
							else if (objectType == typeof(DynamicObject))
							{
								// Nested objects are translated recursively so ids at any depth
								// become component references.
								value = this.TranslateEventArgs(value);
							}
						}
					}
					catch (Exception ex)
					{
						LogManager.Log(ex);
					}
					// Written back even when translation threw, in which case the original value
					// is kept.
					args[arg.Name] = value;
				}
			}

			return args;
		}

		private object TranslateEventArgsArray(Array array)
		{
			int length = array.GetLength(0);

			// detect arrays of components and transform them on the fly when accessed.
			if (array.GetType().GetElementType() == typeof(string))
			{
				for (int i = 0; i < length; i++)
				{
					string id = (string)array.GetValue(i);
					if (id != null && IsComponentId(id))
						return new CompRefArray(array);
				}
			}
			return array;
		}

		private static bool IsComponentId(string id)
		{
			int parsedId;
			// NumberStyles.None rejects signs, spaces and separators, and "id_" alone or a number
			// too large for int is not an id.
			return !string.IsNullOrEmpty(id) && id.StartsWith("id_")
				&& id.Length > "id_".Length
				&& int.TryParse(id.Substring("id_".Length), NumberStyles.None, CultureInfo.InvariantCulture, out parsedId);
		}

		private static Wisej.Web.Keys GetKeyCode(string key, int code)
		{
			var result = Keys.None;
			// An empty or null key yields None even when a key code was sent.
			if (string.IsNullOrEmpty(key))
				return Keys.None;

			// Only a one-character key can be a digit; longer key names go straight to the enum
			// parse.
			char k = key.Length == 1 ? key[0] : '\0';
			if (k >= '0' && k <= '9')
			{
				// A digit whose key code differs from its character code is treated as a numpad
				// key, e.g. key "5" with code 53 ('5') gives "D5", with any other code "NumPad5".
				if (k != code)
					key = "NumPad" + key;
				else
					key = "D" + key;
			}
			// Key names that don't match a Keys member fall back to the raw numeric key code.
			if (!Enum.TryParse<Keys>(key, out result))
				result = (Keys)code;

			return result;
		}

		private static Wisej.Web.Keys GetModifiers(int code)
		{
			// Keeps only the low four modifier bits and moves them to bit 16 and up, e.g. 3
			// becomes 0x00030000; higher bits in the code are dropped.
			return (Keys)(((code & 0x000f) << 16) & 0xffff0000);
		}

		private static Wisej.Web.Keys GetLockKeys(int code)
		{
			// 16  = CAPS LOCK
			// 32  = NUM LOCK
			// 64  = SCROLL LOCK
			code &= 0x70;
			// Masks off everything except the three lock bits, then ORs one fixed key value for
			// each bit that is set, so several lock keys can appear together.
			return (Keys)((((code & 16) == 16) ? 20 : 0) | (((code & 32) == 32) ? 144 : 0) | (((code & 64) == 64) ? 145 : 0));
		}

		private static Wisej.Web.MouseButtons GetMouseButtons(int button)
		{
			switch (button)
			{
				case 0: return MouseButtons.None;
				case 1: return MouseButtons.Left;
				case 2: return MouseButtons.Right;
				case 4: return MouseButtons.Middle;
				case 3: return MouseButtons.Left | MouseButtons.Right;
				case 5: return MouseButtons.Left | MouseButtons.Middle;
				case 6: return MouseButtons.Right | MouseButtons.Middle;
				case 7: return MouseButtons.Left | MouseButtons.Right | MouseButtons.Middle;
				default: return MouseButtons.None;
			}
		}

		public override string ToString()
		{
			return string.Concat(base.ToString(), ", Type: ", this.Type, ", Pointer: ", this.Pointer, ", Keyboard: ", this.Keyboard, ", Parameters: ", this.Parameters);
		}

		#region Nested class: PointerInfo

		/// <summary>
		/// Provides information about the pointer.
		/// </summary>
		[ApiCategory("General/WisejEventArgs")]
		public struct PointerInfo
		{
			/// <summary>
			/// Stored inverted so that a default-constructed struct reports IsEmpty as true.
			/// </summary>
			private bool _isNotEmpty;

			/// <summary>
			/// Gets a <see cref="bool"/> indicating whether the pointer information is empty.
			/// </summary>
			public bool IsEmpty
			{
				get { return !this._isNotEmpty; }
				private set { this._isNotEmpty = !value; }
			}

			/// <summary>
			/// Gets the pointer location relative to the client area of the target control.
			/// </summary>
			public Point Location { get; private set; }

			/// <summary>
			/// Gets the pressed mouse buttons.
			/// </summary>
			public MouseButtons Button { get; private set; }

			/// <summary>
			/// Gets the delta of the mouse wheel, the direction the wheel was spun, and the number of clicks the wheel was rotated.
			/// </summary>
			public int WheelDelta { get; private set; }

			/// <summary>
			/// Gets a <see cref="Keys"/> value that represents the modifier keys in effect in a <see cref="WisejEventArgs"/> object.
			/// </summary>
			public Keys Modifiers { get; private set; }

			internal PointerInfo(Point location, MouseButtons button, int wheelDelta, Wisej.Web.Keys modifiers) : this()
			{
				this.IsEmpty = false;
				this.Button = button;
				this.Location = location;
				this.Modifiers = modifiers;
				this.WheelDelta = wheelDelta;
			}

			public override string ToString()
			{
				return string.Concat("PointerInfo { ", "Location=", this.Location, ", Button=", this.Button, ", WheelDelta=", this.WheelDelta, " }");
			}
		}
		#endregion

		#region Nested class: KeyboardInfo

		/// <summary>
		/// Provides information about the keyboard.
		/// </summary>
		[ApiCategory("General/WisejEventArgs")]
		public struct KeyboardInfo
		{
			/// <summary>
			/// Stored inverted so that a default-constructed struct reports IsEmpty as true.
			/// </summary>
			private bool _isNotEmpty;

			/// <summary>
			/// Gets a <see cref="bool"/> indicating whether the keyboard information is empty.
			/// </summary>
			public bool IsEmpty
			{
				get { return !this._isNotEmpty; }
				private set { this._isNotEmpty = !value; }
			}

			/// <summary>
			/// Gets which modifier keys (CTRL, SHIFT, and/or ALT) were pressed at the time a KeyPress, KeyDown, or KeyUp event occurred.
			/// </summary>
			public Keys Modifiers { get; private set; }

			/// <summary>
			/// Gets which lock keys (CAPS, NUM, SCROLL) were on at the time a KeyPress, KeyDown, or KeyUp event occurred.
			/// </summary>
			public Keys LockKeys { get; private set; }

			/// <summary>
			/// Gets the key character value represented by this instance.
			/// </summary>
			public int KeyValue { get; private set; }

			/// <summary>
			/// Gets the keyboard code for a KeyDown or KeyUp event.
			/// </summary>
			public Keys KeyCode { get; private set; }

			/// <summary>
			/// Gets the key data for a KeyDown or KeyUp event.
			/// </summary>
			public Keys KeyData { get; private set; }

			internal KeyboardInfo(Keys keyCode, Keys modifiers, Keys lockKeys, int keyValue) : this()
			{
				this.IsEmpty = false;
				this.KeyCode = keyCode;
				this.Modifiers = modifiers;
				this.LockKeys = lockKeys;
				this.KeyValue = keyValue;
				// KeyData combines the key code with the modifier bits, which sit above bit 16 and
				// don't overlap it.
				this.KeyData = keyCode | modifiers;
			}

			public override string ToString()
			{
				return string.Concat("KeyboardInfo { ", " KeyCode=", this.KeyCode, ", Modifiers=", this.Modifiers, ", KeyValue=", this.KeyValue, " }");
			}
		}
		#endregion
	}
}
