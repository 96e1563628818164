<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.ConsolidateSort.SeeConsolidateFirmRange" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>合并范围</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
<script>
// 返回打开此页的列表：合并实例列表（FrontPage=InstanceList）或工作参数的实例选择（WorkPara）
function GoBack() {
	var sample = encodeURIComponent(GetAssistantData('SeeConsolidateFirmRange', 'SampleID'));
	var sort = encodeURIComponent(GetAssistantData('SeeConsolidateFirmRange', 'SortID'));
	if (GetAssistantData('SeeConsolidateFirmRange', 'FrontPage') === 'WorkPara') {
		location.href = 'WorkParaThird.aspx?SampleID=' + sample + '&SortID=' + sort;
	} else {
		location.href = 'ConSolidateInstanceList.aspx?SampleID=' + sample + '&ID=' + sort;
	}
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">合并范围及各单位的报表状态</asp:Label></h3>
<uc1:TableCtlNoNavi id="FirmRangeTable" runat="server"></uc1:TableCtlNoNavi>
<p><input type="button" value="返回" onclick="GoBack()"></p>
</form>
</body>
</html>
