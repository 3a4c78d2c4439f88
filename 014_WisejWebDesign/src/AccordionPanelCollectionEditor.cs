using System.ComponentModel.Design;
using System.Windows.Forms;
using Wisej.Core.Design;

namespace Wisej.Web.Design
{
	/// <summary>
	/// Defines a collection editor for collections of <see cref="AccordionPanel"/>.
	/// </summary>
	internal class AccordionPanelCollectionEditor : CollectionEditorBase<AccordionPanel, Accordion.PanelCollection>
	{
	}
}
