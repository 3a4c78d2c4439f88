using Wisej.Web;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Linq;

namespace Wisej.Core
{
	/// <summary>
	/// Provides access to the theme data defined at the client.
	/// </summary>
	[ApiCategory("General/Application")]
	public class ClientTheme : IWisejSerializable
	{
		#region Theme properties

		internal const string DefaultName = "Bootstrap-4";
		internal const string DefaultThemeFolder = "Themes";
		internal const string DefaultThemeFontsFolder = "Fonts";
		internal const string ThemeFileExtension = ".theme";
		internal const string MixinThemeFileExtension = ".mixin.theme";
		internal const string ThemeFileFilter = "Theme Files (*.theme)|*.theme";
		internal const string MixinThemeFileFilter = "Mixin Theme Files (*.mixin.theme)|*.mixin.theme";
		private string OriginalDefinitionString;

		private bool _mixinsApplied = false;

		/// <summary>
		/// Holds the location of the theme file.
		/// </summary>
		private string _filePath;

		/// <summary>
		/// Holds the time the theme definitions were last loaded.
		/// </summary>
		internal DateTime Timestamp;

		/// <summary>
		/// Holds the cached metric values computed from the theme.
		/// </summary>
		internal Dictionary<string, object> MetricsCache = new Dictionary<string, object>();

		/// <summary>
		/// Gets/Sets the flag to determine if this theme is a mixin.
		/// </summary>
		internal bool IsMixin { get; set; }

		/// <summary>
		/// Gets/sets the location of the theme file.
		/// </summary>
		internal string FilePath
		{
			// The getter never returns null. A theme loaded from resources reports an empty path.
			get => _filePath ?? string.Empty;
			set
			{
				_filePath = value;
				// Only a path ending in ".mixin.theme" marks the theme as a mixin. A null path
				// clears the flag.
				IsMixin = _filePath != null && _filePath.EndsWith(MixinThemeFileExtension);
			}
		}

		/// <summary>
		/// Gets/Sets the folder to use to load the themes.
		/// </summary>
		internal static string ProjectPath { get; set; }

		/// <summary>
		/// Gets the full path for the themes folder.
		/// </summary>
		internal static string ThemesPath => Path.Combine(ProjectPath ?? WisejContext.RootPath, DefaultThemeFolder);

		/// <summary>
		/// Holds the theme name.
		/// </summary>
		public string Name { get; internal set; }

		/// <summary>
		/// Holds the theme settings.
		/// </summary>
		public dynamic Settings { get; private set; }

		/// <summary>
		/// Holds the theme appearances.
		/// </summary>
		public dynamic Appearances { get; private set; }

		/// <summary>
		/// Holds the theme colors.
		/// </summary>
		public dynamic Colors { get; private set; }

		/// <summary>
		/// Holds the theme images.
		/// </summary>
		public dynamic Images { get; private set; }

		/// <summary>
		/// Holds the theme fonts.
		/// </summary>
		public dynamic Fonts { get; private set; }

		/// <summary>
		/// Holds the theme stylesheet definitions.
		/// </summary>
		public dynamic Stylesheet { get; private set; }

		#endregion
		#region Theme instances management

		static object _themeLocker = new object();

		/// <summary>
		/// Holds all the themes loaded with the <see cref="GetInstance(string)"/> method.
		/// </summary>
		internal static Dictionary<string, ClientTheme> ThemesCache = new Dictionary<string, ClientTheme>();

