<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.EliminationVoucher.SelectElRelationAndBDRule" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px} td{font-size:9pt}</style>
<script src="../../js/hbbb.js"></script>
<title>抵销关系和差额处理规则</title>
<script>
// 列出 txtRelationXmlData 中的关系与规则（IsOld 1 为已保存的规则）
window.addEventListener('load', function () {
	var xml = document.getElementById('txtRelationXmlData').value, html = '';
	if (xml) {
		var nodes = new DOMParser().parseFromString(xml, 'text/xml').getElementsByTagName('EliminationRelate');
		for (var i = 0; i < nodes.length; i++) {
			var n = nodes[i];
			html += '<tr><td>' + n.getAttribute('Name') + '</td><td>' + n.getAttribute('PriorityFirm') + '</td><td>' + n.getAttribute('BalanceRule') + '</td><td>' + n.getAttribute('IsInclude') + '</td><td>' + (n.getAttribute('IsOld') == '1' ? '已保存' : '') + '</td></tr>';
		}
	}
	document.getElementById('RuleTable').innerHTML += html;
});
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">抵销关系和差额处理规则</asp:Label></h3>
<table id="RuleTable" border="1" cellspacing="0" cellpadding="2"><tr><th>抵销关系</th><th>优先单位</th><th>差额处理</th><th>包含本级</th><th></th></tr></table>
<input id="txtRelationXmlData" type="hidden" runat="server"><input id="txtFirmList" type="hidden" runat="server">
</form>
</body>
</html>
