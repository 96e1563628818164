<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.ConsolidateSort.ConsolidateSortList" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>合并分类</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
<script>
var DetailPage = 'ConsolidateSortDetail.aspx';
// 新建：所选样表的合并分类
function AddSort() {
	var list = document.getElementById('DropDownList_SampleName');
	if (!list || list.value === '') { alert('没有可合并的样表。'); return; }
	location.href = 'CreateConsolidateSort.aspx?SampleID=' + encodeURIComponent(list.value);
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblConsoSortList" runat="server">合并分类</asp:Label></h3>
<p><asp:Label id="Label1" runat="server">样表：</asp:Label><asp:DropDownList id="DropDownList_SampleName" runat="server" AutoPostBack="True"></asp:DropDownList>
<asp:CheckBox id="CheckBox1" runat="server" Enabled="False" Text="下放的样表"></asp:CheckBox></p>
<p><a class="cmd" href="javascript:AddSort()">新建合并分类</a><asp:Label id="Label3" runat="server">双击一行查看合并分类，点击名称查看其合并实例。</asp:Label></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
<uc1:TableCtlNoNavi id="TableCtlNoNavi_ConsolidateSort" runat="server"></uc1:TableCtlNoNavi>
</form>
</body>
</html>