		/// <summary>
		/// Instantiates a new theme by name.
		/// The theme is loaded from the themes folder
		/// or from an embedded resource.
		/// </summary>
		internal static ClientTheme GetInstance(string name, bool reload)
		{
			ClientTheme theme = null;

			// load the theme definitions only once for the entire application.
			lock (_themeLocker)
			{
				try
				{
					// When reload is true the cache is bypassed and a fresh instance replaces the
					// cached one. Otherwise a file newer than the theme's Timestamp reloads the
					// cached instance in place, so holders of that instance see the new
					// definitions.
					if (!reload)
						ThemesCache.TryGetValue(name, out theme);

					// look in the themes folder for the theme file.
					string themeFilePath = GetThemeFilePath(name);
					if (themeFilePath != null)
					{
						// get the file modification date.
						var fi = new FileInfo(themeFilePath);
						if (theme == null)
						{
							theme = new ClientTheme(name);
							theme.FilePath = themeFilePath;
							LoadTheme(theme, ReadFile(themeFilePath));
							ThemesCache[name] = theme;
						}
						else if (fi.LastWriteTime > theme.Timestamp)
						{
							// if the theme files are modified since the last we read, reload the theme file.
							lock (theme)
							{
								LoadTheme(theme, ReadFile(themeFilePath));
								theme._mixinsApplied = false;
							}
						}
					}

					// if it still null look in the embedded resources.
					if (theme == null)
					{
						theme = new ClientTheme(name);
						LoadTheme(theme, ReadResource(name));
						ThemesCache[name] = theme;
					}
				}
				catch (Exception ex)
				{
					// log the error, fallback to the default theme.
					LogManager.Log(ex);

					// Any load failure falls back to the default theme, loaded from resources and
					// cached under the default name, so the returned theme's Name can differ from
					// the requested one.
					name = DefaultName;
					ThemesCache.TryGetValue(name, out theme);
					if (theme == null)
					{
						// instantiate and store the theme definitions.
						theme = new ClientTheme(name);
						LoadTheme(theme, ReadResource(name));
						ThemesCache[name] = theme;
					}
				}

				// A theme without appearances cannot style controls. This check also covers the
				// fallback theme.
				if ((theme != null) && ((theme.Appearances == null) || (theme.Appearances.Count == 0)))
					throw new ApplicationException("Invalid Theme");

				return theme;
			}
		}

		/// <summary>
		/// Instantiates a new theme by name. The theme is loaded from the themes folder
		/// or from an embedded resource.
		/// </summary>
		internal static ClientTheme GetInstance(string name)
			=> GetInstance(name, false);

		/// <summary>
		/// Instantiates a new theme by passing the complete theme definition.
		/// </summary>
		/// <param name="name">Extended theme name.</param>
		/// <param name="json">JSON string of the theme definitions.</param>
		public ClientTheme(string name, string json)
		{
			Name = name;
			LoadTheme(this, json);
		}

		/// <summary>
		/// Instantiate a new theme by passing the name of the base theme.
		/// </summary>
		/// <param name="name">Extended theme name.</param>
		/// <param name="baseTheme">Name of the base theme.</param>
		public ClientTheme(string name, ClientTheme baseTheme)
		{
			Name = name;
			// The base theme is serialized to camelCase JSON and parsed again, so this theme gets
			// its own copy of the definitions.
			LoadTheme(this, WisejSerializer.Serialize(baseTheme, WisejSerializerOptions.CamelCase));
		}

		/// <summary>
		/// Initializes a new theme and its internal dynamic properties.
		/// </summary>
		/// <param name="name">Theme name.</param>
		public ClientTheme(string name)
		{
			Name = name;
		}

		#region Theme file loaders

		private static string GetThemeFilePath(string name)
		{
			var path = Path.Combine(ThemesPath, name + ThemeFileExtension);
			if (File.Exists(path))
				return path;

			return null;
		}

		private static string ReadFile(string filePath)
			=> File.ReadAllText(filePath);

		private static string ReadResource(string name)
		{
			// look in the main assembly for the embedded theme file:
			// Themes\<name>.theme

			name += ThemeFileExtension;

			var stream = ResourceManager.GetResourceStream(name, DefaultThemeFolder, Wisej.Web.Application.GetMainAssembly(), false);
			if (stream != null)
			{
				// A failure reading the application's own resource is swallowed, and the lookup
				// falls through to the resources embedded with Wisej.
				try
				{
					using (var reader = new StreamReader(stream))
						return reader.ReadToEnd();
				}
				catch { }
				finally { stream.Dispose(); }
			}

			// get theme from Wisej embedded resources.
			using (stream = ResourceManager.GetResourceStream(name, DefaultThemeFolder, null, true))
			using (var reader = new StreamReader(stream))
				return reader.ReadToEnd();
		}

