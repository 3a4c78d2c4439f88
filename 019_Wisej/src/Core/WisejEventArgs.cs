/*
 * Builds a server-side view of a client event from a dynamic payload: the target component, the
 * event type, optional pointer and keyboard data, and parameters in which component id strings are
 * replaced by component instances. Both constructors lead into Initialize, which reads the
 * optional pointer and key fields, logs any failure, and then translates the args in place. The
 * original target is kept as an id and is resolved only when OriginalTarget is first read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Wisej.Base;

namespace Wisej.Core
{
	public class WisejEventArgs
	{
		private string _originalTargetId;
		private IWisejComponent _originalTarget;

		public WisejEventArgs(IWisejComponent target, string type, dynamic args)
		{
			this.Initialize(target, type, args);
		}


		/// <summary>
		/// The payload carries id, type and args, and the target is looked up by its id through
		/// ComponentManager.
		/// </summary>
		public WisejEventArgs(dynamic e)
		{
			this.Initialize(ComponentManager.GetComponent(e.id), e.type, e.args);
		}

		public IWisejComponent Target { get; private set; }

		public IWisejComponent OriginalTarget
		{
			get
			{
				// A lookup that returns null is tried again on the next read, because only a
				// non-null result is cached.
				if (_originalTargetId != null && _originalTarget == null)
				{
					_originalTarget = ComponentManager.GetComponent(_originalTargetId);
				}

				return _originalTarget;
			}
		}

		public string Type { get; private set; }

		public string Role;

		public PointerInfo Pointer;

		public KeyboardInfo Keyboard;

		public dynamic Parameters { get; private set; }


		void Initialize(IWisejComponent target, string type, dynamic args)
		{
			this.Type = type;
			this.Target = target;

			// If a cast throws, the error is logged and Pointer, Keyboard or Role may stay unset,
			// but Parameters is still translated.
			try
			{
				if (args != null)
				{
					int? x = (int?)args.x;
					int? y = (int?)args.y;

					string key = (string)args.key;

					int? button = (int?)args.button;
					int? keyCode = (int?)args.keyCode;
					int? modifiers = (int?)args.modifiers;
					int? wheelDelta = (int?)args.wheelDelta;

					// Any one pointer field is enough to build Pointer, and the missing ones
					// default to 0. For example, args {x:5} gives Location (5,0) and Button Left,
					// since button 0 maps to Left.
					if (x.HasValue || y.HasValue || button.HasValue || wheelDelta.HasValue)
					{
						Pointer = new PointerInfo(
							new Point(x.GetValueOrDefault(), y.GetValueOrDefault()),
							GetMouseButtons(button.GetValueOrDefault()),
							wheelDelta.GetValueOrDefault(),
							GetModifiers(modifiers.GetValueOrDefault()));
					}

					if (keyCode.HasValue)
					{
						Keyboard = new KeyboardInfo(
							GetKeyCode(key, keyCode.Value),
							GetModifiers(modifiers.GetValueOrDefault()),
							keyCode.Value);
					}

					this._originalTargetId = args.originalId;
					this.Role = args.role;
				}
			}
			catch (Exception ex) { LogManager.Log(ex); }

			// This runs outside the try, so the parameters are translated even when reading the
			// pointer or keyboard fields failed.
			this.Parameters = this.TranslateEventArgs(args);
		}

		/// <summary>
		/// Each member is rewritten in place on args. A string starting with "id_" becomes its
		/// component, or stays the string if the lookup fails. Arrays go to
		/// TranslateEventArgsArray, and nested DynamicObject values are translated recursively.
		/// </summary>
		object TranslateEventArgs(dynamic args)
		{
			if (args != null)
			{
				foreach (dynamic arg in args)
				{
					object value = arg.Value;

					try
					{
						if (value != null)
						{
							var valueType = value.GetType();
							if (valueType == typeof(string))
							{
								var id = (string)value;
								if (!string.IsNullOrEmpty(id) && id.StartsWith("id_"))
								{
									value = (object)ComponentManager.GetComponent(id) ?? id;
								}
							}
							else if (valueType.IsArray)
							{
								value = TranslateEventArgsArray((Array)value);
							}
							else if (valueType == typeof(DynamicObject))
							{
								value = this.TranslateEventArgs(value);
							}
						}
					}
					catch (Exception ex) { LogManager.Log(ex); }

					args[arg.Name] = value;
				}
			}

			return args;
		}

		/// <summary>
		/// Only string arrays are changed. From the first "id_" string onward, every non-null
		/// string is looked up, and the entries before it stay null. When all resolved components
		/// share one type, a typed array is returned, so ["id_1","id_2"] holding two Buttons gives
		/// Button[2]. Mixed types give IWisejComponent[].
		/// </summary>
		object TranslateEventArgsArray(Array array)
		{
			int l = array.GetLength(0);
			if (array.GetType().GetElementType() == typeof(string))
			{
				// find the common component type.
				Type type = null;
				IWisejComponent[] components = null;

				for (int i = 0; i < l; i++)
				{
					var id = (string)array.GetValue(i);
					if (id != null)
					{
						if (components == null && id.StartsWith("id_"))
						{
							components = new IWisejComponent[l];
						}

						if (components != null)
						{
							components[i] = ComponentManager.GetComponent(id);
							if (components[i] != null)
							{
								if (type == null)
									type = components[i].GetType();
								else if (type != components[i].GetType())
									type = typeof(IWisejComponent);
							}
						}
					}
				}

				// create an array of common type or leave as string.
				if (components != null)
				{
					array = components;
					if (type != null && type != typeof(IWisejComponent))
					{
						array = Array.CreateInstance(type, l);
						for (int i = 0; i < l; i++)
							array.SetValue(components[i], i);
					}
				}
			}

			return array;
		}

		private static Keys GetKeyCode(string key, int code)
		{
			if (string.IsNullOrEmpty(key))
				return Keys.None;

			// Keys longer than one character, such as "Enter", are parsed by name without this
			// digit mapping.
			var ch = key.Length == 1 ? key[0] : '\0';

			// on Desktop the Keyboard.KeyCode
			// returns the numpad key codes and not
			// the regular number keys.

			if (ch >= '0' && ch <= '9')
			{
				// When the code equals the digit's character code, for example '5' and 53, the key
				// becomes D5. Any other code gives NumPad5.
				if (ch != code)
				{
					// numpad key.
					key = "NumPad" + key;
				}
				else
				{
					// regular number key.
					key = "D" + key;
				}
			}

			Keys result = Keys.None;

			// A name that is not a Keys member falls back to casting the numeric code.
			if (!Enum.TryParse<Keys>(key, out result))
				result = (Keys)code;

			return result;
		}

		private static Keys GetModifiers(int code)
		{
			// shift the modifiers into the most significant bits.
			return (Keys)((code << 16) & 0xFFFF0000);
		}

		private static MouseButtons GetMouseButtons(int button)
		{
			switch (button)
			{
				case 0: return MouseButtons.Left;
				case 1: return MouseButtons.Middle;
				case 2: return MouseButtons.Right;
			}

			// Any other value, including a negative one, gives None.
			return MouseButtons.None;
		}

		public override string ToString()
		{
			return string.Concat(
					base.ToString(),
					", Type: ", this.Type,
					", Pointer: ", this.Pointer,
					", Keyboard: ", this.Keyboard,
					", Parameters: ", this.Parameters);
		}

		public struct PointerInfo
		{
			/// <summary>
			/// A default struct leaves this false, so IsEmpty is true until the internal
			/// constructor runs.
			/// </summary>
			private bool _isNotEmpty;

			public bool IsEmpty
			{
				get { return !_isNotEmpty; }
				private set { _isNotEmpty = !value; }
			}

			public Point Location { get; private set; }

			public MouseButtons Button { get; private set; }

			public int WheelDelta { get; private set; }

			public Keys Modifiers { get; private set; }

			internal PointerInfo(Point location, MouseButtons button, int wheelDelta, Keys modifiers)
			{
				this = new PointerInfo();
				this.IsEmpty = false;
				this.Button = button;
				this.Location = location;
				this.Modifiers = modifiers;
				this.WheelDelta = wheelDelta;
			}

			public override string ToString()
			{
				return "PointerInfo { " +
					"Location=" + this.Location +
					", Button=" + this.Button +
					", WheelDelta=" + this.WheelDelta +
					" }";
			}
		}

		public struct KeyboardInfo
		{
			private bool _isNotEmpty;

			public bool IsEmpty
			{
				get	{	return !_isNotEmpty; }
				private set { _isNotEmpty = !value;	}
			}

			public Keys Modifiers { get; private set; }

			public int KeyValue { get; private set; }

			public Keys KeyCode { get; private set; }

			public Keys KeyData { get; private set; }

			internal KeyboardInfo(Keys keyCode, Keys modifiers, int keyValue)
			{
				this = new KeyboardInfo();
				this.IsEmpty = false;
				this.KeyCode = keyCode;
				this.Modifiers = modifiers;
				this.KeyValue = keyValue;
				// KeyData holds the key code in the low bits and the shifted modifiers in the high
				// bits.
				this.KeyData = keyCode | modifiers;
			}

			public override string ToString()
			{
				return "KeyboardInfo { " +
					" KeyCode=" + this.KeyCode +
					", Modifiers=" + this.Modifiers +
					", KeyValue=" + this.KeyValue +
					" }";
			}
		}

	}
}
