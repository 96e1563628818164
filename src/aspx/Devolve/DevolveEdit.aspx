<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Devolve.DevolveEdit" %>
<%@ Register TagPrefix="hbbb" Namespace="SELSARO.HBBB.WebControls" Assembly="HBBB" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>下放</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
<script>
// The firm picker hands back "code&name" (the list) or "node&code&name&property" (the tree).
function HbbbRefReceive(value) {
	var d = (value || '').split('&');
	if (d.length > 3) { d = d.slice(1); }
	document.getElementById('txtDevolveFirmCode').value = d[0];
	document.getElementById('txtDevolveFirm').value = d[1] || '';
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">下放</asp:Label></h3>
<asp:Label id="Label3" runat="server"></asp:Label><asp:Label id="Label9" runat="server"></asp:Label>
<table cellpadding="3">
<tr><td>样表：</td><td><asp:Label id="lblSampleName" runat="server"></asp:Label> <asp:Label id="Label2" runat="server">类型：</asp:Label><asp:Label id="lblSampleType" runat="server"></asp:Label></td></tr>
<tr><td><asp:Label id="Label7" runat="server">下放到：</asp:Label></td><td><asp:TextBox id="txtDevolveFirm" runat="server" ReadOnly="True"></asp:TextBox>
<input id="BtnFirmRef" type="button" value="..." runat="server" onclick="window.open('../Ref/FirmSortRef.aspx?Func=D&ShowType=L&sampleID=' + encodeURIComponent(document.getElementById('txtSampleID').value), 'FirmRef', 'width=420,height=520')"></td></tr>
<tr><td valign="top">管理的单位：</td><td><hbbb:TreeListSelect id="TreeListSelect1" runat="server"></hbbb:TreeListSelect></td></tr>
</table>
<input id="txtDevolveFirmCode" type="hidden" runat="server"><input id="txtSampleID" type="hidden" runat="server"><input id="EventArgs" type="hidden" runat="server">
<p><input id="BtnSave" type="button" value="保存" runat="server" onclick="document.getElementById('BtnEvent').click()">
<input type="button" value="返回" onclick="location='DevolveList.aspx?sampleID=' + encodeURIComponent(document.getElementById('txtSampleID').value)">
<asp:Button id="BtnEvent" runat="server" Text="保存" style="display:none"></asp:Button></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>
