using System;

namespace Wisej.Web;

[ApiCategory("Data Binding")]
public class ItemChangedEventArgs
	: EventArgs
{
	/// <summary>
	/// Internal, so only the framework creates these; callers read Index.
	/// </summary>
	internal ItemChangedEventArgs(int index)
	{
		this.Index = index;
	}

	/// <summary>
	/// Gets the index of the row that with the position change.
	/// </summary>
	public int Index { get; private set; }
}
