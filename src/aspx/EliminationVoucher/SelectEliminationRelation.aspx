<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.EliminationVoucher.SelectEliminationRelation" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px} td{font-size:9pt}</style>
<script src="../../js/hbbb.js"></script>
<title>选择抵销关系</title>
<script>
// 勾选的关系：号 → 勾选框的 id
var chosen = {};
function CheckBox_Click(clientId, relateID) {
	if (document.getElementById(clientId).checked) { chosen[relateID] = clientId; } else { delete chosen[relateID]; }
	return true;
}
function DropDownListSelectedIndex_Changed(clientId, relateID) { return true; }
function CheckBoxRight_Click(clientId, relateID) { return true; }
// 交回“号,优先单位,规则,包含本级”，以分号分隔；包含本级：勾选 Y、未勾选 T、关系有替代（无勾选框）F
function ChooseOk() {
	var list = [];
	for (var id in chosen) {
		var row = document.getElementById(chosen[id]).closest('tr');
		var selects = row.getElementsByTagName('select');
		var boxes = row.querySelectorAll('input[type=checkbox]');
		list.push(id + ',' + selects[0].value + ',' + selects[1].value + ',' + (boxes.length > 1 ? (boxes[1].checked ? 'Y' : 'T') : 'F'));
	}
	window.returnValue = list.join(';');
	window.close();
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3>选择抵销关系和差额处理规则</h3>
<uc1:TableCtlNoNavi id="EliminationList" runat="server"></uc1:TableCtlNoNavi>
<input id="RowCount" type="hidden" runat="server">
<p><input type="button" value="确定" onclick="ChooseOk()"> <input type="button" value="取消" onclick="window.close()"></p>
</form>
</body>
</html>