		private static void LoadTheme(ClientTheme target, string json)
		{
			// The timestamp is taken at load time and compared with the file's last write time in
			// GetInstance to decide whether to reload.
			target.Timestamp = DateTime.Now;

			// The raw JSON is kept so that ApplyThemeMixins can restore the unmixed theme before
			// applying mixins again.
			target.OriginalDefinitionString = json;
			var ccTheme = WisejSerializer.Parse(json);

			target.Fonts = ccTheme.fonts ?? new DynamicObject(4);
			target.Images = ccTheme.images ?? new DynamicObject(32);
			target.Colors = ccTheme.colors ?? new DynamicObject(32);
			target.Settings = ccTheme.settings ?? new DynamicObject();
			target.Appearances = ccTheme.appearances ?? new DynamicObject(128);
			target.Stylesheet = ccTheme.stylesheet ?? new DynamicObject();

			// clear the cache of metric values to force a reevaluation.
			target.MetricsCache.Clear();
		}

		#endregion
		#endregion
		#region Methods

		/// <summary>
		/// Gets the color instance by appearance, name and state.
		/// </summary>
		/// <param name="appearance">Appearance name.</param>
		/// <param name="name">Color name.</param>
		/// <param name="state">State name.</param>
		/// <returns></returns>
		public Color GetColor(string appearance, string name, string state = "default")
		{
			// if the color is a property or a style return it, otherwise look up the color in the theme colors
			// using the property value as the name of the color.
			// this way the value of the property can be either the direct color or the name of the color.
			var colorName = (ClientThemeReader.GetProperty(this, appearance, name, state) ?? ClientThemeReader.GetStyle(this, appearance, name, state)) as string;
			if (String.IsNullOrEmpty(colorName))
				return Color.Empty;

			return ClientThemeReader.GetThemeColor(this, colorName);
		}

		/// <summary>
		/// Gets the color instance by name.
		/// </summary>
		/// <param name="name">Color name.</param>
		/// <returns></returns>
		public Color GetColor(string name)
			=> ClientThemeReader.GetThemeColor(this, name);

		/// <summary>
		/// Translates the <see cref="Color"/> to an instance of the theme color
		/// if the color is a theme color or it's a system color and a theme
		/// color with the same name exists.
		/// Returns the original color otherwise.
		/// </summary>
		public Color TranslateColor(Color color)
		{
			if (color.IsEmpty)
				return color;
			else if (ClientThemeReader.IsThemeColor(color))
				return Color.FromArgb(GetColor(color.Name.Substring(1)).ToArgb());
			else if (color.IsSystemColor)
			{
				// theme color names are in camelCase.
				var name = color.Name;
				if (!String.IsNullOrEmpty(name))
					name = Char.ToLowerInvariant(name[0]) + name.Substring(1);
				var themeColor = GetColor(name);
				if (!themeColor.IsEmpty)
					return Color.FromArgb(themeColor.ToArgb());
			}
			return color;
		}

		/// <summary>
		/// Returns true if the <see cref="Color"/> instance is a theme color.
		/// Returns false otherwise.
		/// </summary>
		public bool IsThemeColor(Color color)
			=> ClientThemeReader.IsThemeColor(color);

		/// <summary>
		/// Returns true if the <see cref="Font"/> instance is a theme font.
		/// Returns false otherwise.
		/// </summary>
		public bool IsThemeFont(Font font)
			=> ClientThemeReader.IsThemeFont(font);

