<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Consolidation.ConsolidateQuery" %>
<%@ Register TagPrefix="uc1" TagName="ConsolidateParas" Src="ConsolidateParas.ascx" %>
<%@ Register TagPrefix="hbbb" Namespace="SELSARO.HBBB.WebControls" Assembly="HBBB" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>合并报表查询</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblTitle" runat="server">合并报表查询</asp:Label></h3>
<p><asp:Label id="lblMessage" runat="server"></asp:Label></p>
<uc1:ConsolidateParas id="ConsolidateParas" runat="server"></uc1:ConsolidateParas>
<p><asp:Label id="lblRptStyle" runat="server">报表：</asp:Label><asp:DropDownList id="drpRptStyle" runat="server"><asp:ListItem Value="合并报表">合并报表</asp:ListItem><asp:ListItem Value="调整表">调整表</asp:ListItem></asp:DropDownList></p>
<p><asp:Label id="lblCadidateRpts" runat="server">可选表页</asp:Label> / <asp:Label id="lblSelectedRpts" runat="server">已选表页</asp:Label></p>
<hbbb:DualListBox id="rptList" runat="server"></hbbb:DualListBox>
<p><asp:Button id="btnAccept" runat="server" Text="查询"></asp:Button> <asp:Button id="btnCancel" runat="server" Text="取消"></asp:Button></p>
</form>
</body>
</html>
