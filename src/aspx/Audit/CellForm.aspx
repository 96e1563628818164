<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Audit.CellForm" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>审核公式</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body,table{font-size:9pt} td{padding:3px}</style>
<script src="../../js/hbbb.js"></script>
<script>
// Saves the formula through service DefineAuditFormula (UpdateDefineAuditData); a reply "FormulaID,Stamp" is a success.
function SaveAuditFormula() {
	var type = GetAssistantData('SampleAttrib', 'Type');
	var xml = '<AuditFormulaData><HB_AuditFormula>' + (type == 'U' ? '<FormulaID>' + GetAssistantData('SampleAttrib', 'FormulaID') + '</FormulaID><Stamp>' + GetAssistantData('SampleAttrib', 'Stamp') + '</Stamp>' : '')
		+ '<SampleID>' + GetAssistantData('SampleAttrib', 'SampleID') + '</SampleID><FormulaName>' + HbbbHtml(document.getElementById('txtFormulaName').value) + '</FormulaName>'
		+ '<MsgLayer>' + (document.getElementById('radioButton1').checked ? '1' : '0') + '</MsgLayer><MsgContent>' + HbbbHtml(document.getElementById('txtareaInfor').value) + '</MsgContent></HB_AuditFormula></AuditFormulaData>';
	var reply = HbbbService('DefineAuditFormula', 'UpdateDefineAuditData', { auditDataXml: xml, state: type == 'U' ? 'u' : 'c' });
	reply = reply == null ? '保存失败。' : reply;
	var ok = /^[0-9]+,[0-9]+$/.test(reply);
	document.getElementById('SaveMessage').innerHTML = HbbbHtml(ok ? '保存成功。' : reply);
	if (ok) {
		SetAssistantData('SampleAttrib', 'Type', 'U');
		SetAssistantData('SampleAttrib', 'FormulaID', reply.split(',')[0]);
		SetAssistantData('SampleAttrib', 'Stamp', reply.split(',')[1]);
		if (window.top.opener && !window.top.opener.closed) { window.top.opener.location.reload(); }
	}
}
window.addEventListener('load', function () {
	var list = document.getElementById('txtAliasToCoor').value;
	document.getElementById('AliasList').innerHTML = HbbbHtml(list ? list.split(';').map(function (p) { return p.split(',').reverse().join(' = '); }).join('；') : '（无）');
});
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td><asp:Label id="Label1" runat="server">样表：</asp:Label></td><td><input id="txtSampleName" type="text" runat="server" readonly size="40"></td></tr>
<tr><td><asp:Label id="Label2" runat="server">审核条件：</asp:Label></td><td><input id="txtFormulaName" type="text" runat="server" size="80"></td></tr>
<tr><td></td><td>例：资产合计=货币资金+应收账款；比较符 =、&lt;&gt;、&gt;、&lt;、&gt;=、&lt;=，单元写别名或坐标。别名：<span id="AliasList"></span></td></tr>
<tr><td><asp:Label id="Label3" runat="server">处理级别：</asp:Label></td><td><input id="radioButton1" type="radio" name="MsgLayer" runat="server">错误
<input id="radioButton2" type="radio" name="MsgLayer" runat="server">警告</td></tr>
<tr><td valign="top"><asp:Label id="Label4" runat="server">提示信息：</asp:Label></td><td><textarea id="txtareaInfor" runat="server" rows="4" cols="78"></textarea></td></tr>
</table>
<input id="txtXml" type="hidden" runat="server"><input id="isFormModified" type="hidden" runat="server" value="0"><input id="txtAliasToCoor" type="hidden" runat="server">
<p><input id="btnSave" type="button" value="保存" onclick="SaveAuditFormula()"> <input type="button" value="关闭" onclick="window.top.close()">
<span id="SaveMessage" style="color:red"></span></p>
</form>
</body>
</html>
