using System.Runtime.Versioning;
using System.Web;
using System.Web.UI;
using Wisej.Core;
using Wisej.Web.Ext.ChartJS;

namespace Wisej.Web.Ext.ChartJS
{
    public class Scale
    {
        public Scale()
        {
        }

        /// <summary>
        /// Gets or sets how the axis places its values.
        /// </summary>
        public ScaleType Type { get; set; }
    }
}
