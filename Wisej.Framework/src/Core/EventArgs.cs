using System;

namespace Wisej.Core
{
	/// <summary>
	/// Application.HashChanged event arguments.
	/// </summary>
	public class HashChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new instance of HashChangedEventArgs.
		/// </summary>
		public HashChangedEventArgs(string value)
		{
			// The hash string is kept as given; it isn't checked for null.
			this.Hash = value;
		}

		/// <summary>
		/// Gets the current hash value.
		/// </summary>
		public string Hash
		{
			get;
			private set;
		}
	}

	/// <summary>
	/// Control.ResponsiveProfileChanged event arguments.
	/// </summary>
	public class ResponsiveProfileChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new instance of ResponsiveProfileChangedEventArgs.
		/// </summary>
		public ResponsiveProfileChangedEventArgs(ClientProfile oldValue, ClientProfile newValue)
		{
			// The constructor takes the old value first, but the properties are set new first;
			// don't swap the arguments when calling.
			this.CurrentProfile = newValue;
			this.PreviousProfile = oldValue;
		}

		/// <summary>
		/// Gets the current profile.
		/// </summary>
		public ClientProfile CurrentProfile
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the previous profile.
		/// </summary>
		public ClientProfile PreviousProfile
		{
			get;
			private set;
		}

	}

}