		/// <summary>
		/// Converts a <see cref="Font"/> instance to a theme font or <see cref="Font"/>.
		/// </summary>
		public Font TranslateFont(Font font)
		{
			if (font == null)
				return null;
			else if (ClientThemeReader.IsThemeFont(font))
			{
				var themeFont = GetFont(font.OriginalFontName.Substring(1));
				font = themeFont ?? font; // if we didn't find it in the theme, return the original.
			}
			else if (font.IsSystemFont)
			{
				var themeFont = GetFont(font.SystemFontName);
				font = themeFont ?? font; // if we didn't find it in the theme, return the original.
			}
			else
			{
				var themeFont = this.GetFont(font.OriginalFontName);
				if (themeFont != null)
				{
					// A theme font with a matching size, unit and style is used as it is.
					// Otherwise a derived font is built once and cached in the metrics cache under
					// the family, size, style and unit, so repeated translations reuse the same
					// instance.
					if ((themeFont.Size == font.Size) && (themeFont.Unit == font.Unit) && (themeFont.Style == font.Style))
						font = themeFont;
					else
					{
						// check if the custom font is in the cache.
						var key = $"{themeFont.FontFamily}, {font.Size}, {font.Style}, {font.Unit}";
						font = ClientThemeReader.ReadFromMetricsCache(this, key, () => themeFont.Change(font.Size, font.Style, font.Unit));
					}
				}
			}
			return font;
		}

		/// <summary>
		/// Gets the <see cref="Image"/> instance by appearance, name and state.
		/// </summary>
		/// <param name="appearance">Appearance name.</param>
		/// <param name="name">Image name.</param>
		/// <param name="state">State name.</param>
		/// <returns></returns>
		public Image GetImage(string appearance, string name, string state = "default")
		{
			// if the image is a property or a style return it, otherwise look up the image in the theme images
			// using the property value as the name of the image.
			// this way the value of the property can be either the direct image or the name of the image.
			var iamgeName = (ClientThemeReader.GetProperty(this, appearance, name, state) ?? ClientThemeReader.GetStyle(this, appearance, name, state)) as string;
			if (String.IsNullOrEmpty(iamgeName))
				return null;

			return ClientThemeReader.GetThemeImage(this, iamgeName);
		}

		/// <summary>
		/// Gets the <see cref="Image"/> instance by name.
		/// </summary>
		/// <param name="name">Image name.</param>
		/// <returns></returns>
		public Image GetImage(string name)
			=> ClientThemeReader.GetThemeImage(this, name);

		/// <summary>
		/// Gets the <see cref="Font"/> instance by appearance, name and state.
		/// </summary>
		/// <param name="appearance">Appearance name.</param>
		/// <param name="name">Font name.</param>
		/// <param name="state">State name.</param>
		/// <returns></returns>
		public Font GetFont(string appearance, string name, string state = "default")
		{
			// look up the font in the theme fonts
			// using the font value as the name of the font.
			var fontName = ClientThemeReader.GetProperty(this, appearance, name, state) as string;
			if (String.IsNullOrEmpty(fontName))
				return null;

			return ClientThemeReader.GetThemeFont(this, fontName);
		}

		/// <summary>
		/// Gets the <see cref="Font"/> instance by name.
		/// </summary>
		/// <param name="name">Font name.</param>
		/// <returns></returns>
		public Font GetFont(string name) 
			=> ClientThemeReader.GetThemeFont(this, name);

		/// <summary>
		/// Gets an object from the theme's style rules.
		/// If the value is a reference to a theme color, image, or font the actual instance is returned.
		/// </summary>
		public T GetStyle<T>(string appearance, string name, string state = "default")
		{
			var style = ClientThemeReader.GetStyle(this, appearance, name, state);
			if (style == null)
				return default;

			// A stored value that is not of type T throws an InvalidCastException.
			return (T)style;
		}

		/// <summary>
		/// Gets an object from the theme's properties.
		/// If the value is a reference to a theme color, image, or font the actual instance is returned.
		/// </summary>
		public T GetProperty<T>(string appearance, string name, string state = "default")
		{
			var property = ClientThemeReader.GetProperty(this, appearance, name, state);
			if (property == null)
				return default;

			return (T)property;
		}

