<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.ConsolidateItem.ConsolidateItemList" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>合并科目</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblConsoItemList" runat="server">合并科目</asp:Label></h3>
<p><asp:Label id="lblSelectItemType" runat="server">科目类型：</asp:Label><asp:DropDownList id="DropDownList1" runat="server" AutoPostBack="True">
<asp:ListItem Value="A">全部</asp:ListItem>
<asp:ListItem Value="C">合并主表项目</asp:ListItem>
<asp:ListItem Value="R">内部往来项目</asp:ListItem>
<asp:ListItem Value="O">其他项目</asp:ListItem>
<asp:ListItem Value="S">系统预置项目</asp:ListItem>
</asp:DropDownList>
<a class="cmd" href="CreateConsolidateItem.aspx">新增合并科目</a></p>
<p><asp:Label id="lblItemCodeRule" runat="server">科目编码分三级：4、7、10 位。</asp:Label><asp:Label id="Label2" runat="server"></asp:Label></p>
<p><asp:Label id="Label9" runat="server"></asp:Label><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
<uc1:TableCtlNoNavi id="UC_ConsItemList" runat="server"></uc1:TableCtlNoNavi>
</form>
</body>
</html>
