<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.EliminationVoucher.EliminationVoucherSum" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px} td{font-size:9pt}</style>
<script src="../../js/hbbb.js"></script>
<title>抵销分录汇总</title>
<script>
// txtXmlData 的每个 EliminationVoucherSum 一行
window.addEventListener('load', function () {
	document.getElementById('labFirm').innerHTML = GetAssistantData('EliminationVoucher', 'FirmName');
	document.getElementById('labPeriod').innerHTML = GetAssistantData('EliminationVoucher', 'During');
	var xml = document.getElementById('txtXmlData').value, table = document.getElementById('SumTable');
	if (!xml) { return; }
	var nodes = new DOMParser().parseFromString(xml, 'text/xml').getElementsByTagName('EliminationVoucherSum');
	for (var i = 0; i < nodes.length; i++) {
		var row = table.insertRow(-1);
		['ConsolidateItemCode', 'ConsolidateItemName', 'DebtorMoney', 'LenderMoney', 'Direction'].forEach(function (k) { row.insertCell(-1).textContent = nodes[i].getAttribute(k); });
	}
});
</script>
</head>
<body>
<form id="CellForm" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">抵销分录汇总</asp:Label></h3>
<p><asp:Label id="Label3" runat="server">单位：</asp:Label><asp:Label id="labFirm" runat="server"></asp:Label>
<asp:Label id="Label4" runat="server">期间：</asp:Label><asp:Label id="labPeriod" runat="server"></asp:Label> <a class="cmd" href="EliminationVoucherSchedule.aspx">明细</a></p>
<table id="SumTable" border="1" cellspacing="0" cellpadding="2"><tr><th>科目编码</th><th>科目名称</th><th>借方</th><th>贷方</th><th>方向</th></tr></table>
<input id="txtXmlData" type="hidden" runat="server">
</form>
</body>
</html>
