<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.ConsolidateSort.WorkParaFirst" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>设置合并工作参数：选择样表</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
<script>
// 向导的下一步：所选样表的合并分类
function WorkParaNext() {
	var list = document.getElementById('DropSampleName');
	if (!list || list.value === '') { alert('没有可用的样表。'); return false; }
	location.href = 'WorkParaTwo.aspx?SampleID=' + encodeURIComponent(list.value);
	return false;
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">设置合并工作参数 — 第一步：选择样表</asp:Label></h3>
<p><asp:Label id="Label2" runat="server">样表：</asp:Label><asp:DropDownList id="DropSampleName" runat="server" AutoPostBack="True"></asp:DropDownList>
<asp:CheckBox id="CheckBox1" runat="server" Enabled="False" Text="下放的样表"></asp:CheckBox></p>
<p><asp:Label id="Label3" runat="server"></asp:Label></p>
<p><asp:Button id="txtBack" runat="server" Text="返回" OnClientClick="location.href='WorkParaMain.aspx';return false;"></asp:Button>
<asp:Button id="btnNext" runat="server" Text="下一步" OnClientClick="return WorkParaNext();"></asp:Button></p>
</form>
</body>
</html>
