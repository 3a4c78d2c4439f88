/*
 * Holds the fixed set of named mouse cursors, each created once as a shared static Cursor built
 * from a .NET-style name and a CSS cursor keyword. The static constructor builds every cursor
 * first and then fills Names by reflecting over the class's public static properties. That gives a
 * list of the cursor names without keeping a second hand-written list in step. No instances of the
 * class can be created.
 */
namespace Wisej.Web {
    using System.Windows.Forms;

    /// <summary>
    ///    Predefined mouse cursors for use with <see cref="Cursor"/>.
    /// </summary>
    public sealed class Cursors {
        /// <summary>
        /// Runs once, before the first use of any member, so every property below is non-null by
        /// the time callers read it.
        /// </summary>
        static Cursors() {
            Arrow = new Cursor("Arrow", "arrow");
            Cross = new Cursor("Cross", "crosshair");
            Default = new Cursor("Default", "default");
            Hand = new Cursor("Hand", "pointer");
            Help = new Cursor("Help", "help");
            HSplit = new Cursor("HSplit", "row-resize");
            IBeam = new Cursor("IBeam", "text");
            No = new Cursor("No", "not-allowed");
            SizeAll = new Cursor("SizeAll", "move");
            SizeNESW = new Cursor("SizeNESW", "nesw-resize");
            SizeNS = new Cursor("SizeNS", "n-resize");
            SizeNWSE = new Cursor("SizeNWSE", "nwse-resize");
            SizeWE = new Cursor("SizeWE", "w-resize");
            VSplit = new Cursor("VSplit", "col-resize");
            WaitCursor = new Cursor("WaitCursor", "wait");
            // Move maps to the same CSS keyword as SizeAll, so the two look the same but are
            // separate Cursor objects.
            Move = new Cursor("Move", "move");
            SizeNE = new Cursor("SizeNE", "ne-resize");
            SizeSE = new Cursor("SizeSE", "se-resize");
            SizeSW = new Cursor("SizeSW", "sw-resize");
            SizeNW = new Cursor("SizeNW", "nw-resize");

            // build the names list from the static property list of the Cursors class
            System.Reflection.PropertyInfo[] properties = typeof(Cursors).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            // Names is internal, so the Public|Static filter leaves it out and the array holds
            // only the 20 cursor property names, in the order reflection returns them. Adding a
            // new public static Cursor property is enough to include it here.
            Cursors.Names = new string[properties.Length];
            for (int i = 0; i < Cursors.Names.Length; i++)
                Cursors.Names[i] = properties[i].Name;
        }

        /// <summary>
        /// Private, so the class works only as a static container for the cursor values.
        /// </summary>
        private Cursors() {
        }

        /// <summary>
        /// List of the public cursor property names, filled once by the static constructor. Outside
        /// code can read it but never reassign it.
        /// </summary>
        internal static string[] Names { get; private set; }

        public static Cursor Arrow { get; private set; }
        public static Cursor Cross { get; private set; }
        public static Cursor Default { get; private set; }
        public static Cursor Hand { get; private set; }
        public static Cursor Help { get; private set; }
        public static Cursor HSplit { get; private set; }
        public static Cursor IBeam { get; private set; }
        public static Cursor No { get; private set; }
        public static Cursor SizeAll { get; private set; }
        public static Cursor SizeNESW { get; private set; }
        public static Cursor SizeNS { get; private set; }
        public static Cursor SizeNWSE { get; private set; }
        public static Cursor SizeWE { get; private set; }
        public static Cursor VSplit { get; private set; }
        public static Cursor WaitCursor { get; private set; }
        public static Cursor Move { get; private set; }
        public static Cursor SizeNE { get; private set; }
        public static Cursor SizeSE { get; private set; }
        public static Cursor SizeSW { get; private set; }
        public static Cursor SizeNW { get; private set; }
    }
}
