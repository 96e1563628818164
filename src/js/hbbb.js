// hbbb.js - the client functions that the shared components' HTML calls (grid rows, date picker,
// list pickers) and the helpers for PageBase's hidden data field. Plain DOM code, no libraries.
// A page includes it with a relative <script src="../../js/hbbb.js"></script> and may define its own
// version of any function after the include; the later definition wins.

// The folder of this script (".../HBBB/js/"), for pages at any depth.
var HbbbScriptBase = (function () {
	var s = document.currentScript;
	if (!s) {
		var all = document.getElementsByTagName('script');
		s = all[all.length - 1];
	}
	return s && s.src ? s.src.replace(/[^\/]*([?#].*)?$/, '') : '';
})();

// The code passes element ids without quotes (the old "id is a global variable" habit): accept an
// element or an id.
function HbbbElement(x) {
	return typeof x === 'string' ? document.getElementById(x) : x;
}

// ---------------------------------------------------------------------------------------------
// Grid rows (TableCtl / TableCtlNoNavi)

// Opens the page named by the host page's variable DetailPage with the row's query string.
// DetailTarget (a window name, e.g. '_blank') and DetailFeatures (window.open features) are optional;
// without them the detail page replaces the current one.
function ShowDetails(query) {
	if (!window.DetailPage) {
		return;
	}
	var url = window.DetailPage + (query || '');
	if (window.DetailTarget || window.DetailFeatures) {
		var w = window.open(url, window.DetailTarget || '_blank', window.DetailFeatures || '');
		if (w) {
			w.focus();
		}
	} else {
		window.location.href = url;
	}
}

function MouseOver(row) {
	if (!row || !row.style) {
		return;
	}
	if (row.getAttribute('data-hbbb-bg') === null) {
		row.setAttribute('data-hbbb-bg', row.style.backgroundColor || '');
	}
	row.style.backgroundColor = '#dbe7f6';
}

function MouseLeave(row) {
	if (!row || !row.style) {
		return;
	}
	var bg = row.getAttribute('data-hbbb-bg');
	row.style.backgroundColor = bg === null ? '' : bg;
	row.removeAttribute('data-hbbb-bg');
}

// Called by the grid's check box and drop-down columns. Nothing on the server reads what they do:
// the boxes post their own values. A page that needs more defines its own version.
function CheckBox_Click(clientId, identity) {
	return true;
}

function DropDownListSelectedIndex_Changed(clientId, identity) {
	return true;
}

// ---------------------------------------------------------------------------------------------
// Date picker: opens aspx/Ref/CalendarRef.aspx in a popup; the calendar page sets
// window.returnValue = 'yyyy-MM-dd' and closes itself. The value is copied into the input.
// A page may set CalendarPage to another URL.

var HbbbCalendarInput = null;
var HbbbCalendarTimer = null;

function HbbbCalendarUrl() {
	if (window.CalendarPage) {
		return window.CalendarPage;
	}
	return HbbbScriptBase ? HbbbScriptBase + '../aspx/Ref/CalendarRef.aspx' : '../Ref/CalendarRef.aspx';
}

// Called by the calendar page itself (see CalendarRef.aspx) as soon as it has a value, because the
// popup closes right after setting it.
function HbbbCalendarReturn(value) {
	var input = HbbbCalendarInput;
	if (HbbbCalendarTimer) {
		clearInterval(HbbbCalendarTimer);
		HbbbCalendarTimer = null;
	}
	HbbbCalendarInput = null;
	if (input && typeof value === 'string' && value !== '') {
		input.value = value;
		try {
			input.dispatchEvent(new Event('change', { bubbles: true }));
		} catch (e) {
		}
	}
}

function TimeRefClick(input) {
	var el = HbbbElement(input);
	if (!el || el.disabled || el.readOnly) {
		return false;
	}
	var left = Math.max(0, (window.screenX || 0) + 200);
	var top = Math.max(0, (window.screenY || 0) + 150);
	var popup = window.open(HbbbCalendarUrl(), 'HbbbCalendar',
		'width=260,height=230,left=' + left + ',top=' + top + ',resizable=yes,scrollbars=no,status=no');
	if (!popup) {
		return false;
	}
	HbbbCalendarInput = el;
	if (HbbbCalendarTimer) {
		clearInterval(HbbbCalendarTimer);
	}
	// Polls for window.returnValue as well, in case the calendar page could not call back.
	HbbbCalendarTimer = setInterval(function () {
		var value;
		try {
			value = popup.returnValue;
		} catch (e) {
			value = undefined;
		}
		if (typeof value === 'string' && value !== '') {
			HbbbCalendarReturn(value);
			try {
				if (!popup.closed) {
					popup.close();
				}
			} catch (e) {
			}
		} else if (popup.closed) {
			clearInterval(HbbbCalendarTimer);
			HbbbCalendarTimer = null;
		}
	}, 20);
	popup.focus();
	return false;
}

// ---------------------------------------------------------------------------------------------
// ListSelect: two lists, Select1 (source) and Select2 (chosen); the hidden TT1 holds the values of
// Select2 joined with commas. flag 1 moves into Select2, flag 0 moves back out of it.

function HbbbListSync(src, dst, tt, flag) {
	var chosen = String(flag) === '1' ? dst : src;
	var t = HbbbElement(tt);
	if (!chosen || !t) {
		return;
	}
	var values = [];
	for (var i = 0; i < chosen.options.length; i++) {
		values.push(chosen.options[i].value);
	}
	t.value = values.join(',');
}

function HbbbMoveOptions(src, dst, all) {
	var moving = [];
	for (var i = 0; i < src.options.length; i++) {
		if (all || src.options[i].selected) {
			moving.push(src.options[i]);
		}
	}
	for (var j = 0; j < moving.length; j++) {
		moving[j].selected = false;
		dst.appendChild(moving[j]);
	}
}

function moveSelected(src, dst, tt, flag) {
	var s = HbbbElement(src), d = HbbbElement(dst);
	if (!s || !d) {
		return;
	}
	HbbbMoveOptions(s, d, false);
	HbbbListSync(s, d, tt, flag);
}

function moveAllItems(src, dst, tt, flag) {
	var s = HbbbElement(src), d = HbbbElement(dst);
	if (!s || !d) {
		return;
	}
	HbbbMoveOptions(s, d, true);
	HbbbListSync(s, d, tt, flag);
}

function dblclickmoveitem(src, dst, tt, flag) {
	moveSelected(src, dst, tt, flag);
}

// ---------------------------------------------------------------------------------------------
// TreeListSelect: a tree (rendered as nested lists) and a list box; the hidden field holds the
// list's items as "value,text,value,text". A click on a tree node selects it. A node's value is
// its data-id or id attribute when the tree renders one, else its text.

function HbbbTreeNodeLabel(li) {
	for (var i = 0; i < li.children.length; i++) {
		var c = li.children[i];
		if (c.tagName === 'DETAILS') {
			var sum = c.querySelector('summary');
			return sum ? sum.textContent : '';
		}
	}
	return li.textContent;
}

function HbbbTreeNode(li) {
	var text = HbbbTreeNodeLabel(li).replace(/^\s+|\s+$/g, '');
	var value = li.getAttribute('data-id') || li.getAttribute('id') || text;
	return { value: value, text: text };
}

document.addEventListener('click', function (e) {
	var target = e.target;
	if (!target || !target.closest) {
		return;
	}
	var li = target.closest('li');
	var tree = li ? li.closest('ul[ondblclick]') : null;
	if (!tree) {
		return;
	}
	var old = tree.querySelectorAll('li.hbbb-selected');
	for (var i = 0; i < old.length; i++) {
		old[i].classList.remove('hbbb-selected');
		old[i].style.backgroundColor = '';
	}
	li.classList.add('hbbb-selected');
	li.style.backgroundColor = '#dbe7f6';
}, false);

function HbbbListBoxSync(ls, txt) {
	var t = HbbbElement(txt);
	if (!t) {
		return;
	}
	var parts = [];
	for (var i = 0; i < ls.options.length; i++) {
		parts.push(ls.options[i].value, ls.options[i].text);
	}
	t.value = parts.join(',');
}

function HbbbListBoxAdd(ls, node) {
	for (var i = 0; i < ls.options.length; i++) {
		if (ls.options[i].value === node.value) {
			return;
		}
	}
	ls.appendChild(new Option(node.text, node.value));
}

function AddOne_onclick(tv, ls, txt) {
	var tree = HbbbElement(tv), list = HbbbElement(ls);
	if (!tree || !list) {
		return;
	}
	var li = tree.querySelector('li.hbbb-selected');
	if (!li) {
		return;
	}
	HbbbListBoxAdd(list, HbbbTreeNode(li));
	HbbbListBoxSync(list, txt);
}

function AddAll_onclick(tv, ls, txt) {
	var tree = HbbbElement(tv), list = HbbbElement(ls);
	if (!tree || !list) {
		return;
	}
	var items = tree.querySelectorAll('li');
	for (var i = 0; i < items.length; i++) {
		HbbbListBoxAdd(list, HbbbTreeNode(items[i]));
	}
	HbbbListBoxSync(list, txt);
}

function DelSelected_onclick(ls, txt) {
	var list = HbbbElement(ls);
	if (!list) {
		return;
	}
	for (var i = list.options.length - 1; i >= 0; i--) {
		if (list.options[i].selected) {
			list.remove(i);
		}
	}
	HbbbListBoxSync(list, txt);
}

function DelAll_onclick(ls, txt) {
	var list = HbbbElement(ls);
	if (!list) {
		return;
	}
	while (list.options.length > 0) {
		list.remove(0);
	}
	HbbbListBoxSync(list, txt);
}

// ---------------------------------------------------------------------------------------------
// PageBase's hidden field "txtPageBaseHideInput": XML
// <Data><Item Kind="Assistant|Event|System" Section=".." Key="..">value</Item>...</Data>.

function HbbbDataInput() {
	return document.getElementById('txtPageBaseHideInput');
}

function HbbbDataDocument(text) {
	var doc = null;
	if (text) {
		doc = new DOMParser().parseFromString(text, 'application/xml');
		if (!doc.documentElement || doc.documentElement.nodeName !== 'Data' || doc.getElementsByTagName('parsererror').length > 0) {
			doc = null;
		}
	}
	return doc || new DOMParser().parseFromString('<Data/>', 'application/xml');
}

function HbbbDataItem(doc, kind, section, key) {
	var items = doc.documentElement.childNodes;
	for (var i = 0; i < items.length; i++) {
		var item = items[i];
		if (item.nodeType === 1 && item.getAttribute('Kind') === kind && item.getAttribute('Section') === section && item.getAttribute('Key') === key) {
			return item;
		}
	}
	return null;
}

function HbbbGetData(kind, section, key) {
	var input = HbbbDataInput();
	if (!input) {
		return '';
	}
	var item = HbbbDataItem(HbbbDataDocument(input.value), kind, section, key);
	return item ? item.textContent : '';
}

function HbbbSetData(kind, section, key, value) {
	var input = HbbbDataInput();
	if (!input) {
		return -1;
	}
	var doc = HbbbDataDocument(input.value);
	var item = HbbbDataItem(doc, kind, section, key);
	if (!item) {
		item = doc.createElement('Item');
		item.setAttribute('Kind', kind);
		item.setAttribute('Section', section);
		item.setAttribute('Key', key);
		doc.documentElement.appendChild(item);
	}
	item.textContent = value === null || value === undefined ? '' : String(value);
	input.value = new XMLSerializer().serializeToString(doc.documentElement);
	return 0;
}

function GetAssistantData(section, key) { return HbbbGetData('Assistant', section, key); }
function SetAssistantData(section, key, value) { return HbbbSetData('Assistant', section, key, value); }
function GetEventData(section, key) { return HbbbGetData('Event', section, key); }
function SetEventData(section, key, value) { return HbbbSetData('Event', section, key, value); }
function GetSystemData(section, key) { return HbbbGetData('System', section, key); }
function SetSystemData(section, key, value) { return HbbbSetData('System', section, key, value); }

// ---------------------------------------------------------------------------------------------
// The sample editors (draft, indexes, formulas) lock their sample on the server while they are open.
// HbbbSampleEditor(funcCode) is called by such a page; closing it (HbbbSampleEditorClose, its close
// button) or leaving it releases the lock once through ClearSampleLock.aspx with the function code
// and the sample's GUID from the page's assistant data. A postback of the page keeps the lock: the page
// comes back and holds it again.

var HbbbSampleLock = null;

function HbbbSampleEditor(funcCode) {
	HbbbSampleLock = funcCode;
	window.addEventListener('pagehide', HbbbSampleLockRelease);
	document.addEventListener('submit', function () { HbbbSampleLock = null; });
}

function HbbbSampleLockRelease() {
	if (HbbbSampleLock) {
		fetch(HbbbScriptBase + '../ClearSampleLock.aspx?FuncCode=' + encodeURIComponent(HbbbSampleLock)
			+ '&FuncData=' + encodeURIComponent(GetAssistantData('SampleAttrib', 'SampleGUID')), { keepalive: true });
		HbbbSampleLock = null;
	}
}

function HbbbSampleEditorClose() {
	HbbbSampleLockRelease();
	window.close();
}

// ---------------------------------------------------------------------------------------------
// Trees of the TreeView stand-in (<ul data-hbbb-tree="<hidden field id>">): a click on a node's
// label selects it and writes its position ("0.1.2") into the hidden field the server reads as
// SelectedNodeIndex. Runs before the tree's own onclick handler. While the tree carries
// data-hbbb-pick="1" a click only records the node in HbbbTreePicked and keeps the selection.

var HbbbTreePicked = null;

function HbbbTreeSelected(tree) {
	var t = HbbbElement(tree);
	return t ? t.querySelector('li.hbbb-selected') : null;
}

function HbbbTreeSelect(tree, li) {
	var old = tree.querySelectorAll('li.hbbb-selected');
	for (var i = 0; i < old.length; i++) {
		old[i].classList.remove('hbbb-selected');
	}
	li.classList.add('hbbb-selected');
	var field = document.getElementById(tree.getAttribute('data-hbbb-tree'));
	if (field) {
		field.value = li.getAttribute('data-index');
	}
}

document.addEventListener('click', function (e) {
	var target = e.target;
	var label = target && target.closest ? target.closest('span.hbbb-node') : null;
	var li = label ? label.closest('li') : null;
	var tree = li ? li.closest('ul[data-hbbb-tree]') : null;
	if (!tree) {
		return;
	}
	if (tree.getAttribute('data-hbbb-pick') === '1') {
		HbbbTreePicked = li;
	} else {
		HbbbTreeSelect(tree, li);
	}
}, true);

// A picker page (a popup) hands its value back: window.returnValue for the old modal dialogs,
// and the opener's HbbbRefReceive(value) when it defines one; then the popup closes.
function HbbbRefReturn(value) {
	window.returnValue = value;
	try {
		if (window.opener && window.opener.HbbbRefReceive) {
			window.opener.HbbbRefReceive(value);
		}
	} catch (e) {
	}
	window.close();
}

(function () {
	var style = document.createElement('style');
	style.textContent = 'li.hbbb-selected>span.hbbb-node,li.hbbb-selected>details>summary>span.hbbb-node{background:#dbe7f6}'
		+ 'ul[data-hbbb-tree] ul{padding-left:18px} ul[data-hbbb-tree] li{list-style:none} span.hbbb-node{cursor:pointer}';
	(document.head || document.documentElement).appendChild(style);
})();

// ---------------------------------------------------------------------------------------------
// SELSARO.HBBB.WebControls (TreeListSelect, DualListBox): the control <table id=X> holds a tree
// (X_treebox) and/or a list (X_left), and the chosen list X_right; the hidden field X_value holds
// the chosen items as "value=text&value=text" (URL-encoded) for the server. On a TreeListSelect the
// table's data-mode says what a tree node gives: "index" the NodeData of a leaf, "firm" the
// companies (property E) in the node's branch as code=name, "sort" the node itself (its property in
// data-rule) as id=text.

function HbbbPickShow(id, showTree) {
	HbbbElement(id + '_treebox').style.display = showTree ? '' : 'none';
	HbbbElement(id + '_listbox').style.display = showTree ? 'none' : '';
}

function HbbbPickTreeShown(id) {
	var box = HbbbElement(id + '_treebox');
	return box && box.style.display !== 'none';
}

function HbbbPickNodeText(li) {
	var label = li.querySelector('span.hbbb-node');
	return label ? label.textContent.replace(/^\s+|\s+$/g, '') : '';
}

// The items one tree node gives, per the control's mode.
function HbbbPickNodeItems(table, li) {
	var mode = table.getAttribute('data-mode'), items = [];
	var nodes = mode === 'firm' ? [li].concat(Array.prototype.slice.call(li.querySelectorAll('li'))) : [li];
	for (var i = 0; i < nodes.length; i++) {
		var n = nodes[i], d = (n.getAttribute('data-nodedata') || '').split('&');
		if (mode === 'index') {
			if (!n.querySelector('li') && n.getAttribute('data-nodedata')) {
				items.push([n.getAttribute('data-nodedata'), HbbbPickNodeText(n)]);
			}
		} else if (mode === 'firm') {
			if (d[2] === 'E') {
				items.push([d[0], d[1]]);
			}
		} else if (d[2] && (table.getAttribute('data-rule') || 'RSE').indexOf(d[2]) >= 0) {
			items.push([n.getAttribute('data-id'), HbbbPickNodeText(n)]);
		}
	}
	return items;
}

function HbbbPickSync(id) {
	var right = HbbbElement(id + '_right'), parts = [];
	for (var i = 0; i < right.options.length; i++) {
		parts.push(encodeURIComponent(right.options[i].value) + '=' + encodeURIComponent(right.options[i].text));
	}
	HbbbElement(id + '_value').value = parts.join('&');
}

function HbbbPickPut(id, items) {
	var right = HbbbElement(id + '_right'), left = HbbbElement(id + '_left');
	for (var i = 0; i < items.length; i++) {
		var found = false;
		for (var j = 0; j < right.options.length; j++) {
			found = found || right.options[j].value === items[i][0];
		}
		if (!found) {
			right.appendChild(new Option(items[i][1], items[i][0]));
		}
		for (var k = left ? left.options.length - 1 : -1; k >= 0; k--) {
			if (left.options[k].value === items[i][0]) {
				left.remove(k);
			}
		}
	}
	HbbbPickSync(id);
}

function HbbbPickAdd(id, all) {
	var table = HbbbElement(id), items = [];
	if (HbbbPickTreeShown(id)) {
		var tree = HbbbElement(id + '_treebox');
		var lis = all ? tree.querySelectorAll('ul[data-hbbb-tree] > li') : [HbbbTreeSelected(tree.querySelector('ul[data-hbbb-tree]'))];
		for (var i = 0; i < lis.length; i++) {
			if (lis[i]) {
				var nodeItems = HbbbPickNodeItems(table, lis[i]);
				if (all && table.getAttribute('data-mode') !== 'firm') {
					nodeItems = [];
					var inner = [lis[i]].concat(Array.prototype.slice.call(lis[i].querySelectorAll('li')));
					for (var n = 0; n < inner.length; n++) {
						nodeItems = nodeItems.concat(HbbbPickNodeItems(table, inner[n]));
					}
				}
				items = items.concat(nodeItems);
			}
		}
	} else {
		var left = HbbbElement(id + '_left');
		for (var j = 0; left && j < left.options.length; j++) {
			if (all || left.options[j].selected) {
				items.push([left.options[j].value, left.options[j].text]);
			}
		}
	}
	HbbbPickPut(id, items);
}

function HbbbPickAddAll(id) {
	HbbbPickAdd(id, true);
}

function HbbbPickRemove(id, all) {
	var right = HbbbElement(id + '_right'), left = HbbbElement(id + '_left');
	for (var i = right.options.length - 1; i >= 0; i--) {
		if (all || right.options[i].selected) {
			var option = right.options[i];
			right.remove(i);
			if (left) {
				left.appendChild(option);
				option.selected = false;
			}
		}
	}
	HbbbPickSync(id);
}

function HbbbPickRemoveAll(id) {
	HbbbPickRemove(id, true);
}

// 文字在 HTML/XML 中的写法（元素内容和带引号的属性值）
function HbbbHtml(text) {
	return String(text == null ? '' : text).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/"/g, '&quot;');
}

// 以 SOAP 调 service/<service>.asmx 的方法 method（参数 args：名称→值），返回结果文字（null 为没有结果）
function HbbbService(service, method, args) {
	var body = '<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body><' + method + ' xmlns="http://tempuri.org/">';
	for (var key in args) { body += '<' + key + '>' + HbbbHtml(args[key]) + '</' + key + '>'; }
	var req = new XMLHttpRequest();
	req.open('POST', HbbbScriptBase + '../service/' + service + '.asmx', false);
	req.setRequestHeader('Content-Type', 'text/xml; charset=utf-8');
	req.setRequestHeader('SOAPAction', '"http://tempuri.org/' + method + '"');
	req.send(body + '</' + method + '></soap:Body></soap:Envelope>');
	var node = req.responseXML ? req.responseXML.getElementsByTagName(method + 'Result')[0] : null;
	return node ? node.textContent : null;
}

// 调 service/ReportService.asmx 的方法 method（参数 args：名称→值），把它给的单元数据（表 CellData）画成表格（单元、名称、数值）放进 areaId
function HbbbReportCells(areaId, method, args) {
	var result = HbbbService('ReportService', method, args);
	var cells = result ? new DOMParser().parseFromString(result, 'text/xml').getElementsByTagName('CellData') : [];
	var item = function (cell, name) { var n = cell.getElementsByTagName(name)[0]; return '<td>' + (n ? HbbbHtml(n.textContent) : '') + '</td>'; };
	var html = '<table border="1" cellspacing="0" cellpadding="2"><tr><td>单元</td><td>名称</td><td>数值</td></tr>';
	for (var i = 0; i < cells.length; i++) { html += '<tr>' + item(cells[i], 'CellCoor') + item(cells[i], 'SName') + item(cells[i], 'Value') + '</tr>'; }
	document.getElementById(areaId).innerHTML = html + '</table>';
}