		/// <summary>
		/// Returns the combined padding and border size for the specified appearance and state.
		/// </summary>
		/// <remarks>
		/// This method caches the computed padding for faster processing.
		/// </remarks>
		public Padding GetInsets(string appearance, string state = "default", bool includePadding = true)
			=> ClientThemeReader.GetInsets(this, appearance, state, includePadding);

		#endregion
		#region Theme mixins

		/// <summary>
		/// Returns a list with the parsed definitions of all the theme mixins in the project,
		/// or null when there are none.
		/// </summary>
		/// <returns></returns>
		private static IList GetThemeMixins(string[] mixins, bool designMode) 
		{
			List<string> mixinsList = new List<string>();

			// in design mode, use the name of the assembly being designed.
			var entryAsm = Wisej.Web.Application.GetMainAssembly();
			var entryAsmName = entryAsm?.GetName().Name;
			if (designMode)
				entryAsmName = WisejConfiguration.AssemblyName;

			// process the mixins in the resource assemblies first.
			foreach (var asm in ResourceManager.GetNonCoreResourceAssemblies())
			{
				// skip the main assembly.
				if ((asm == entryAsm) || (entryAsmName == asm.GetName().Name))
					continue;

				// get the embedded theme mixins.
				mixinsList.AddRange(GetThemeMixins(asm, mixins));
			}

			if (entryAsm != null)
			{
				mixinsList.AddRange(GetThemeMixins(entryAsm, mixins));
			}

			// read all the mixins in the .\Themes folder in the current directory
			// or use the mixin parameter to select which files to use.
			var themesPath = ThemesPath;
			if (Directory.Exists(themesPath))
			{
				// Without a list, only the top level of the Themes folder is scanned. With a list,
				// subfolders are searched too, but a file is taken only when its full path equals
				// the Themes folder combined with the listed name and the mixin extension.
				var themeMixinFiles = mixins == null ?
						Directory.EnumerateFiles(themesPath, "*.mixin.theme") :
						Directory.EnumerateFiles(themesPath, "*.mixin.theme", SearchOption.AllDirectories);

				foreach (var file in themeMixinFiles)
				{
					if ((mixins == null) || Array.FindIndex(mixins, f => String.Equals(Path.Combine(themesPath, Path.ChangeExtension(f, MixinThemeFileExtension)), file, StringComparison.InvariantCultureIgnoreCase)) >= 0)
					{
						using (var reader = new StreamReader(file))
						{
							var json = reader.ReadToEnd();
							if (!String.IsNullOrEmpty(json))
								mixinsList.Add(json);
						}
					}
				}
			}

			if (mixinsList.Count > 0)
			{
				// create a list with the parsed definitions of all the mixins.
				List<dynamic> mixinsDefs = new List<dynamic>();
				// Identical JSON texts are parsed once, so a mixin embedded in an assembly and
				// also present as a file is not applied twice. Order follows first occurrence:
				// resource assemblies, then the main assembly, then the Themes folder. Later
				// mixins override earlier ones.
				foreach (var mixin in mixinsList.Distinct().ToArray())
					mixinsDefs.Add(WisejSerializer.Parse(mixin));

				return mixinsDefs;
			}

			return null;
		}

