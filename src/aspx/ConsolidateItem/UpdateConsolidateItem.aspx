<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.ConsolidateItem.UpdateConsolidateItem" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>修改合并科目</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} .ReadOnlyTxt{background:#eee}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label9" runat="server">修改合并科目</asp:Label></h3>
<table cellpadding="3">
<tr><td align="right"><asp:Label id="lblItemCode" runat="server">科目编码：</asp:Label></td><td><asp:Label id="strItemCode" runat="server"></asp:Label></td></tr>
<tr><td align="right">系统名称：</td><td><asp:TextBox id="txtSystemName" runat="server" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="lblItemName" runat="server">科目名称：</asp:Label></td><td><asp:TextBox id="txtItemName" runat="server" MaxLength="50"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="lblItemType" runat="server">科目类型：</asp:Label></td><td><asp:DropDownList id="drpItemType" runat="server" AutoPostBack="True">
<asp:ListItem Value="C">合并主表项目</asp:ListItem>
<asp:ListItem Value="R">内部往来项目</asp:ListItem>
<asp:ListItem Value="O">其他项目</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td align="right"><asp:Label id="lblIsInclude" runat="server">合并汇总：</asp:Label></td><td><asp:CheckBox id="chkInclude" runat="server" AutoPostBack="True" Text="参与合并汇总"></asp:CheckBox></td></tr>
<tr><td align="right"><asp:Label id="lblRateName" runat="server">折抵汇总表名：</asp:Label></td><td><asp:TextBox id="txtRateName" runat="server" MaxLength="50"></asp:TextBox></td></tr>
</table>
<asp:TextBox id="txtStamp" runat="server" style="display:none"></asp:TextBox>
<p><asp:Button id="BtnSave" runat="server" Text="保存"></asp:Button> <input id="Button1" type="button" value="返回" runat="server" onclick="location.href='ConsolidateItemList.aspx'"></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>
