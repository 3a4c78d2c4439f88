/*
 * chartjs.js: a stand-in for the chart extension's client class (wisej.web.ext.ChartJS, rendered by
 * Wisej.Web.Ext.ChartJS/src/ChartJS.cs), which is not in the tree. Loaded by a page after
 * wisej-client.js, it adds the class to the client's class table (window.WisejClient.classes).
 *
 * It draws the chart plainly from the keys the server writes: "labels" (one per point, as tooltips),
 * "dataSets" [{label, data}] as one polyline each in an inline SVG scaled to the control,
 * options.scales.yAxes[0].scaleLabel.labelString as text beside it, and the data set labels as a
 * legend unless options.legend.display is false.
 */
(function () {
	"use strict";

	var NS = "http://www.w3.org/2000/svg", COLORS = ["#36a2eb", "#ff6384", "#4bc0c0", "#ff9f40", "#9966ff"];

	function svg(tag, attrs, parent) {
		var e = document.createElementNS(NS, tag);
		Object.keys(attrs).forEach(function (k) { e.setAttribute(k, attrs[k]); });
		return parent.appendChild(e);
	}

	window.WisejClient.classes["wisej.web.ext.ChartJS"] = {
		make: function (o) { o.el.style.cssText += ";overflow:hidden;background:#fff;display:flex;flex-direction:column"; },
		upd: function (o) {
			var c = o.c, opt = c.options || {}, sets = c.dataSets || [], labels = c.labels || [];
			var y = ((opt.scales || {}).yAxes || [])[0] || {}, yText = (y.scaleLabel || {}).labelString;
			var values = [].concat.apply([0], sets.map(function (s) { return (s.data || []).map(Number); }));
			var lo = Math.min.apply(null, values), hi = Math.max.apply(null, values), span = hi - lo || 1;
			o.el.innerHTML = "";
			if (sets.length && (opt.legend || {}).display !== false) {
				var legend = document.createElement("div");
				legend.style.cssText = "flex:none;font-size:11px;text-align:center;white-space:nowrap";
				legend.innerHTML = sets.map(function (s, i) { return "<span style='color:" + COLORS[i % COLORS.length] + "'>\u25a0</span> " + (s.label || ""); }).join(" ");
				o.el.appendChild(legend);
			}
			var row = document.createElement("div");
			row.style.cssText = "flex:1;display:flex;min-height:0";
			o.el.appendChild(row);
			if (yText) {
				var lbl = document.createElement("div");
				lbl.style.cssText = "flex:none;writing-mode:vertical-rl;transform:rotate(180deg);font-size:10px;text-align:center;white-space:nowrap;overflow:hidden";
				lbl.textContent = yText;
				row.appendChild(lbl);
			}
			var g = svg("svg", { viewBox: "0 0 100 100", preserveAspectRatio: "none", style: "flex:1;min-width:0;height:100%" }, row);
			svg("polyline", { points: "0,0 0,100 100,100", fill: "none", stroke: "#999", "vector-effect": "non-scaling-stroke" }, g);
			sets.forEach(function (s, i) {
				var d = (s.data || []).map(Number), n = d.length;
				var pts = d.map(function (v, j) { return (n > 1 ? j * 100 / (n - 1) : 50) + "," + (95 - (v - lo) * 90 / span); });
				svg("polyline", { points: pts.join(" "), fill: "none", stroke: COLORS[i % COLORS.length], "stroke-width": 2, "vector-effect": "non-scaling-stroke" }, g);
				pts.forEach(function (p, j) { // an invisible wide point per value carries its label and value as a tooltip.
					var xy = p.split(","), t = svg("line", { x1: xy[0], y1: xy[1], x2: xy[0], y2: xy[1], stroke: "transparent", "stroke-width": 8, "stroke-linecap": "round", "vector-effect": "non-scaling-stroke" }, g);
					svg("title", {}, t).textContent = (labels[j] != null ? labels[j] + ": " : "") + d[j];
				});
			});
		}
	};
})();
