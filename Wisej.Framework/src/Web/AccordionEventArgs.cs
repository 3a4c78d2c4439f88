/*
 * Event data for an accordion panel action, holding the panel, its index and the action, all fixed
 * when the object is built.
 */
namespace Wisej.Web
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Forms;

	[ApiCategory("Containers/Accordion")]
	public class AccordionEventArgs : EventArgs
	{
		public AccordionEventArgs(AccordionPanel panel, int panelIndex, AccordionAction action)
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
