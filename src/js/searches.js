// searches.js - client functions of the index and consolidation-sort search pages (aspx/IndexSearches/):
// the guide's choice of sample and search kind, the firm and indicator pickers, and the result table
// drawn from the hidden XML of the result pages. Needs hbbb.js (assistant data, picker return).

var SearchesTypeNames = { Y: '年报', H: '半年报', S: '季报', M: '月报', D: '日报' };

// Guide: the type box and the delegated mark follow the chosen sample.
function drpSample_OnClick() {
	var drp = HbbbElement('drpSample'), types = HbbbElement('txtSampleTypeList').value.split(',');
	var type = types[drp.selectedIndex] || '';
	HbbbElement('txtSampleType').value = SearchesTypeNames[type] || type;
	var own = parseInt(GetAssistantData('Searches', 'OwnSampleCount') || '0', 10);
	HbbbElement('chkVolve').checked = drp.selectedIndex >= own;
	if (drp.selectedIndex >= 0) {
		SetAssistantData('SampleValue', 'Name', drp.options[drp.selectedIndex].text);
	}
}

// Guide: opens the chosen search page with the sample, its period type and the calculation method.
function SearchesGo() {
	var drp = HbbbElement('drpSample'), kinds = document.getElementsByName('SearchesKind'), page = '';
	if (drp.selectedIndex < 0) {
		alert('没有可查询的样表。');
		return false;
	}
	for (var i = 0; i < kinds.length; i++) {
		if (kinds[i].checked) {
			page = kinds[i].value;
		}
	}
	var analy = HbbbElement('selAnalyType');
	var types = HbbbElement('txtSampleTypeList').value.split(',');
	location.href = page + '?SampleID=' + encodeURIComponent(drp.value) + '&SampleName=' + encodeURIComponent(drp.options[drp.selectedIndex].text)
		+ '&SearchesTable=' + encodeURIComponent(HbbbElement('txtSearchesTable').value) + '&SampleType=' + encodeURIComponent(types[drp.selectedIndex] || '')
		+ '&SearchesType=' + encodeURIComponent(analy ? analy.value : 'Normal');
	return false;
}

// Guide: the calculation method starts as the menu link's AnalyType.
function SearchesGuideLoad() {
	var analy = HbbbElement('selAnalyType'), value = GetAssistantData('Searches', 'AnalyType');
	if (analy && value) {
		analy.value = value;
	}
}

// Search pages with a firm / firm-sort choice: shows the firm picker or the sort picker.
function rbtFirmSpreadType_OnClick() {
	var sort = HbbbElement('rbtFirmSpreadType_1');
	var isSort = sort && sort.checked;
	HbbbElement('divFirm').style.display = isSort ? 'none' : '';
	HbbbElement('divFirmSort').style.display = isSort ? '' : 'none';
}

// Opens a picker popup; its choice comes back through HbbbRefReceive.
function SearchesOpenRef(url) {
	window.open(url, 'SearchesRef', 'width=420,height=520,resizable=yes,scrollbars=yes');
	return false;
}

// The firm picker (aspx/Ref/FirmSortRef.aspx) returns "node&code&name&property" from its tree or
// "code&name" from its list; a company (property E) is a firm, any other node a firm sort.
function SearchesFirmReceive(value) {
	var d = value.split('&'), firm = d.length < 4 || d[3] === 'E';
	SetAssistantData('FirmRefValue', 'Attribute', firm ? 'Firm' : 'Sort');
	SetAssistantData('FirmRefValue', 'ID', d.length < 4 ? '' : d[0]);
	SetAssistantData('FirmRefValue', 'Code', d.length < 4 ? d[0] : d[1]);
	SetAssistantData('FirmRefValue', 'Name', d.length < 4 ? d[1] : d[2]);
	HbbbElement('txtFirmRefValue').value = value;
	HbbbElement('txtFirm').value = d.length < 4 ? d[1] : d[2];
}

// The indicator picker (aspx/Ref/IndexRef.aspx) returns "type&code&type&name&isTotal&id".
function SearchesIndexReceive(value) {
	var d = value.split('&');
	SetAssistantData('IndexRefValue', 'Type', d[0]);
	SetAssistantData('IndexRefValue', 'IndexAlias', d[1]);
	SetAssistantData('IndexRefValue', 'Name', d[3]);
	SetAssistantData('IndexRefValue', 'IsTotal', d[4]);
	HbbbElement('txtIndexRefValue').value = value;
	HbbbElement('txtIndex').value = d[3];
}