		/// <summary>
		/// Returns a list of the theme mixins stored as embedded resources in the specified assembly.
		/// </summary>
		/// <param name="asm">Target assembly.</param>
		/// <param name="mixins">Names of additional mixins to return. When null, only the mixins in the Themes folder are returned.</param>
		/// <returns></returns>
		private static List<string> GetThemeMixins(Assembly asm, string[] mixins = null) 
		{
			// get all the embedded themes that end with .mixin.theme
			var result = new List<string>();
			var names = from name in asm.GetManifestResourceNames()
						where name.EndsWith(MixinThemeFileExtension)
						select name;

			foreach (var resName in names)
			{
				// we only include in this assembly the theme mixins in the main ./Themes subfolder.
				var parts = resName.Split('.');
				// Resource names are dot-separated, so the segment four from the end must be the
				// Themes folder. For example, in "Asm.Themes.Blue.mixin.theme" the parts are Asm,
				// Themes, Blue, mixin and theme, and parts[1] is "Themes". Mixins in other folders
				// are taken only when the list names them by their name without the final
				// extension.
				if ((parts.Length < 4) || !string.Equals(parts[parts.Length - 4], DefaultThemeFolder, StringComparison.InvariantCultureIgnoreCase))
				{
					if (mixins == null)
						continue;

					var name = Path.GetFileNameWithoutExtension(resName);
					if (Array.FindIndex(mixins, f => string.Equals(f, name, StringComparison.InvariantCultureIgnoreCase)) < 0)
						continue;
				}

				using (var stream = asm.GetManifestResourceStream(resName))
				{
					if (stream != null)
					{
						using (var reader = new StreamReader(stream))
						{
							var json = reader.ReadToEnd();
							if (!String.IsNullOrEmpty(json))
								result.Add(json);
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Applies a collection of Mixin objects on top of this Theme instance,
		/// allowing for further customization at the application level.
		/// </summary>
		internal ClientTheme ApplyThemeMixins(bool designMode, string[] mixins = null)
		{
			// The lock on this instance serializes mixin application for the shared cached theme.
			// Outside design mode mixins are applied only once, and later calls return without
			// re-reading any mixin sources. In design mode they are gathered and applied again on
			// every call.
			lock (this)
			{
				// apply mixins once only. 
				if (designMode || (!_mixinsApplied))
					ApplyThemeMixins(GetThemeMixins(mixins, designMode), designMode);
			}

			return this;
		}

		/// <summary>
		/// Applies a collection of Mixin objects on top of this Theme instance,
		/// allowing for further customization at the application level.
		/// Mixins are applied in order, allowing later items to override earlier ones.
		/// </summary>
		internal ClientTheme ApplyThemeMixins(IList mixins, bool designMode)
		{
			lock (this)
			{
				// apply mixins once only. 
				if (designMode || (!_mixinsApplied))
				{
					if (mixins != null && mixins.Count > 0)
					{
						// On a repeat application, which only design mode reaches, the theme is
						// first reloaded from the definition string saved by LoadTheme. Without
						// this reset, mixins would merge onto already-merged data and stylesheet
						// rules would be appended twice.
						if (_mixinsApplied)
							LoadTheme(this, OriginalDefinitionString);

						foreach (dynamic mixin in mixins)
						{
							if (mixin != null)
							{
								// colors/images/fonts/settings.
								this.Colors.Merge(mixin.colors);
								this.Images.Merge(mixin.images);
								this.Fonts.Merge(mixin.fonts);
								this.Settings.Merge(mixin.settings);

								// merges mixin appearances into the theme
								var mixinAppearances = (DynamicObject)mixin.appearances;
								if (mixinAppearances != null)
								{
									foreach (DynamicObject.Member appearanceNode in mixinAppearances)
									{
										dynamic mixinAppearance = appearanceNode.Value;
										var inherit = (string)mixinAppearance.inherit;
										dynamic targetAppearance = inherit == null ? null : this.Appearances[inherit];
										if (targetAppearance != null)
										{
											// extend a copy of the inherited theme appearance with the mixin states and components.
											targetAppearance = WisejSerializer.Parse(targetAppearance.ToString());
											ApplyStatesThemeMixin(targetAppearance, mixinAppearance);
											ApplyComponentsThemeMixin(targetAppearance, mixinAppearance);

											// The inherit key is dropped only when the copy still
											// names the same base, because the mixin content has
											// already been folded in. If the base appearance
											// itself inherits from something else, that link is
											// kept.
											if (inherit == targetAppearance.inherit)
												targetAppearance.Delete("inherit");

											this.Appearances[appearanceNode.Name] = targetAppearance;
										}
										else
										{
											// A mixin appearance whose base is missing or unnamed
											// is stored as it is, without its inherit key, and it
											// replaces any appearance of the same name.
											mixinAppearance.Delete("inherit");
											this.Appearances[appearanceNode.Name] = mixinAppearance;
										}
									}
								}

								// concatenates mixin stylesheet content to the end of the theme stylesheet.
								if (mixin.stylesheet != null && mixin.stylesheet.rules != null)
								{
									object[] mixinRules = mixin.stylesheet.rules;
									object[] themeRules = this.Stylesheet.rules;
									// An empty mixin rule array is assigned as it stands when the
									// theme has no rules. It is skipped when the theme already has
									// rules.
									if ((themeRules == null) || (themeRules.Length == 0))
										this.Stylesheet.rules = mixinRules;
									else if (mixinRules.Length > 0)
									{
										// The theme rules come first and the mixin rules after
										// them, so mixin rules override theme rules in the
										// stylesheet cascade. For example, 10 theme rules plus 3
										// mixin rules give 13 rules, and the mixin rules sit at
										// indices 10 to 12.
										string[] mergedRules = new string[mixinRules.Length + themeRules.Length];
										Array.Copy(themeRules, 0, mergedRules, 0, themeRules.Length);
										Array.Copy(mixinRules, 0, mergedRules, themeRules.Length, mixinRules.Length);
										this.Stylesheet.rules = mergedRules;
									}
								}
							}
						}
					}

					// This is set even when no mixins were found, so an empty project is not
					// scanned again outside design mode.
					_mixinsApplied = true;
				}
			}

			return this;
		}

		private void ApplyComponentsThemeMixin(dynamic target, dynamic mixin)
		{
			if (target == null || mixin == null || mixin.components == null)
				return;

			dynamic components = target.components;
			if (components == null)
				target.components = components = new DynamicObject();

			// merge the mixin components into the target components.
			foreach (var component in mixin.components)
			{
				dynamic type = components[component.Name];
				if (type != null)
				{
					ApplyStatesThemeMixin(type, component.Value);
					ApplyComponentsThemeMixin(type, component.Value);
				}
				else
				{
					components[component.Name] = component.Value;
				}
			}
		}

		private void ApplyStatesThemeMixin(dynamic target, dynamic mixin)
		{
			if (target == null || mixin == null || mixin.states == null)
				return;

			dynamic states = target.states;
			if (states == null)
				target.states = states = new DynamicObject();

			// merge the mixin states into the target states.
			foreach (var state in mixin.states)
			{
				dynamic stateType = states[state.Name];
				if (stateType != null)
				{
					dynamic mixinStyles = state.Value.styles;
					dynamic mixinProperties = state.Value.properties;
					dynamic baseStyles = stateType.styles;
					dynamic baseProperties = stateType.properties;

					// merge/apply the style changes.
					if (baseStyles != null)
						baseStyles.Merge(mixinStyles);
					else
						stateType.styles = mixinStyles;

					// merge/apply the property changes.
					if (baseProperties != null)
						baseProperties.Merge(mixinProperties);
					else
						stateType.properties = mixinProperties;
				}
				else
				{
					states[state.Name] = state.Value;
				}
			}
		}

		#endregion

		#region IWisejSerializable

		/// <summary>
		/// Serializes the theme with the correct names.
		/// </summary>
		bool IWisejSerializable.Serialize(TextWriter writer, WisejSerializerOptions options)
		{
			// disable VB properties.
			options &= ~WisejSerializerOptions.ToVBProperties;

			var serialized = new {
				name = Name,
				settings = Settings,
				fonts = Fonts,
				images = Images,
				colors = Colors,
				appearances = Appearances,
				stylesheet = Stylesheet
			};

			writer.Write(WisejSerializer.Serialize(serialized, options));

			return true;
		}

		#endregion
	}
}
