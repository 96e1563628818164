<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.EliminationVoucher.EliminationVoucherWorkPara" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px} td{font-size:9pt}</style>
<script src="../../js/hbbb.js"></script>
<title>抵销分录</title>
<script>
// 有工作参数时按 HandleType 进入自动分录（A）、手工分录（M）或汇总（S）
function GoOn() {
	var pages = { A: 'EliminationVoucherAuto.aspx', M: 'EliminationVoucherManual.aspx', S: 'EliminationVoucherSum.aspx' };
	if (GetAssistantData('EliminationVoucher', 'HasWorkPara') == 'T') { window.location = pages[GetAssistantData('EliminationVoucher', 'HandleType')]; }
}
window.addEventListener('load', function () { document.getElementById('btnNext').disabled = GetAssistantData('EliminationVoucher', 'HasWorkPara') != 'T'; });
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">合并工作参数</asp:Label></h3>
<table cellpadding="3">
<tr><td align="right"><asp:Label id="lblSampleName" runat="server">样表：</asp:Label></td><td><asp:TextBox id="txtSampleName" runat="server" ReadOnly="True"></asp:TextBox></td>
<td align="right"><asp:Label id="lblSampleType" runat="server">样表类型：</asp:Label></td><td><asp:TextBox id="txtSampleType" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="lblSortName" runat="server">合并分类：</asp:Label></td><td><asp:TextBox id="txtSortName" runat="server" ReadOnly="True"></asp:TextBox></td>
<td align="right"><asp:Label id="lblPeriod" runat="server">期间：</asp:Label></td><td><asp:TextBox id="txtPeriod" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="lblFatherFirm" runat="server">母公司：</asp:Label></td><td><asp:TextBox id="txtFatherFirmName" runat="server" ReadOnly="True"></asp:TextBox><asp:TextBox id="Textbox2" runat="server" Visible="False"></asp:TextBox></td></tr>
<tr><td align="right" valign="top"><asp:Label id="Label3" runat="server">合并范围：</asp:Label></td><td colspan="3"><asp:ListBox id="ListBoxFirmRange" runat="server" Rows="6" Width="300px"></asp:ListBox></td></tr>
</table>
<p><input id="btnNext" type="button" value="下一步" onclick="GoOn()"></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>
