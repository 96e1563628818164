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
