<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Total.TotalSort" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>汇总分类</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">汇总分类</asp:Label></h3>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
<p><asp:Label id="Label2" runat="server">样表：</asp:Label><asp:DropDownList id="DD_Sample" runat="server" AutoPostBack="True"></asp:DropDownList>
<asp:Label id="Label3" runat="server">类型：</asp:Label><asp:Label id="LabSampleType" runat="server"></asp:Label>
<asp:CheckBox id="check_type" runat="server" Enabled="False"></asp:CheckBox><asp:Label id="Label4" runat="server">下放的样表</asp:Label></p>
<input id="txtSampleID" type="hidden" runat="server"><input id="txtType" type="hidden" runat="server"><input id="Text1" type="text" runat="server" style="display:none">
<p><input type="button" value="新建汇总分类" onclick="location.href='TotalSortCreat.aspx?SampleID=' + encodeURIComponent(document.getElementById('txtSampleID').value) + '&Type=' + encodeURIComponent(document.getElementById('txtType').value)"></p>
<uc1:TableCtlNoNavi id="Table_TotalSortList" runat="server"></uc1:TableCtlNoNavi>
</form>
</body>
</html>
