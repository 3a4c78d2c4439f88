namespace Wisej.Web {
	/// <summary>
	/// Specifies the timing function of an animation.
	/// </summary>
	public enum AnimationTiming {
		/// <summary>
		/// Uses the default timing of the animation.
		/// </summary>
		Default = 0,
		Ease = 1,
		EaseIn = 2,
		EaseOut = 3,
		EaseInOut = 4,
		Linear = 5,
	}
}
