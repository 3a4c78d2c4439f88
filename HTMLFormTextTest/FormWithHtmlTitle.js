/*
 * my.FormWithHtmlTitle: the client class Window1 names in OnWebRender, in its plainest form: the
 * stand-in client's form (stubs/client/wisej-client.js) with its caption written as HTML, not as text.
 * Loaded by Default.html after wisej-client.js, it adds the class to the client's class table.
 */
(function () {
	"use strict";

	var classes = window.WisejClient.classes, form = classes["wisej.web.Form"];
	classes["my.FormWithHtmlTitle"] = Object.assign({}, form, {
		upd: function (o) {
			form.upd(o);
			o.capText.innerHTML = o.c.caption || "";
		}
	});
})();
