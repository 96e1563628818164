<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Ref.ConsolidateItemRef" %>
<%@ Register TagPrefix="uc1" TagName="WebTreeViewCtrl" Src="../../modules/component/WebTreeViewCtrl.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>选择合并科目</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3>选择合并科目</h3>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red" Visible="False"></asp:Label></p>
<uc1:WebTreeViewCtrl id="ConsolidateItemRefTree" runat="server"></uc1:WebTreeViewCtrl>
<p>双击科目选择。<input type="button" value="关闭" onclick="window.close()"></p>
</form>
<script>
// The tree control's tv_ondbclick (registered by the code) uses the old browser's tree behaviour; this later
// definition does the same with the tree stand-in: "id&NodeData" of the chosen node, any node in a RefTree,
// only a node without children in a LeafTree, only one with children in an UnLeafTree.
function tv_ondbclick() {
	var li = HbbbTreeSelected(document.querySelector('ul[data-hbbb-tree]')), type = '<%= ConsolidateItemRefTree.Type %>';
	if (li && (type == 'RefTree' || type == (li.querySelector('li') ? 'UnLeafTree' : 'LeafTree'))) {
		HbbbRefReturn(li.getAttribute('data-id') + '&' + li.getAttribute('data-nodedata'));
	}
}
</script>
</body>
</html>
