namespace Wisej.Core {
	/// <summary>
	/// Represents the method that handles the <see cref="ResponsiveProfileChanged"/> event raised by the Application object.
	/// </summary>
	public delegate void ResponsiveProfileChangedEventHandler(object sender, ResponsiveProfileChangedEventArgs e);

}
