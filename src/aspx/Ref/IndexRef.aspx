<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Ref.IndexRef" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="Stubs" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>选择指标</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} ul[data-hbbb-tree]{overflow:auto;border:1px solid #A0B4CC;padding:4px;margin:4px 0;height:420px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<p>双击指标选择：</p>
<iewc:TreeView id="TreeViewRef" runat="server"></iewc:TreeView>
</form>
<script>
// The page's own tv_ondbclick (registered by the code) uses the old browser's tree behaviour; this
// later definition does the same with the tree stand-in: a leaf returns "type&NodeData&ID".
function tv_ondbclick() {
	var li = HbbbTreeSelected('TreeViewRef');
	if (!li || li.querySelector('li') || !li.getAttribute('data-nodedata')) { return; }
	HbbbRefReturn(li.getAttribute('data-nodedata').split('&')[1] + '&' + li.getAttribute('data-nodedata') + '&' + li.getAttribute('data-id'));
}
</script>
</body>
</html>
