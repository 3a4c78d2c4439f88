/*
 * wisej-client.js: a stand-in for the framework's browser client library, which is not in the tree.
 *
 * The framework (Wisej.Framework) runs the application on the server and only describes the controls to a
 * renderer in the browser. This plain script (no libraries, no build step) is that renderer in its
 * plainest form. The host serves it beside the app folder; an app's Default.html loads it with
 * <script src="wisej-client.js"></script>.
 *
 * It speaks the framework's JSON protocol against app.wx (POST, JSON body, one request at a time):
 *  - Load {type:1, clientId, browser fields}; Init (action 1) gives the session id, the theme and
 *    keepAliveInterval (KeepAlive {type:8} is sent on it).
 *  - Create (2) / Update (3) configs become absolutely positioned HTML elements keyed by id, attached
 *    under their "parent" (windows, pages and message boxes under <body>); Destroy (4) removes them;
 *    Eval (5) runs the few calls the server makes on these controls and answers callbacks with the
 *    app event "callback"; Exit (9) clears the page; Data (10) answers DataCount (13) / DataRead (12),
 *    which fill the grid; Exception (11) is shown.
 *  - User actions go back as Event {type:2, state:[{id,...}], application:[{id:"app",...}],
 *    events:[{id,type,args}]}, with the keys each control's OnWebUpdate/OnWebEvent reads: "execute"
 *    where the control wires it, else "tap"; typed text as state {id,value}; focus changes as the app
 *    state {version, focusedControl, activeWindow} (from which the server moves the focus) plus the
 *    wired focusin/focusout events; list/combo/grid/tree selections and grid cell edits as the events
 *    those controls wire; window close and move; the splitter distance as state; a Movable control
 *    (startmove/endmove wired) dragged, its x, y as state; a resizable edge dragged, the new size as
 *    state; the tools of a grid or tree as small buttons sending toolClick {Tool: id}.
 *  - A grid shows its child controls (docked panels...) over it, its cells inside its padding, and a
 *    cell's {widget, widgetDock} control in the cell; a cell is edited while the server keeps its
 *    editor open (editCell/closeEditor) and shows the value the server keeps.
 * Page scripts add client classes through window.WisejClient.classes (e.g. chartjs.js, an app's own form).
 * Only the class names and keys the server writes are handled; the only styling is position, size,
 * visibility, borders and the colours and fonts the configs send (theme colours and fonts looked up).
 * The server sizes a window's client area as the window less a 1px border, so the caption and main
 * menu drawn here are added to the window's height.
 */
