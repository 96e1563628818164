<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.EliminationVoucher.EliminationVoucherSchedule" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px} td{font-size:9pt}</style>
<script src="../../js/hbbb.js"></script>
<title>抵销分录明细</title>
<script>
// txtVoucherData 的 Voucher 按位置：样表、科目编码、科目名称、方向、摘要、金额、单位（小计、合计行在第五、六列）
window.addEventListener('load', function () {
	var xml = document.getElementById('txtVoucherData').value, table = document.getElementById('ScheduleTable');
	if (!xml) { return; }
	var nodes = new DOMParser().parseFromString(xml, 'text/xml').getElementsByTagName('Voucher');
	for (var i = 0; i < nodes.length; i++) {
		var row = table.insertRow(-1);
		['Sort', 'Code', 'Summary', 'ItemName', 'Debtor', 'Lendor'].forEach(function (k) { row.insertCell(-1).textContent = nodes[i].getAttribute(k); });
	}
});
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label3" runat="server">抵销分录明细</asp:Label></h3>
<table id="ScheduleTable" border="1" cellspacing="0" cellpadding="2"><tr><th>科目编码</th><th>科目名称</th><th>方向</th><th>摘要</th><th>金额</th><th>单位</th></tr></table>
<input id="txtVoucherData" type="hidden" runat="server">
<p><a class="cmd" href="EliminationVoucherSum.aspx">汇总</a></p>
</form>
</body>
</html>
