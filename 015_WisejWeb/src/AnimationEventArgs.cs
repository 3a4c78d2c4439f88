using System;
using Wisej.Core;

namespace Wisej.Web
{

	/// <summary>
	/// Represents an animation event.
	/// </summary>
	public class AnimationEventArgs : EventArgs
	{
		internal AnimationEventArgs(WisejEventArgs args)
		{
			// The animation parameters are read dynamically; when Animation is missing, Target and
			// AnimationName stay null.
			dynamic parameters = args.Parameters;
			dynamic parameter = parameters.Animation;

			if (parameter != null)
			{
				// A target that is not a Control, or a name that is not a string, gives null
				// rather than an exception.
				this.Target = parameter.target as Control;
				this.AnimationName = parameter.name as string;
			}
		}

		/// <summary>
		/// Gets the name of the animation.
		/// </summary>
		public string AnimationName { get; private set; }

		/// <summary>
		/// Gets the target of the animation.
		/// </summary>
		public Control Target { get; private set; }
	}
}