(function () {
	"use strict";

	var clientId = Math.random().toString(36).slice(2) + Date.now().toString(36);
	var sid = null, theme = {}, comps = {}, owners = {}, pending = {}, queue = Promise.resolve();
	var appVersion = null, focused = null, wantFocus, settingFocus = false, topZ = 100, keepAlive = null;

	// ---- helpers ----
	function el(tag, css, parent) {
		var e = document.createElement(tag);
		if (css) e.style.cssText = css;
		if (parent) parent.appendChild(e);
		return e;
	}
	function field(type, parent, css) { var e = el("input", css || "margin:0 4px 0 0", parent); e.type = type; return e; }
	function clk(e, f) { e.addEventListener("click", function (ev) { if (!ev._done) { ev._done = true; f(ev); } }); return e; } // innermost handler wins.
	function list(d) { return d === undefined || d === null ? [] : (Array.isArray(d) ? d : [d]); }
	function text(html) { var e = el("div"); e.innerHTML = html || ""; return e.textContent; }
	function wired(o, name) { return (o.c.wiredEvents || []).some(function (w) { return w === name || w.indexOf(name + "(") === 0; }); }
	function color(v) {
		for (var n = 0; typeof v === "string" && theme.colors && theme.colors[v] != null && n < 5; n++) v = theme.colors[v];
		return typeof v === "string" ? v : "";
	}
	function font(s, f) {
		if (typeof f === "string") f = theme.fonts && theme.fonts[f];
		f = f || {};
		s.fontFamily = f.family ? [].concat(f.family).join(",") : "";
		s.fontSize = f.size ? f.size + (f.unit || "px") : "";
		s.fontWeight = f.bold ? "bold" : "";
		s.fontStyle = f.italic ? "italic" : "";
		s.textDecoration = f.decoration || "";
	}
	function align(s, a) { // ContentAlignment names into flex alignment.
		a = String(a || "middleLeft").toLowerCase();
		s.alignItems = a.indexOf("top") === 0 ? "flex-start" : a.indexOf("bottom") === 0 ? "flex-end" : "center";
		s.justifyContent = /right$/.test(a) ? "flex-end" : /center$/.test(a) ? "center" : "flex-start";
		s.textAlign = /right$/.test(a) ? "right" : /center$/.test(a) ? "center" : "left";
	}
	function border(s, b) { s.border = !b || b === "none" ? "" : "1px " + (b === "dotted" || b === "dashed" ? b : "solid") + " #999"; }

	// ---- transport ----
	function send(msg) {
		var p = queue.then(function () {
			if (msg.type !== 1) msg.sid = sid;
			msg.clientId = clientId;
			return fetch("app.wx", { method: "POST", headers: { "Content-Type": "application/json" }, body: JSON.stringify(msg) })
				.then(function (r) { return r.text(); })
				.then(function (t) { return t ? process(JSON.parse(t)) : undefined; });
		});
		queue = p.catch(function (e) { showError(String(e)); });
		return p;
	}
	function post(events, app) { // pending state goes with every event.
		var msg = { type: 2, state: Object.keys(pending).map(function (id) { return pending[id]; }), events: events || [] };
		msg.state.forEach(function (v) { if (comps[v.id]) Object.assign(comps[v.id].c, v); }); // as the server keeps it: not echoed back.
		pending = {};
		if (app) msg.application = [Object.assign({ id: "app", version: appVersion }, app)];
		return send(msg);
	}
	function fire(id, type, args) {
		if (!(comps[id] && comps[id].c.enabled === false)) post([{ id: id, type: type, args: args || {} }]);
	}
	function windowOf(id) {
		for (var o = comps[id]; o; o = comps[o.c.parent]) if (o.c.topLevel) return o.c.id;
		return null;
	}

	// ---- responses ----
	function process(actions) {
		var data, dirty = {}, evals = [];
		list(actions).forEach(function (a) {
			switch (a.type) {
				case 1: init(a.data); break;
				case 2: case 3: list(a.data).forEach(function (c) { merge(c, a.type === 2); dirty[c.id] = 1; }); break;
				case 4: list(a.data).forEach(function (id) { destroy(id, dirty); }); break;
				case 5: evals = evals.concat(list(a.data)); break;
				case 9: exit(); break;
				case 10: data = a.data; break;
				case 11: list(a.data).forEach(function (x) { showError(text(x.message), x.nosession); }); break;
			}
		});
		render(dirty);
		evals.forEach(evaluate);
		return data;
	}
	function init(d) {
		sid = d.sessionId;
		theme = d.theme || {};
		clearInterval(keepAlive);
		if (d.keepAliveInterval > 0) keepAlive = setInterval(function () { send({ type: 8 }); }, d.keepAliveInterval);
	}
	function merge(c, create) {
		if (c.id === "app") {
			if ("version" in c) appVersion = c.version;
			if (c.focusedControl) wantFocus = c.focusedControl;
			if (c.activeWindow && comps[c.activeWindow]) front(comps[c.activeWindow]);
			return;
		}
		var o = comps[c.id];
		if (!o || create) {
			if (o && o.el) remove(o);
			o = comps[c.id] = { c: {}, kids: o && o.kids };
		}
		c = Object.assign({}, c);
		if ("items" in c) { items(o, c.items); delete c.items; } // a batch of changes, applied once.
		if (c.columns === null) delete c.columns; // null: unchanged.
		if (c.panels === null) delete c.panels;
		Object.assign(o.c, c);
		o.d = Object.assign(o.d || {}, c);
		if ("nodes" in c) o.kids = (c.nodes || []).slice();
		if ("parentNode" in c) Object.keys(comps).forEach(function (k) { // a tree node removed or moved leaves its old parent.
			var l = comps[k].kids, i = l && k !== c.parentNode ? l.indexOf(c.id) : -1;
			if (i > -1) l.splice(i, 1);
		});
		var p = comps[c.parentNode]; // a tree node added later names its parent and index.
		if (p && "index" in c) {
			p.kids = p.kids || [];
			if (p.kids.indexOf(c.id) < 0) p.kids.splice(c.index, 0, c.id);
		}
	}
	function items(o, d) { // applies the {clear, deleted, modified, added} batch of a list or combo box.
		if (!d) return;
		var old = d.clear ? [] : (o.items || []), res = [], add = {}, mod = {}, del = {}, max = -1, p = 0, i;
		(d.added || []).forEach(function (x) { add[x.index] = x; max = Math.max(max, x.index); });
		(d.modified || []).forEach(function (x) { mod[x.index] = x; });
		(d.deleted || []).forEach(function (x) { del[x] = 1; max = Math.max(max, x); });
		for (i = 0; i <= max || p < old.length; i++) {
			if (add[i]) res.push(add[i]);
			else if (del[i]) p++;
			else if (p < old.length) res.push(mod[i] || old[p++]);
		}
		o.items = res;
	}
	function destroy(id, dirty) {
		var o = comps[id];
		if (!o || o.c.className === "wisej.web.AlertBox") return; // an alert box closes by itself.
		remove(o);
		delete comps[id];
		var p = comps[o.c.parentNode];
		if (p && p.kids && p.kids.indexOf(id) > -1) p.kids.splice(p.kids.indexOf(id), 1);
		if (owners[id]) dirty[owners[id]] = 1;
	}
	function remove(o) { [o.el, o.mask].forEach(function (e) { if (e && e.parentNode) e.parentNode.removeChild(e); }); }
	function exit() {
		clearInterval(keepAlive);
		Object.keys(comps).forEach(function (id) { remove(comps[id]); });
		comps = {};
		sid = null;
	}
	function showError(message, nosession) {
		var e = el("div", "position:fixed;top:8px;left:50%;transform:translateX(-50%);z-index:100001;background:#fee;" +
			"border:1px solid #c00;color:#900;padding:8px 12px;max-width:80%;cursor:pointer", document.body);
		e.textContent = message + (nosession ? " (the session is no longer valid: reload the page)" : "");
		e.onclick = function () { e.parentNode.removeChild(e); };
	}

	// ---- rendering ----
	function render(dirty) {
		var upd = {};
		Object.keys(dirty).forEach(function (id) {
			var o = comps[id], k = o && K[o.c.className];
			if (!o) return;
			if (k ? !k.noel : "width" in o.c) build(o); // components without geometry are parts of their owner.
			upd[id] = 1;
			for (var x = id, n = 0; owners[x] && n < 50; n++) upd[x = owners[x]] = 1;
		});
		Object.keys(comps).forEach(function (id) { if (comps[id].el) attach(comps[id]); });
		Object.keys(upd).forEach(function (id) {
			var o = comps[id], k = o && K[o.c.className];
			if (k && k.upd && (o.el || k.noel)) k.upd(o);
		});
		Object.keys(comps).forEach(function (id) { // containers that lay out their children.
			var o = comps[id], k = K[o.c.className];
			if (k && k.post && o.el) k.post(o);
		});
		if (wantFocus !== undefined) {
			var t = comps[focused = wantFocus];
			wantFocus = undefined;
			if (t && t.inp) { settingFocus = true; t.inp.focus(); settingFocus = false; }
		}
	}
	function build(o) {
		var c = o.c, k = K[c.className] || {}, s, d = o.d || {};
		if (!o.el) {
			o.el = o.box = el("div", "position:absolute;box-sizing:border-box");
			o.el._wid = c.id;
			if (k.make) k.make(o);
			o.face = o.face || o.el; // the element that takes the colours.
			o.disp = o.el.style.display;
			o.bg = o.face.style.backgroundColor;
			o.fg = o.face.style.color;
			clk(o.el, function (ev) {
				if (k.click) k.click(o, ev);
				else if (wired(o, "execute")) fire(c.id, "execute");
				else if (wired(o, "tap")) fire(c.id, "tap");
			});
			o.el.addEventListener("mousedown", function (ev) { // a Movable control (startmove/endmove wired) is dragged; x, y go back as state.
				if (ev._moving || ev.button || !wired(o, "startmove") || c.allowMove === false || /^(INPUT|TEXTAREA|SELECT)$/.test(ev.target.tagName)) return;
				ev._moving = true;
				var x = ev.clientX - o.el.offsetLeft, y = ev.clientY - o.el.offsetTop, moved = false;
				track(ev, function (e) {
					if (!moved) fire(c.id, "startmove");
					moved = true;
					o.el.style.left = e.clientX - x + "px";
					o.el.style.top = e.clientY - y + "px";
				}, function () {
					if (!moved) return;
					function stop(e) { e.stopPropagation(); } // no click at the end of a drag.
					o.el.addEventListener("click", stop, true);
					setTimeout(function () { o.el.removeEventListener("click", stop, true); }, 0);
					pending[c.id] = { id: c.id, x: o.el.offsetLeft, y: o.el.offsetTop };
					fire(c.id, "endmove");
				});
			});
		}
		s = o.el.style;
		if (!k.own) { // geometry only from what this response changed (a window may have been centered).
			if (d.x != null) s.left = d.x + "px";
			if (d.y != null) s.top = d.y + "px";
			if (d.width != null) s.width = d.width + "px";
			if (d.height != null) s.height = d.height + "px";
		}
		if (d.resizableEdges) edges(o, d.resizableEdges);
		s.display = c.visible === false ? "none" : o.disp;
		o.face.style.backgroundColor = color(c.backgroundColor) || o.bg;
		o.face.style.color = color(c.textColor) || o.fg;
		font(s, c.font);
		o.el.title = c.toolTipText ? text(c.toolTipText) : "";
		s.opacity = c.enabled === false ? "0.6" : "";
		if (o.inp) o.inp.disabled = c.enabled === false;
		o.d = null;
	}
	function attach(o) {
		var c = o.c, p = comps[c.parent], target = p && p.el ? p.box : (c.topLevel ? document.body : null);
		if (o.cell || p && p.hold && (p.c.controls || []).indexOf(c.id) < 0) target = o.cell || p.hold; // a grid cell's widget, or embedded in a grid.
		if (!target) { // no parent (an embedded editor, a removed control): not shown.
			if (o.el.parentNode && !p) o.el.parentNode.removeChild(o.el);
			return;
		}
		if (o.el.parentNode !== target) target.appendChild(o.el);
		if (c.topLevel) { if (!o.z) front(o); o.el.style.zIndex = o.z; }
		var i = p && p.c.controls ? p.c.controls.indexOf(c.id) : -1; // the first child is on top.
		if (i > -1) o.el.style.zIndex = p.c.controls.length - i;
	}
	function front(o) { // pages and desktops stay under the windows.
		o.z = K[o.c.className] && K[o.c.className].under ? 1 : topZ += 2;
		if (o.el) o.el.style.zIndex = o.z;
		if (o.mask) o.mask.style.zIndex = o.z - 1;
	}
	function mask(o, on) {
		if (on && !o.mask) o.mask = el("div", "position:fixed;left:0;top:0;right:0;bottom:0;background:rgba(0,0,0,.15)", document.body);
		if (o.mask) { o.mask.style.display = on && o.c.visible !== false ? "" : "none"; o.mask.style.zIndex = (o.z || topZ) - 1; }
	}
	function input(o, tag, css) { return o.face = o.inp = el(tag, "box-sizing:border-box;width:100%;height:100%;font:inherit;margin:0;" + (css || ""), o.el); }
	function check(o, type) {
		o.el.style.cssText += ";display:flex;align-items:center;cursor:default;white-space:nowrap";
		o.inp = field(type, o.el);
		o.lbl = el("span", "", o.el);
	}
	function caption(o, h, css) { // a header bar with a text, and a client box under it.
		o.cap = el("div", "height:" + h + "px;line-height:" + h + "px;padding:0 6px;overflow:hidden;white-space:nowrap;user-select:none;" + css, o.el);
		o.capText = el("span", "", o.cap);
		o.box = el("div", "position:absolute;left:0;right:0;bottom:0;top:" + h + "px;overflow:hidden", o.el);
	}
	function track(ev, move, up) { // follows the mouse until the button is released.
		function m(e) { move(e); }
		function u(e) { document.removeEventListener("mousemove", m); document.removeEventListener("mouseup", u); up(e); }
		ev.preventDefault();
		document.addEventListener("mousemove", m);
		document.addEventListener("mouseup", u);
	}
	function edges(o, names) { // a resizable edge dragged: the new size (and x or y for the left or top edge) goes back as state.
		(o.edges || []).forEach(function (h) { o.el.removeChild(h); });
		o.edges = list(names).map(function (edge) {
			var v = edge === "left" || edge === "right", size = v ? "width" : "height", pos = v ? "left" : "top", sign = edge === pos ? -1 : 1;
			var h = el("div", "position:absolute;z-index:20;" + (v ? "top:0;bottom:0;width:5px;cursor:ew-resize;" : "left:0;right:0;height:5px;cursor:ns-resize;") + edge + ":0", o.el);
			h.addEventListener("mousedown", function (ev) {
				var s = o.el.style, p = v ? ev.clientX : ev.clientY, s0 = v ? o.el.offsetWidth : o.el.offsetHeight, p0 = v ? o.el.offsetLeft : o.el.offsetTop, n = 0;
				ev.stopPropagation();
				track(ev, function (e) {
					n = Math.max(-s0, ((v ? e.clientX : e.clientY) - p) * sign);
					s[size] = s0 + n + "px";
					if (sign < 0) s[pos] = p0 - n + "px";
				}, function () {
					if (!n) return;
					var st = pending[o.c.id] = { id: o.c.id };
					st[size] = s0 + n;
					if (sign < 0) st[v ? "x" : "y"] = p0 - n;
					post([]);
				});
			});
			return h;
		});
	}
	function drag(o) { // moves a window by its caption and tells the server the new location.
		o.cap.addEventListener("mousedown", function (ev) {
			if (ev.target !== o.cap && ev.target !== o.capText || o.c.movable === false) return;
			var x = ev.clientX - o.el.offsetLeft, y = ev.clientY - o.el.offsetTop, moved = false;
			track(ev, function (e) { moved = true; o.el.style.left = e.clientX - x + "px"; o.el.style.top = e.clientY - y + "px"; }, function () {
				if (moved && wired(o, "move")) fire(o.c.id, "move", { Location: { left: o.el.offsetLeft, top: o.el.offsetTop } });
			});
		});
	}
	function place(o) { // first placement of a top-level window.
		var c = o.c, s = o.el.style;
		if (c.windowState === "maximized") { s.left = s.top = "0"; s.width = s.height = "100%"; return; }
		if (!o.placed && /^center/.test(c.startLocation || "")) {
			s.left = Math.round(Math.max(0, (innerWidth - (c.width || 300)) / 2)) + "px";
			s.top = Math.round(Math.max(0, (innerHeight - (c.height || 200) - (o.extra || 0)) / 2)) + "px";
			if (wired(o, "move")) fire(c.id, "move", { Location: { left: o.el.offsetLeft, top: o.el.offsetTop } });
		}
		o.placed = true;
	}

	// ---- menus (main menu of a form, menu bar control); the popups are put in <body> ----
	function menuBar(bar, menuId, ownerId) {
		bar.innerHTML = "";
		if (!comps[menuId]) return 0;
		owners[menuId] = ownerId;
		menuItems(bar, comps[menuId].c.menuItems, ownerId, true);
		return 24;
	}
	function menuItems(box, ids, ownerId, bar) {
		(ids || []).forEach(function (id) {
			var m = comps[id], c = m && m.c;
			if (!m) return;
			owners[id] = ownerId;
			var e = el(bar ? "span" : "div", "display:" + (c.visible === false ? "none" : bar ? "inline-block" : "block") +
				";padding:0 10px;cursor:default;white-space:nowrap" + (c.enabled === false ? ";color:#999" : ""), box);
			if (/Separator$/.test(c.className)) { e.innerHTML = bar ? "|" : "<hr style='margin:2px 0'>"; return; }
			e.innerHTML = (c.checked ? "\u2713 " : "") + (c.label || "");
			e.addEventListener("click", function (ev) {
				ev._done = true;
				ev.stopPropagation();
				if (c.enabled === false) return;
				if (!(c.menuItems || []).length) { closeMenus(); fire(id, "execute"); return; }
				if (e._popup) { closeMenus(); return; }
				closeMenus(e);
				var r = e.getBoundingClientRect(), pop = e._popup = el("div", "position:fixed;z-index:100000;background:#fff;border:1px solid #999;" +
					"line-height:22px;left:" + (bar ? r.left : r.right) + "px;top:" + (bar ? r.bottom : r.top) + "px", document.body);
				pop.setAttribute("data-popup", "");
				pop._owner = e;
				menuItems(pop, c.menuItems, ownerId, false);
				if (wired(m, "popup")) fire(id, "popup");
			});
		});
	}
	function closeMenus(keep) {
		[].forEach.call(document.querySelectorAll("[data-popup]"), function (p) {
			if (keep && p.contains(keep)) return;
			p._owner._popup = null;
			p.parentNode.removeChild(p);
		});
	}
	document.addEventListener("click", function () { closeMenus(); });

	// ---- grid: columns are components, rows are read with DataCount/DataRead; cells keyed by client column index ----
	function gridLoad(o) {
		var id = o.c.id;
		send({ type: 13, storeId: id }).then(function (count) {
			if (!(count > 0)) { o.rows = []; gridDraw(o); return; }
			return send({ type: 12, storeId: id, first: 0, last: count - 1 }).then(function (rows) { o.rows = rows || []; gridDraw(o); });
		});
	}
	function gridDraw(o) {
		var c = o.c, t = o.table, ed = o.edit, focus = ed && document.activeElement === ed.box, rh = c.rowHeight || 22, cols = (c.columns || []).map(function (id, i) {
			owners[id] = c.id;
			return { i: i, c: (comps[id] || { c: {} }).c };
		}).filter(function (x) { return x.i === 0 ? c.rowHeadersVisible !== false : x.c.visible !== false; })
			.sort(function (a, b) { return a.i === 0 ? -1 : b.i === 0 ? 1 : (a.c.position || a.i) - (b.c.position || b.i); });
		o.drawing = true; // the editor taken out to be drawn again is not left.
		t.innerHTML = "";
		o.drawing = false;
		var hr = el("tr", "height:" + (c.headerCellHeight || rh) + "px;background:" + (color(c.headerBackColor) || "#eee"), el("thead", "", t));
		if (c.headerCellsVisible === false) hr.style.display = "none";
		cols.forEach(function (x) {
			el("th", "border:1px solid #ccc;font-weight:normal;padding:0 4px;position:sticky;top:0;background:inherit;width:" +
				(x.c.width || 80) + "px;min-width:" + (x.c.width || 20) + "px", hr).innerHTML = x.c.label || "";
		});
		var body = el("tbody", "", t);
		(o.rows || []).forEach(function (r, ri) {
			var tr = el("tr", "height:" + (r.height || rh) + "px" + (ri === o.sel ? ";background:#cde" : ""), body);
			cols.forEach(function (x) {
				var v = r.data && r.data[x.i], cell = { row: ri, col: x.i }, ta = String(x.c.style && x.c.style.textAlign || "");
				var td = el("td", "border:1px solid #ddd;padding:0 4px;white-space:nowrap;overflow:hidden;text-align:" +
					(/right$/i.test(ta) ? "right" : /center$/i.test(ta) ? "center" : "left"), tr);
				td.textContent = x.i === 0 ? (r.newRow ? "*" : "") : v == null || typeof v === "object" ? "" : String(v);
				var bi = r.styles && r.styles[x.i] && r.styles[x.i].backgroundImages; // a cell painted on the server.
				if (bi && bi.image) td.style.background = "url('" + bi.image + "') no-repeat left top";
				if (ed && ed.row === ri && ed.col === x.i) { // the editor the server opened (editCell), until it closes it.
					if (!ed.box) focus = ed.box = gridEditor(o, ed, td.textContent);
					td.textContent = "";
					td.appendChild(ed.box);
				}
				var w = v && v.widget && comps[v.widget]; // a cell holding a control ({widget, widgetDock}) shows it.
				if (w && w.el) {
					w.cell = td;
					td.style.cssText += ";position:relative;padding:0";
					td.appendChild(w.el);
					if (v.widgetDock === "fill") w.el.style.cssText += ";left:0;top:0;width:100%;height:100%";
				}
				clk(td, function () {
					if (c.enabled === false) return;
					if (o.edit && o.edit.box && o.edit.box.parentNode !== td) o.edit.box.blur(); // leaving the editor ends the edit.
					o.sel = ri;
					[].forEach.call(body.rows, function (row, n) { row.style.background = n === ri ? "#cde" : ""; });
					post([{ id: c.id, type: "focusCellChanged", args: { Data: cell } },
						{ id: c.id, type: "selectionChanged", args: { Data: [{ minIndex: ri, maxIndex: ri }] } },
						{ id: c.id, type: "gridCellTap", args: { Data: cell } }]);
				});
				td.addEventListener("dblclick", function () { // asks to edit the cell: the server opens the editor.
					if (x.i === 0 || x.c.editable === false || c.readOnly || c.enabled === false || td.firstChild && td.firstChild.tagName) return;
					fire(c.id, "beginEdit", { Data: cell });
				});
			});
		});
		if (focus) ed.box.focus();
	}
	function gridEditor(o, ed, value) { // the value goes back with endEdit; the cell shows what the server keeps.
		var box = el("input", "box-sizing:border-box;width:100%;font:inherit;border:1px solid #39f;margin:0;padding:0"), sent;
		box.value = value;
		function end(type) {
			if (o.edit !== ed || o.drawing || sent === type + box.value) return;
			sent = type + box.value;
			fire(o.c.id, type, { Data: { row: ed.row, col: ed.col, value: type === "endEdit" ? box.value : undefined } });
		}
		box.addEventListener("keydown", function (e) { if (e.key === "Enter") end("endEdit"); if (e.key === "Escape") end("cancelEdit"); });
		box.addEventListener("blur", function () { end("endEdit"); });
		return box;
	}

	function toolBar(o, bar) { // the tools of a control: small buttons; a click sends toolClick with the tool's id.
		bar.innerHTML = "";
		bar.style.display = (o.c.tools || []).length ? "" : "none";
		(o.c.tools || []).forEach(function (t) {
			var b = el("button", "float:" + (t.position === "left" ? "left" : "right") + ";font:11px sans-serif;margin:1px;padding:0 4px;height:20px" +
				(t.visible === false ? ";display:none" : "") + (t.pressed ? ";background:#cde" : ""), bar), img = theme.images && theme.images[t.icon];
			if (img) el("img", "width:14px;height:14px;vertical-align:middle", b).src = img;
			else b.textContent = t.name || t.icon || "";
			b.title = text(t.toolTipText);
			b.disabled = t.enabled === false;
			clk(b, function () { fire(o.c.id, "toolClick", { Tool: t.id }); });
		});
	}

	// ---- tree: the nodes are components under the root node ----
	function treeDraw(o) {
		o.box.innerHTML = "";
		var root = comps[o.c.rootNode];
		if (root) { owners[root.c.id] = o.c.id; treeNodes(o, el("ul", "list-style:none;margin:0;padding:0 0 0 4px", o.box), root.kids); }
	}
	function treeNodes(o, ul, ids) {
		(ids || []).forEach(function (id) {
			var n = comps[id], c = n && n.c, tree = o.c.id;
			if (!n) return;
			owners[id] = tree;
			var li = el("li", c.visible === false ? "display:none" : "", ul), row = el("div", "white-space:nowrap;cursor:default;line-height:20px", li);
			var exp = el("span", "display:inline-block;width:14px", row), open = c.expanded;
			if (c.canExpand || (n.kids || []).length) exp.textContent = open ? "\u25be" : "\u25b8";
			clk(exp, function () {
				if (!exp.textContent) return;
				c.expanded = !open;
				treeDraw(o);
				fire(tree, open ? "collapse" : "expand", { Node: id });
			});
			if (c.checkBox) {
				var cb = field("checkbox", row);
				cb.checked = c.checkState === true;
				cb.indeterminate = c.checkState === null;
				clk(cb, function () { fire(tree, "nodeCheck", { Node: id, Checked: cb.checked }); });
			}
			var lbl = el("span", "padding:0 2px" + ((o.c.selectedNodes || []).indexOf(id) > -1 ? ";background:#cde" : ""), row);
			lbl.innerHTML = c.label || "";
			clk(lbl, function () {
				if (o.c.enabled === false || c.enabled === false) return;
				o.c.selectedNodes = [id];
				treeDraw(o);
				post([{ id: tree, type: "selectionChanged", args: { Nodes: [id] } }, { id: tree, type: "nodeClick", args: { Node: id } }]);
			});
			if (open) treeNodes(o, el("ul", "list-style:none;margin:0;padding:0 0 0 16px", li), n.kids);
		});
	}

	// ---- the classes: make (elements), upd (config into elements), click, post (after all are attached) ----
	var none = function () { };
	var textBox = {
		make: function (o) {
			var t = input(o, o.c.className === "wisej.web.TextArea" ? "textarea" : "input", "padding:1px 3px;resize:none");
			t.addEventListener("input", function () { pending[o.c.id] = { id: o.c.id, value: t.value }; });
			t.addEventListener("change", function () { setTimeout(function () { if (pending[o.c.id]) post([]); }, 0); });
		},
		upd: function (o) {
			var c = o.c, t = o.inp;
			if (!pending[c.id] && t.value !== (c.value || "")) t.value = c.value || "";
			t.readOnly = !!c.readOnly;
			t.placeholder = c.placeholder || "";
			if (c.maxLength > 0) t.maxLength = c.maxLength;
			if (c.inputType && /password/i.test(c.inputType.type || c.inputType)) t.type = "password";
			t.style.textAlign = c.textAlign || "";
			t.style.borderColor = c.valid === false ? "#d00" : "";
			t.title = c.valid === false && c.invalidMessage ? text(c.invalidMessage) : "";
		}
	};
	var listBox = {
		make: function (o) {
			if (/Checked/.test(o.c.className)) { o.el.style.cssText += ";overflow:auto;border:1px solid #999;background:#fff"; return; }
			var s = input(o, "select");
			s.size = 2;
			s.addEventListener("change", function () {
				fire(o.c.id, "selectionChanged", { Data: [].filter.call(s.options, function (x) { return x.selected; }).map(function (x) { return x.index; }) });
			});
		},
		upd: function (o) {
			var c = o.c, sel = c.selectedIndices || [], checked = {};
			if (o.inp) {
				o.inp.multiple = /^multi/.test(c.selectionMode || "");
				o.inp.innerHTML = "";
				(o.items || []).forEach(function (it, i) { var op = el("option", "", o.inp); op.innerHTML = it.text || ""; op.selected = sel.indexOf(i) > -1; });
				return;
			}
			o.el.innerHTML = ""; // checked list box: rows with a check box each.
			(c.checkedItems || []).forEach(function (x) { checked[x.index] = x.state; });
			(o.items || []).forEach(function (it, i) {
				var row = el("div", "white-space:nowrap;cursor:default" + (sel.indexOf(i) > -1 ? ";background:#cde" : ""), o.el), cb = field("checkbox", row, "margin:0 4px");
				cb.checked = checked[i] === "true";
				cb.indeterminate = i in checked && checked[i] === null;
				el("span", "", row).innerHTML = it.text || "";
				clk(cb, function () { fire(c.id, "itemCheckChanged", { Item: { index: i, state: cb.checked } }); });
				clk(row, function () { fire(c.id, "selectionChanged", { Data: [i] }); });
			});
		},
		click: none
	};
	var container = { make: function (o) { o.el.style.overflow = "hidden"; }, upd: function (o) { border(o.el.style, o.c.borderStyle); } };
	var window_ = "border:1px solid #789;background:#f4f4f4;box-shadow:0 2px 10px rgba(0,0,0,.3)", title = "background:#3a6ea5;color:#fff;";
	var K = {
		"wisej.web.Form": {
			make: function (o) {
				o.el.style.cssText += ";overflow:hidden;" + window_;
				caption(o, 28, title + "cursor:move");
				o.menu = el("div", "position:absolute;left:0;right:0;top:28px;line-height:24px;background:#eee", o.el);
				clk(o.menu, none);
				o.closeBtn = el("span", "float:right;cursor:pointer;padding:0 4px;font-size:16px", o.cap);
				o.closeBtn.textContent = "\u00d7";
				clk(o.closeBtn, function () { fire(o.c.id, "close"); });
				o.el.addEventListener("mousedown", function () { if (o.c.topLevel) front(o); });
				drag(o);
			},
			upd: function (o) {
				var c = o.c, h = c.showCaption === false ? 0 : 28;
				o.capText.textContent = c.caption || "";
				o.cap.style.display = h ? "" : "none";
				o.cap.style.backgroundColor = color(c.headerBackgroundColor) || "#3a6ea5";
				o.closeBtn.style.display = c.showClose === false ? "none" : "";
				o.menu.style.top = h + "px";
				o.box.style.top = (o.extra = h + menuBar(o.menu, c.mainMenu, c.id)) + "px";
				if (c.height != null) o.el.style.height = c.height + o.extra + "px";
				o.box.style.pointerEvents = c.contentEnabled === false ? "none" : "";
				if (c.topLevel) { place(o); mask(o, c.modal); }
			}
		},
		"wisej.web.ScrollablePage": {
			own: true, under: true,
			make: function (o) { o.el.style.cssText += ";position:fixed;left:0;top:0;right:0;bottom:0;overflow:auto"; resize(o); }
		},
		"wisej.web.Desktop": {
			own: true, under: true,
			make: function (o) { o.el.style.cssText += ";position:fixed;left:0;top:0;right:0;bottom:0;overflow:hidden;background:#5a7d9a"; resize(o); }
		},
		"wisej.web.Label": {
			make: function (o) { o.el.style.cssText += ";display:flex;overflow:hidden;white-space:pre-wrap"; o.lbl = el("span", "", o.el); },
			upd: function (o) { o.lbl.innerHTML = o.c.text || ""; align(o.el.style, o.c.textAlign); border(o.el.style, o.c.borderStyle); }
		},
		"wisej.web.LinkLabel": {
			make: function (o) { o.el.style.cssText += ";display:flex;overflow:hidden;white-space:pre-wrap"; o.lbl = el("span", "", o.el); },
			upd: function (o) {
				var c = o.c, t = text(c.text), a = c.linkArea || {}, s = a.start != null ? a.start : a.Start || 0, n = a.length != null ? a.length : a.Length;
				if (n == null || n < 0) n = t.length - s;
				o.lbl.textContent = t.slice(0, s);
				var link = el("a", "cursor:pointer;text-decoration:underline;color:" + (color(c.linkColor) || "#00e"), o.lbl);
				link.textContent = t.substr(s, n);
				o.lbl.appendChild(document.createTextNode(t.slice(s + n)));
				clk(link, function () { fire(c.id, "linkClick", { Text: link.textContent }); });
				align(o.el.style, c.textAlign);
			},
			click: function (o) { fire(o.c.id, "labelClick"); }
		},
		"wisej.web.Button": {
			make: function (o) { input(o, "button", "cursor:pointer;overflow:hidden"); },
			upd: function (o) { o.inp.innerHTML = o.c.text || ""; }
		},
		"wisej.web.CheckBox": { // the server toggles the state on "execute" and sends it back.
			make: function (o) { check(o, "checkbox"); },
			upd: function (o) { o.inp.checked = o.c.checkedState === true; o.inp.indeterminate = o.c.checkedState === null; o.lbl.innerHTML = o.c.text || ""; },
			click: function (o, ev) { ev.preventDefault(); fire(o.c.id, "execute"); }
		},
		"wisej.web.RadioButton": {
			make: function (o) { check(o, "radio"); },
			upd: function (o) { o.inp.checked = !!o.c.checked; o.lbl.innerHTML = o.c.text || ""; },
			click: function (o, ev) { ev.preventDefault(); fire(o.c.id, "execute"); }
		},
		"wisej.web.TextBox": textBox, "wisej.web.TextArea": textBox, "wisej.web.MaskedTextBox": textBox,
		"wisej.web.ComboBox": {
			make: function (o) {
				var s = input(o, "select");
				s.addEventListener("change", function () { fire(o.c.id, "selectionChanged", { Index: s.selectedIndex }); });
			},
			upd: function (o) {
				o.inp.innerHTML = "";
				(o.items || []).forEach(function (it) { el("option", "", o.inp).innerHTML = it.text || ""; });
				o.inp.selectedIndex = o.c.selectedIndex == null ? -1 : o.c.selectedIndex;
			},
			click: none
		},
		"wisej.web.ListBox": listBox, "wisej.web.VirtualListBox": listBox,
		"wisej.web.CheckedListBox": listBox, "wisej.web.VirtualCheckedListBox": listBox,
		"wisej.web.DataGrid": {
			make: function (o) {
				o.el.style.cssText += ";overflow:hidden;border:1px solid #999;background:#fff";
				o.cells = el("div", "position:absolute;display:flex;flex-direction:column", o.el); // inside the padding the docked children leave.
				o.bar = el("div", "flex:none;overflow:hidden;background:#eee", o.cells);
				o.table = el("table", "border-collapse:collapse;table-layout:fixed;font:inherit;background:#fff", el("div", "flex:1;overflow:auto", o.cells));
				o.box = el("div", "position:absolute;left:0;top:0", o.el); // the child controls (docked panels...).
				o.hold = el("div"); // embedded children (cell editors, cell widgets) are not shown here: cells are edited in place.
				gridLoad(o);
			},
			upd: function (o) {
				var p = o.c.padding || {};
				["left", "top", "right", "bottom"].forEach(function (k) { o.cells.style[k] = Math.max(0, p[k] || 0) + "px"; });
				o.cells.style.flexDirection = o.c.toolsPosition === "bottom" ? "column-reverse" : "column";
				toolBar(o, o.bar);
				gridDraw(o);
			},
			click: none
		},
		"wisej.web.TreeView": {
			make: function (o) {
				o.el.style.cssText += ";overflow:auto;border:1px solid #999;background:#fff";
				o.bar = el("div", "overflow:hidden;background:#eee", o.el);
				o.box = el("div", "", o.el);
			},
			upd: function (o) { toolBar(o, o.bar); treeDraw(o); },
			click: none
		},
		"wisej.web.Panel": {
			make: function (o) { o.el.style.overflow = "hidden"; caption(o, 24, "background:#dde"); },
			upd: function (o) {
				var c = o.c, h = c.showCaption ? 24 : 0;
				o.cap.style.display = h ? "" : "none";
				o.box.style.top = h + "px";
				o.capText.textContent = c.caption || "";
				o.cap.style.backgroundColor = color(c.headerBackgroundColor) || "#dde";
				border(o.el.style, c.borderStyle);
			}
		},
		"wisej.web.GroupBox": {
			make: function (o) {
				o.el.style.border = "1px solid #aaa";
				o.lbl = el("div", "position:absolute;left:8px;top:-9px;padding:0 3px;white-space:nowrap;z-index:1", o.el);
				o.inp = field("checkbox", o.lbl, "margin:0 3px 0 0;display:none");
				clk(o.inp, function () { fire(o.c.id, "changeValue", { Checked: o.inp.checked }); });
				o.txt = el("span", "", o.lbl);
			},
			upd: function (o) {
				o.txt.innerHTML = o.c.label || "";
				o.lbl.style.background = color(o.c.labelBackgroundColor) || "#f4f4f4";
				o.inp.style.display = o.c.showCheckBox ? "" : "none";
				o.inp.checked = !!o.c.checked;
			}
		},
		"wisej.web.TabControl": {
			make: function (o) {
				o.el.style.overflow = "hidden";
				o.strip = el("div", "position:absolute;left:0;right:0;top:0;height:24px;white-space:nowrap;overflow:hidden", o.el);
				o.box = el("div", "position:absolute;left:0;right:0;bottom:0;top:24px;border:1px solid #999;overflow:hidden", o.el);
			},
			post: function (o) { // shows the selected page; a tab click asks the server to change it.
				o.strip.innerHTML = "";
				(o.c.controls || []).filter(function (id) { return comps[id] && comps[id].c.className === "wisej.web.tabcontrol.TabPage"; }).forEach(function (id, i) {
					var p = comps[id], on = i === o.c.selectedIndex;
					if (p.el) p.el.style.display = on && p.c.visible !== false ? "" : "none";
					if (p.c.hidden) return;
					var t = el("span", "display:inline-block;padding:3px 10px;border:1px solid #999;border-bottom:0;cursor:pointer;margin-right:2px;background:" +
						(on ? "#fff" : "#e4e4e4"), o.strip);
					t.innerHTML = p.c.caption || "";
					clk(t, function () { if (!on) fire(o.c.id, "beforeChange", { TabPage: id }); });
				});
			}
		},
		"wisej.web.tabcontrol.TabPage": container,
		"wisej.web.SplitContainer": { // the server lays out the two panels; the splitter between them can be dragged.
			make: function (o) {
				o.el.style.overflow = "hidden";
				o.bar = el("div", "position:absolute;z-index:10;background:#ccc", o.el);
				o.bar.addEventListener("mousedown", function (ev) {
					var v = o.c.orientation !== "horizontal", start = v ? ev.clientX : ev.clientY, d0 = o.c.splitterDistance || 0, d = d0;
					track(ev, function (e) { d = Math.max(0, d0 + (v ? e.clientX : e.clientY) - start); o.bar.style[v ? "left" : "top"] = d + "px"; }, function () {
						if (d === d0) return;
						pending[o.c.id] = { id: o.c.id, splitterDistance: o.c.splitterDistance = d };
						post([]);
					});
				});
			},
			upd: function (o) {
				var v = o.c.orientation !== "horizontal", w = (o.c.splitterWidth || 4) + "px", d = (o.c.splitterDistance || 0) + "px";
				o.bar.style.cssText += v ? ";top:0;bottom:0;cursor:col-resize;height:auto;right:auto;width:" + w + ";left:" + d
					: ";left:0;right:0;cursor:row-resize;width:auto;bottom:auto;height:" + w + ";top:" + d;
			}
		},
		"wisej.web.MenuBar": {
			make: function (o) { o.el.style.cssText += ";line-height:24px;background:#eee"; },
			upd: function (o) { menuBar(o.el, o.c.menuBar, o.c.id); },
			click: none
		},
		"wisej.web.StatusBar": {
			make: function (o) { o.el.style.cssText += ";display:flex;align-items:center;background:#eee;border-top:1px solid #bbb;padding:0 4px;overflow:hidden"; },
			upd: function (o) {
				var c = o.c;
				o.el.textContent = c.showPanels ? "" : c.text || "";
				(c.showPanels && c.panels || []).forEach(function (id) {
					var p = comps[id];
					if (!p) return;
					owners[id] = c.id;
					var e = el("span", "border:1px solid #bbb;padding:0 6px;margin-right:2px;white-space:nowrap;overflow:hidden" +
						(p.c.width ? ";width:" + p.c.width + "px" : ";flex:1"), o.el);
					e.innerHTML = p.c.label || "";
					clk(e, function () { fire(c.id, "panelClick", { Panel: id }); });
				});
			}
		},
		"wisej.web.MessageBox": {
			own: true,
			make: function (o) {
				o.el.style.cssText += ";position:fixed;left:50%;top:40%;transform:translate(-50%,-50%);min-width:260px;max-width:80%;" + window_;
				caption(o, 28, title);
				o.box.style.cssText = "padding:14px";
				o.msg = el("div", "white-space:pre-wrap;margin-bottom:14px", o.box);
				o.btns = el("div", "text-align:right", o.box);
			},
			upd: function (o) {
				var c = o.c;
				o.capText.textContent = c.title || "";
				o.msg.innerHTML = c.message || "";
				o.btns.innerHTML = "";
				Object.keys(c.buttons || {}).forEach(function (b) {
					var e = el("button", "font:inherit;margin-left:6px;min-width:70px", o.btns);
					e.textContent = c.buttons[b];
					clk(e, function () { fire(c.id, "close", { Button: b }); });
					if (b === c.defaultButton) setTimeout(function () { e.focus(); }, 0);
				});
				mask(o, c.modal);
			},
			click: none
		},
		"wisej.web.AlertBox": {
			own: true,
			make: function (o) {
				var c = o.c, a = String(c.alignment || "bottomRight"), n = document.querySelectorAll("[data-alert]").length;
				o.el.setAttribute("data-alert", "");
				o.el.style.cssText += ";position:fixed;width:280px;padding:10px 24px 10px 10px;white-space:pre-wrap;" + window_ + ";background:#fff;" +
					(/^top/.test(a) ? "top:" : "bottom:") + (10 + n * 70) + "px;" + (/Left$/.test(a) ? "left:10px" : /Right$/.test(a) ? "right:10px" : "left:calc(50% - 140px)");
				el("div", "", o.el).innerHTML = c.message || "";
				function close() {
					if (!o.el.parentNode) return;
					remove(o);
					delete comps[c.id];
					if (c.closeProxy) fire(c.closeProxy, "close");
				}
				if (c.showCloseButton) clk(el("span", "position:absolute;right:6px;top:4px;cursor:pointer", o.el), close).textContent = "\u00d7";
				if (c.autoCloseDelay > 0) setTimeout(close, c.autoCloseDelay);
			},
			click: none
		},
		"wisej.web.datagrid.ColumnHeader": { noel: true }, "wisej.web.statusbar.Panel": { noel: true },
		"wisej.web.extender.ErrorProvider": {
			noel: true,
			upd: function (o) { // a red mark beside each control with an error; the message is its tooltip.
				(o.marks || []).forEach(function (m) { if (m.parentNode) m.parentNode.removeChild(m); });
				o.marks = (o.c.errors || []).filter(function (x) { return comps[x.key] && comps[x.key].el && x.message; }).map(function (x) {
					var m = el("span", "position:absolute;left:100%;top:50%;margin:-8px 0 0 " + (x.distance || 4) + "px;width:16px;height:16px;" +
						"border-radius:50%;background:#d00;color:#fff;font:bold 12px/16px sans-serif;text-align:center;cursor:default", comps[x.key].el);
					m.textContent = "!";
					m.title = text(x.message);
					m.setAttribute("data-error", m.title);
					return m;
				});
			}
		}
	};
	K["wisej.web.SplitButton"] = K["wisej.web.Button"];
	K["wisej.web.Control"] = K["wisej.web.UserControl"] = K["wisej.web.FlowLayoutPanel"] = K["wisej.web.ScrollableControl"] = container;
	window.WisejClient = { classes: K }; // page scripts add their own classes (e.g. HTMLFormTextTest's my.FormWithHtmlTitle).

	// ---- calls from the server, focus, browser size ----
	function resize(o) { if (wired(o, "resize")) fire(o.c.id, "resize", { Size: { width: innerWidth, height: innerHeight } }); }
	function evaluate(x) {
		var o = comps[x.id], a = x.args || x.parameters || [], result = null, error = null;
		try {
			switch (x.name || x.command) {
				case "setTitle": document.title = a[0]; break;
				case "navigate": if (a[0]) window.open(a[0], a[1] || "_self"); break;
				case "reload": location.reload(); break;
				case "updateSessionId": sid = a[0]; break;
				case "reloadData": if (o && o.table) gridLoad(o); break;
				case "editCell": if (o && o.table) { o.edit = { col: a[0], row: a[1] }; gridDraw(o); } break; // args: column, row, editor.
				case "closeEditor": if (o && o.table) { o.edit = null; gridDraw(o); } break;
				case "updateRows": // args: the {index, row} items.
					if (o && o.table) { [].concat.apply([], a).forEach(function (r) { (o.rows = o.rows || [])[r.index] = r.row; }); gridDraw(o); }
					break;
				default: if (x.script) result = new Function(x.script).call(o ? o.el : null);
			}
		}
		catch (e) { error = String(e && e.message || e); }
		if (x.callback) post([{ id: "app", type: "callback", args: { callback: x.callback, result: result === undefined ? null : result, error: error } }]);
	}
	document.addEventListener("focusin", function (ev) {
		if (settingFocus) return;
		for (var e = ev.target; e && !e._wid;) e = e.parentNode;
		var id = e && e._wid, o = comps[id], prev = comps[focused], events = [];
		if (!o || id === focused || o.c.focusable === false) return;
		if (prev && wired(prev, "focusout")) events.push({ id: prev.c.id, type: "focusout", args: {} });
		if (wired(o, "focusin")) events.push({ id: id, type: "focusin", args: {} });
		focused = id;
		post(events, { focusedControl: id, activeWindow: windowOf(id) });
	});
	window.addEventListener("resize", function () {
		if (!sid) return;
		var size = { width: innerWidth, height: innerHeight }, events = [{ id: "app", type: "resize", args: {} }];
		Object.keys(comps).forEach(function (id) {
			if (K[comps[id].c.className] && K[comps[id].c.className].under && wired(comps[id], "resize")) events.push({ id: id, type: "resize", args: { Size: size } });
		});
		post(events, { browserSize: size, screenSize: { width: screen.width, height: screen.height }, pixelRatio: devicePixelRatio });
	});
	window.addEventListener("hashchange", function () { if (sid) fire("app", "hashChanged", { hash: location.hash.replace(/^#/, "") }); });

	function start() {
		document.body.style.cssText += ";margin:0;font:13px sans-serif";
		send({
			type: 1, title: document.title, hash: location.hash.replace(/^#/, ""), language: navigator.language,
			os: navigator.platform, browser: (navigator.userAgent.match(/Firefox|Edg|Chrome|Safari/) || [""])[0], device: "Desktop",
			isSecure: location.protocol === "https:", darkMode: !!(window.matchMedia && matchMedia("(prefers-color-scheme: dark)").matches),
			fullScreen: false, timezoneOffset: new Date().getTimezoneOffset(), pixelRatio: devicePixelRatio,
			browserSize: { width: innerWidth, height: innerHeight }, screenSize: { width: screen.width, height: screen.height },
			features: { webSocket: false, arrayBuffer: false }, userData: {}
		});
	}
	if (document.readyState === "loading") document.addEventListener("DOMContentLoaded", start);
	else start();
})();
