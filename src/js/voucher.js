// 抵销分录和模板的编辑：分录行表格（科目编码、摘要、借方、贷方）与 XML 的互换，以及调 service/EliminationVoucherService.asmx 的 SOAP 请求。
function VoucherElement(name, values) {
	var text = '<' + name;
	for (var key in values) { text += ' ' + key + '="' + HbbbHtml(values[key]) + '"'; }
	return text + '/>';
}

// 在 tableId 的表格中加一行分录
function VoucherAddLine(tableId, code, name, summary, debtor, lender) {
	var row = document.getElementById(tableId).insertRow(-1);
	var values = [code, summary, debtor, lender];
	for (var i = 0; i < values.length; i++) {
		row.insertCell(-1).innerHTML = '<input size="' + (i == 1 ? 30 : 12) + '" value="' + HbbbHtml(values[i] || '') + '">';
	}
	row.insertCell(-1).innerHTML = HbbbHtml(name || '');
}

// 把 XML 中的分录行（元素的属性）放进表格
function VoucherShowLines(tableId, xml, summaryName) {
	if (!xml) { return; }
	var doc = new DOMParser().parseFromString(xml, 'text/xml');
	var nodes = doc.documentElement.childNodes;
	for (var i = 0; i < nodes.length; i++) {
		if (nodes[i].nodeType == 1) {
			var n = nodes[i];
			VoucherAddLine(tableId, n.getAttribute('ConsolidateItemCode'), n.getAttribute('ConsolidateItemName'), n.getAttribute(summaryName), n.getAttribute('DebtorMoney'), n.getAttribute('LenderMoney'));
		}
	}
}

// 表格中有科目编码的行，每行一个 rowName 元素
function VoucherLinesXml(tableId, root, rowName, summaryName, extra) {
	var rows = document.getElementById(tableId).rows, text = '<' + root + '>';
	for (var i = 1; i < rows.length; i++) {
		var inputs = rows[i].getElementsByTagName('input');
		if (inputs[0].value.trim() == '') { continue; }
		var values = {};
		for (var key in extra) { values[key] = extra[key]; }
		values.ConsolidateItemCode = inputs[0].value.trim();
		values[summaryName] = inputs[1].value;
		values.DebtorMoney = inputs[2].value.trim() || '0';
		values.LenderMoney = inputs[3].value.trim() || '0';
		text += VoucherElement(rowName, values);
	}
	return text + '</' + root + '>';
}

// 调服务的方法 method（参数 args：名称→值），返回结果文字（null 为没有结果）
function VoucherService(method, args) {
	return HbbbService('EliminationVoucherService', method, args);
}
