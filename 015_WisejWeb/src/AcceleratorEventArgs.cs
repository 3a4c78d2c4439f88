/*
 * Pairs the key data kept by KeyEventArgs with the component the accelerator event concerns.
 */
namespace Wisej.Web
{
    public class AcceleratorEventArgs : KeyEventArgs
    {
        public AcceleratorEventArgs(Keys keyData, Core.IWisejComponent component)
            : base(keyData)
        {
            this.Component = component;
        }

        public Core.IWisejComponent Component { get; private set; }
    }
}
