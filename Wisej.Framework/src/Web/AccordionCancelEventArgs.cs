/*
 * Cancelable event data for an accordion panel action, holding the panel, its index and the
 * action, with Cancel starting at the constructor's value.
 */
namespace Wisej.Web
{
	using System;
	using System.ComponentModel;

	[ApiCategory("Containers/Accordion")]
	public class AccordionCancelEventArgs : CancelEventArgs
	{
		public AccordionCancelEventArgs(AccordionPanel panel, int panelIndex, bool cancel, AccordionAction action) : base(cancel)
		{
			Panel = panel;
			PanelIndex = panelIndex;
			Action = action;
		}
		public AccordionAction Action { get; private set; }

		public AccordionPanel Panel { get; private set; }

		public int PanelIndex { get; private set; }		
	}
}
