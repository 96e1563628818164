<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Devolve.DevolveList" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>下放管理</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
<script>
// Opens the edit page in add mode for the chosen sample.
function DevolveAdd() {
	var s = document.getElementById('drpSample');
	if (!s || s.selectedIndex < 0) { return false; }
	location = 'DevolveEdit.aspx?state=add&sampleID=' + encodeURIComponent(s.value) + '&sampleName=' + encodeURIComponent(s.options[s.selectedIndex].text)
		+ '&sampleType=' + encodeURIComponent(document.getElementById('lblSampleType').innerText);
	return false;
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">下放管理</asp:Label></h3>
<p><asp:Label id="lblSampleName" runat="server">样表：</asp:Label><asp:DropDownList id="drpSample" runat="server" AutoPostBack="True"></asp:DropDownList>
<asp:Label id="lbltxtSampleType" runat="server">类型：</asp:Label><asp:Label id="lblSampleType" runat="server"></asp:Label>
<a class="cmd" href="#" onclick="return DevolveAdd()">新增下放</a></p>
<asp:Label id="Label2" runat="server"></asp:Label><asp:Label id="Label9" runat="server"></asp:Label>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
<uc1:TableCtlNoNavi id="UC_DevolveList" runat="server"></uc1:TableCtlNoNavi>
</form>
</body>
</html>
