namespace Wisej.Web.Ext.GoogleMaps {
    /// <summary>
    /// Specifies the mode of transport to use when displaying direction.
    /// </summary>
    public enum TravelMode { Bicycling, Driving, Transit, Walking };
}
