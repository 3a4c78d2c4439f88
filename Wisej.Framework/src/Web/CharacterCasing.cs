namespace Wisej.Web {
	/// <summary>
	/// Specifies the case of characters in a text control.
	/// </summary>
	public enum CharacterCasing {
		Normal = 0,
		Upper = 1,
		Lower = 2,
		/// <summary>
		/// Converts the first character of each word to uppercase.
		/// </summary>
		Capitalize = 3,
	}
}
