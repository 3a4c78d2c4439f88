/*
 * A right-docked task bar item that renders its content as HTML, sends its own client class name
 * to the browser, and hides Text and AllowHtml from designers because assignments to both are
 * discarded.
 */
namespace Wisej.Web
{
    using System.ComponentModel;
    [ApiCategory("Containers/Desktop")]
    public class DesktopTaskBarItemDateTime : DesktopTaskBarItem
    {
        private const string ClassName = "wisej.web.DesktopTaskBarItemDateTime";
        public DesktopTaskBarItemDateTime()
        {
            // Set through the base property; the override's
            // setter ignores later assignments, so this value stays true.
            base.AllowHtml = true;
            // Matches the DefaultValue on Position, so a new item reports Right as unchanged and
            // the designer does not serialize it.
            this.Position = LeftRightAlignment.Right;
        }
        [DefaultValue(LeftRightAlignment.Right)]
        public override LeftRightAlignment Position { get => base.Position; set => base.Position = value; }
        protected override void OnWebRender(dynamic config)
        {
            base.OnWebRender((object)config);
            // Assigned after the base render so this class name takes precedence over any
            // className the base wrote into the config.
            config.className = ClassName;
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text { get => string.Empty; set { } }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AllowHtml { get => base.AllowHtml; set { } }
    }
}
