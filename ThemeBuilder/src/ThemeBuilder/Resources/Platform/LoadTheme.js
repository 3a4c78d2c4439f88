// Loads a theme into the page: __WisejLoadTheme(json) styles every element that names its
// appearance in a data-appearance attribute (on the built-in preview page it first draws one
// such element per appearance); __WisejSetWidgetState(key, state, on) shows or clears a state;
// a click on such an element is reported to the host as NetInterop.OnElementClick(key).
(function () {

	var theme = null;
	var activeStates = {};

	function toArray(value) {
		return Array.isArray(value) ? value : [value, value, value, value];
	}

	function color(value) {
		return (theme.colors && theme.colors[value]) || value;
	}

	function px(value) {
		return typeof value === "number" ? value + "px" : value;
	}

	function sides(value, map) {
		return toArray(value).map(function (v) { return map(v == null ? 0 : v); }).join(" ");
	}

	function font(name) {
		var f = (theme.fonts && theme.fonts[name]) || (typeof name === "object" ? name : null);
		if (!f) return {};
		return {
			fontFamily: (f.family || []).join(","),
			fontSize: px(f.size || 13),
			fontWeight: f.bold ? "bold" : (f.weight || "normal"),
			fontStyle: f.italic ? "italic" : "normal"
		};
	}

	// the states of an appearance and of the appearances it inherits, base first.
	function chain(key) {
		var result = [], parts = key.split("/");
		var appearance = theme.appearances[parts[0]];
		for (var i = 1; appearance && i < parts.length; i++)
			appearance = appearance.components && appearance.components[parts[i]];
		if (!appearance) return result;
		if (appearance.inherit && theme.appearances[appearance.inherit])
			result = chain(appearance.inherit);
		result.push(appearance.states || {});
		return result;
	}

	function css(styles, properties) {
		var s = {};
		for (var name in styles) {
			var v = styles[name];
			switch (name) {
				case "backgroundColor": s.backgroundColor = color(v); break;
				case "backgroundImage": s.backgroundImage = "url(" + ((theme.images && theme.images[v]) || v) + ")"; break;
				case "color": s.borderColor = sides(v, color); break;
				case "width": s.borderWidth = sides(v, px); break;
				case "style": s.borderStyle = sides(v, String); break;
				case "radius": s.borderRadius = sides(v, px); break;
				case "shadow": s.boxShadow = v; break;
				case "opacity": s.opacity = v; break;
			}
		}
		for (var name in properties) {
			var v = properties[name];
			switch (name) {
				case "textColor": s.color = color(v); break;
				case "padding": s.padding = sides(v, px); break;
				case "margin": s.margin = sides(v, px); break;
				case "width": case "height": case "minWidth": case "minHeight": s[name] = px(v); break;
				case "font": var f = font(v); for (var k in f) s[k] = f[k]; break;
			}
		}
		return s;
	}

	function apply(element) {
		var key = element.getAttribute("data-appearance");
		var on = activeStates[key] || {};
		element.removeAttribute("style");
		chain(key).forEach(function (states) {
			for (var state in states) {
				if (state === "default" || on[state]) {
					var s = css(states[state].styles || {}, states[state].properties || {});
					for (var k in s) element.style[k] = s[k];
				}
			}
		});
	}

	function applyAll() {
		var elements = document.querySelectorAll("[data-appearance]");
		for (var i = 0; i < elements.length; i++)
			apply(elements[i]);
	}

	function drawPreview(container) {
		container.innerHTML = "";
		var keys = Object.keys(theme.appearances || {}).sort();
		keys.forEach(function (key) {
			var element = document.createElement("div");
			element.className = "preview-item";
			element.setAttribute("data-appearance", key);
			element.textContent = theme.appearances[key].text || key;
			var components = theme.appearances[key].components || {};
			Object.keys(components).forEach(function (name) {
				var child = document.createElement("span");
				child.setAttribute("data-appearance", key + "/" + name);
				child.textContent = name;
				element.appendChild(child);
			});
			container.appendChild(element);
		});
	}

	window.__WisejLoadTheme = function (json) {
		theme = typeof json === "string" ? JSON.parse(json) : json;
		var container = document.getElementById("wisej-preview");
		if (container) drawPreview(container);
		applyAll();
	};

	window.__WisejSetWidgetState = function (key, state, on) {
		activeStates[key] = activeStates[key] || {};
		activeStates[key][state] = on;
		if (theme) applyAll();
	};

	document.addEventListener("click", function (e) {
		for (var element = e.target; element && element.getAttribute; element = element.parentNode) {
			var key = element.getAttribute("data-appearance");
			if (key) {
				e.stopPropagation();
				if (window.NetInterop) window.NetInterop.OnElementClick(key);
				return;
			}
		}
	}, true);
})();
