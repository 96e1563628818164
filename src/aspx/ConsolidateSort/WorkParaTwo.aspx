<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.ConsolidateSort.WorkParaTwo" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>设置合并工作参数：选择合并分类</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
<script>
// 向导的下一步：所选合并分类的实例
function WorkParaNext() {
	var list = document.getElementById('DropSortName');
	if (!list || list.value === '') { alert('此样表没有合并分类。'); return; }
	location.href = 'WorkParaThird.aspx?SampleID=' + encodeURIComponent(GetAssistantData('WorkParaTwo', 'SelectSampleID')) + '&SortID=' + encodeURIComponent(list.value);
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">设置合并工作参数 — 第二步：选择合并分类</asp:Label></h3>
<p><asp:Label id="Label2" runat="server">合并分类：</asp:Label><asp:DropDownList id="DropSortName" runat="server"></asp:DropDownList></p>
<p><input type="button" value="上一步" onclick="location.href='WorkParaFirst.aspx?SampleID=' + encodeURIComponent(GetAssistantData('WorkParaTwo', 'SelectSampleID'))">
<input type="button" value="下一步" onclick="WorkParaNext()"></p>
</form>
</body>
</html>
