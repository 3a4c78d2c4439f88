/*
 * Declares a renderer contract for loading HTML or a URL, rendering widgets from JSON, turning SVG
 * into images, and loading culture and theme JSON. Implementers report readiness, errors and
 * completion through events and expose a pool flag and a zoom level. The completion delegate is
 * declared alongside it.
 */
using System;
using System.Drawing;

namespace Wisej.Design
{
    public interface IWebBrowserRenderer : IDisposable
    {
        string Html { get; set; }

        void Load(Uri url);

        string LastError { get; }

        bool IsReady { get; }

        bool IsPooled { get; set; }

        void Reset();

        void Show();

        void RenderWidget(string json, Size size);

        System.Threading.Tasks.Task<System.Drawing.Image> RenderSVG(string svg, Size size, string color);

        void LoadCulture(string json);

        void LoadTheme(string json);

        event EventHandler RendererReady;

        event EventHandler RenderingError;

        event RenderingCompletedHandler RenderingCompleted;

        int Zoom { get; set; }

    }

    public delegate void RenderingCompletedHandler(object sender, RenderingCompletedArgs e);
}
