<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.IndexSearches.ConsolidateSearchesGuid" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>合并分类查询</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body,table{font-size:9pt} h3{margin:4px 0 8px 0} td{padding:3px} .ReadOnlyTxt{background:#eeeeee} table.SearchesResult{border-collapse:collapse;margin-top:8px}</style>
<script src="../../js/hbbb.js"></script>
<script src="../../js/searches.js"></script>
</head>
<body onload="SearchesGuideLoad()">
<form id="SearchesGuidForm" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">合并分类查询</asp:Label></h3>
<table>
<tr><td><asp:Label id="Label2" runat="server">样表：</asp:Label></td><td><asp:DropDownList id="drpSample" runat="server"></asp:DropDownList>
<asp:CheckBox id="chkVolve" runat="server" Text="委托的样表" Enabled="False"></asp:CheckBox></td></tr>
<tr><td><asp:Label id="Label3" runat="server">期间类型：</asp:Label></td><td><asp:TextBox id="txtSampleType" runat="server" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox>
<asp:TextBox id="txtSampleTypeList" runat="server" style="display:none"></asp:TextBox></td></tr>
<tr><td><asp:Label id="Label5" runat="server">查询表名：</asp:Label></td><td><asp:TextBox id="txtSearchesTable" runat="server"></asp:TextBox></td></tr>
<tr><td><asp:Label id="lblType" runat="server">计算方法：</asp:Label></td><td><select id="selAnalyType"><option value="Normal">数值</option><option value="FixRate">定基比</option><option value="LoopRate">环比</option></select></td></tr>
<tr><td valign="top"><asp:Label id="Label6" runat="server">查询方式：</asp:Label></td><td>
<label><input type="radio" name="SearchesKind" value="ConsolidateSearchesBySameSortXIndexYTime.aspx" checked><asp:Label id="lblSame" runat="server">同一分类</asp:Label>：<asp:Label id="lblIndexTime" runat="server">横向指标，纵向期间</asp:Label></label><br>
<label><input type="radio" name="SearchesKind" value="ConsolidateSearchesBySameSortXTimeYIndex.aspx">同一分类：<asp:Label id="lblTimeIndex" runat="server">横向期间，纵向指标</asp:Label></label><br>
<label><input type="radio" name="SearchesKind" value="ConsolidateSearchesBySpanSortXIndexYSort.aspx"><asp:Label id="lblSpan" runat="server">多个分类</asp:Label>：<asp:Label id="lblIndexSort" runat="server">横向指标，纵向分类</asp:Label></label><br>
<label><input type="radio" name="SearchesKind" value="ConsolidateSearchesBySpanSortXSortYIndex.aspx">多个分类：<asp:Label id="lblSortIndex" runat="server">横向分类，纵向指标</asp:Label></label><br>
</td></tr>
</table>
<p><input type="button" value="下一步" onclick="return SearchesGo();"></p>
</form>
</body>
</html>
