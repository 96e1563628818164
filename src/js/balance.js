// 对账结果：BalanceData 的 XML（表 Balance，一对单位一行）显示为表格
function BalanceShow(inputId, tableId) {
	var xml = document.getElementById(inputId).value, table = document.getElementById(tableId);
	var heads = ['借方单位', '借方金额', '贷方单位', '贷方金额', '差额', '借方抵销', '贷方抵销'];
	var keys = ['DebtorFirmName', 'DebtorMoney', 'LenderFirmName', 'LenderMoney', 'Difference', 'DealDebtorMoney', 'DealLenderMoney'];
	var row = table.insertRow(-1);
	heads.forEach(function (h) { row.insertCell(-1).textContent = h; });
	if (!xml) { return; }
	var nodes = new DOMParser().parseFromString(xml, 'text/xml').getElementsByTagName('Balance');
	for (var i = 0; i < nodes.length; i++) {
		row = table.insertRow(-1);
		for (var k = 0; k < keys.length; k++) {
			var n = nodes[i].getElementsByTagName(keys[k])[0];
			row.insertCell(-1).textContent = n ? n.textContent : '';
		}
	}
}
