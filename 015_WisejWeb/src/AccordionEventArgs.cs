/*
 * Describes an action on one accordion panel by the panel, its index and the kind of action; one
 * type only reports the action, the other also lets a handler cancel it.
 */
using System;

namespace Wisej.Web
{
	public class AccordionCancelEventArgs : System.ComponentModel.CancelEventArgs
	{
		/// <summary>
		/// The cancel argument is the starting value of the inherited Cancel flag, which handlers
		/// can then change.
		/// </summary>
		public AccordionCancelEventArgs(AccordionPanel panel, int panelIndex, bool cancel, AccordionAction action)
			: base(cancel)
		{
			this.Panel = panel;
			this.PanelIndex = panelIndex;
			this.Action = action;
		}

		public AccordionAction Action { get; private set; }

		public AccordionPanel Panel { get; private set; }

		public int PanelIndex { get; private set; }
	}

	public class AccordionEventArgs : EventArgs
	{
		public AccordionEventArgs(AccordionPanel panel, int panelIndex, AccordionAction action)
		{
			this.Panel = panel;
			this.PanelIndex = panelIndex;
			this.Action = action;
		}

		public AccordionAction Action { get; private set; }

		public AccordionPanel Panel { get; private set; }

		public int PanelIndex { get; private set; }
	}

}