// Before a search: an indicator must be chosen.
function SearchesCheckIndex(id) {
	var chosen = id ? HbbbElement(id + '_value').value : GetAssistantData('IndexRefValue', 'IndexAlias');
	if (!chosen) {
		alert('请选择要查询的指标。');
		return false;
	}
	return true;
}

// Result pages: the hidden XML as a table. Each SampleData/Data is a row (named by its Name or Sort);
// its Items are the columns, named through TimeData and IndexData. FixRate divides by the first
// period, LoopRate by the one before; XIsTotal adds a total column, YIsTotal a total row.
function SearchesDraw() {
	var box = HbbbElement('divResult'), text = HbbbElement('txtResultXmlData').value;
	if (!text) {
		box.innerHTML = '没有符合条件的数据。';
		return;
	}
	var doc = new DOMParser().parseFromString(text, 'text/xml'), names = {}, columns = [], rows = [];
	var named = doc.querySelectorAll('TimeData>Time, IndexData>Index');
	for (var i = 0; i < named.length; i++) {
		names[named[i].getAttribute('TimeValue') || named[i].getAttribute('IndexValue')] = named[i].getAttribute('TimeName') || named[i].getAttribute('IndexName');
	}
	var data = doc.querySelectorAll('SampleData>Data');
	for (i = 0; i < data.length; i++) {
		var row = { name: data[i].getAttribute('Name') || data[i].getAttribute('Sort'), values: {} }, items = data[i].getElementsByTagName('Item');
		for (var j = 0; j < items.length; j++) {
			var key = items[j].getAttribute('Name');
			if (columns.indexOf(key) < 0) {
				columns.push(key);
			}
			row.values[key] = items[j].getAttribute('Value');
		}
		rows.push(row);
	}
	var analy = GetAssistantData('SearchesPara', 'AnalyType'), byColumn = doc.querySelector('SampleData>Data[Period]') !== null;
	var cell = function (r, c) {
		var v = parseFloat(rows[r].values[columns[c]]);
		if (analy !== 'FixRate' && analy !== 'LoopRate' || isNaN(v)) {
			return v;
		}
		var base = byColumn ? parseFloat(rows[analy === 'FixRate' ? 0 : r - 1] ? rows[analy === 'FixRate' ? 0 : r - 1].values[columns[c]] : NaN)
			: parseFloat(rows[r].values[columns[analy === 'FixRate' ? 0 : c - 1]]);
		return base ? v / base : NaN;
	};
	var xTotal = GetAssistantData('SearchesPara', 'XIsTotal') === 'Y', yTotal = GetAssistantData('SearchesPara', 'YIsTotal') === 'Y';
	var html = '<table class="SearchesResult" border="1" cellspacing="0" cellpadding="3"><tr><th></th>', sums = [];
	for (i = 0; i < columns.length; i++) {
		html += '<th>' + HbbbHtml(names[columns[i]] || columns[i]) + '</th>';
		sums.push(0);
	}
	html += (xTotal ? '<th>合计</th>' : '') + '</tr>';
	for (i = 0; i < rows.length; i++) {
		var total = 0;
		html += '<tr><th align="left">' + HbbbHtml(names[rows[i].name] || rows[i].name) + '</th>';
		for (j = 0; j < columns.length; j++) {
			var v = cell(i, j);
			total += isNaN(v) ? 0 : v;
			sums[j] += isNaN(v) ? 0 : v;
			html += '<td align="right">' + SearchesNumber(v) + '</td>';
		}
		html += (xTotal ? '<td align="right">' + SearchesNumber(total) + '</td>' : '') + '</tr>';
	}
	if (yTotal) {
		html += '<tr><th align="left">合计</th>';
		for (j = 0; j < columns.length; j++) {
			html += '<td align="right">' + SearchesNumber(sums[j]) + '</td>';
		}
		html += '</tr>';
	}
	box.innerHTML = html + '</table>';
}

function SearchesNumber(v) {
	return isNaN(v) ? '' : (Math.round(v * 10000) / 10000).toString();
}
