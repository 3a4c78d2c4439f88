using Wisej.Core;

// the framework's own embedded resources (themes, platform files) are found through this attribute.
[assembly: WisejResources(RootName: "Wisej")]
