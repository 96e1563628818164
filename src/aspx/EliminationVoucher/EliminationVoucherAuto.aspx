<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.EliminationVoucher.EliminationVoucherAuto" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px} td{font-size:9pt}</style>
<script src="../../js/hbbb.js"></script>
<script src="../../js/voucher.js"></script>
<title>自动抵销分录</title>
<script>
// 逐张查看实例的自动分录（GetSingleEliminationVoucherBySortCodeAndInstance，编码 1、2、...）
var code = 1;
function ShowVoucher(next) {
	var args = { sampleID: GetAssistantData('EliminationVoucher', 'SampleID'), instanceID: GetAssistantData('EliminationVoucher', 'InstanceID'), firmCode: GetAssistantData('EliminationVoucher', 'FirmCode'), voucherSort: 'A' };
	var reply = next > 0 || next < 0 ? (args.voucherCode = String(code + next), VoucherService('GetSingleEliminationVoucherBySortCodeAndInstance', args)) : null;
	if (!reply) { if (next == 0) { args.voucherCode = '1'; reply = VoucherService('GetSingleEliminationVoucherBySortCodeAndInstance', args); } if (!reply) { document.getElementById('Info').innerHTML = next == 0 ? '没有自动抵销分录。' : '没有了。'; return; } } else { code += next; }
	var doc = new DOMParser().parseFromString(reply, 'text/xml');
	var head = doc.getElementsByTagName('EliminationVoucher')[0];
	document.getElementById('txtVoucherCode').value = head.getAttribute('VoucherCode');
	document.getElementById('txtVoucherSort').value = '自动';
	document.getElementById('txtCreateDate').value = head.getAttribute('DateFill');
	document.getElementById('txtFirm').value = head.getAttribute('FirmName');
	document.getElementById('txtUser').value = head.getAttribute('Filler');
	document.getElementById('txtPeriod').value = GetAssistantData('EliminationVoucher', 'DuringPage');
	var table = document.getElementById('ItemTable');
	while (table.rows.length > 1) { table.deleteRow(1); }
	var items = doc.getElementsByTagName('EliminationVoucherItem');
	for (var i = 0; i < items.length; i++) {
		var row = table.insertRow(-1);
		['VoucherSummary', 'ConsolidateItemCode', 'ConsolidateItemName', 'DebtorMoney', 'LenderMoney'].forEach(function (k) { row.insertCell(-1).innerHTML = HbbbHtml(items[i].getAttribute(k)); });
	}
	document.getElementById('Info').innerHTML = '';
}
window.addEventListener('load', function () { ShowVoucher(0); });
</script>
</head>
<body>
<form id="CellForm" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">自动抵销分录</asp:Label></h3>
<p><asp:Label id="Label8" runat="server">合并分类：</asp:Label><asp:TextBox id="txtSortName" runat="server" ReadOnly="True"></asp:TextBox>
<asp:Label id="Label2" runat="server">期间：</asp:Label><asp:TextBox id="txtPeriod" runat="server" ReadOnly="True"></asp:TextBox></p>
<p><asp:Label id="Label4" runat="server">编码：</asp:Label><asp:TextBox id="txtVoucherCode" runat="server" ReadOnly="True" Columns="6"></asp:TextBox>
<asp:Label id="Label5" runat="server">类别：</asp:Label><asp:TextBox id="txtVoucherSort" runat="server" ReadOnly="True" Columns="6"></asp:TextBox>
<asp:Label id="Label6" runat="server">日期：</asp:Label><asp:TextBox id="txtCreateDate" runat="server" ReadOnly="True" Columns="12"></asp:TextBox>
<asp:Label id="Label3" runat="server">单位：</asp:Label><asp:TextBox id="txtFirm" runat="server" ReadOnly="True"></asp:TextBox>
<asp:TextBox id="txtUser" runat="server" ReadOnly="True" Columns="10"></asp:TextBox></p>
<table id="ItemTable" border="1" cellspacing="0" cellpadding="2"><tr><th>摘要</th><th>科目编码</th><th>科目名称</th><th>借方</th><th>贷方</th></tr></table>
<p><input type="button" value="上一张" onclick="ShowVoucher(-1)"> <input type="button" value="下一张" onclick="ShowVoucher(1)"> <span id="Info"></span></p>
</form>
</body>
</html>
