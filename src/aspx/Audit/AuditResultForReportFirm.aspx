<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Audit.AuditResultForReportFirm" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>报表审核</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} td{padding:2px 6px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="AuditResultTitle" runat="server"></asp:Label></h3>
<p><asp:Label id="Label1" runat="server">样表：</asp:Label><asp:Label id="labSample" runat="server"></asp:Label>
<asp:Label id="Label3" runat="server">类型：</asp:Label><asp:Label id="lblType" runat="server"></asp:Label>
<asp:Label id="Label4" runat="server">期间：</asp:Label><asp:Label id="lblPeriod" runat="server"></asp:Label></p>
<asp:DataGrid id="DGAFResult" runat="server" AutoGenerateColumns="False" BorderWidth="1" CellPadding="3">
<HeaderStyle Font-Bold="True"></HeaderStyle>
<Columns>
<asp:BoundColumn DataField="FormulaName" HeaderText="未通过的审核条件"></asp:BoundColumn>
<asp:TemplateColumn HeaderText="处理级别"><ItemTemplate><%# Convert.ToString(DataBinder.Eval(Container.DataItem, "MsgLayer")) == "1" ? "错误" : "警告" %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="MsgContent" HeaderText="审核提示信息"></asp:BoundColumn>
</Columns>
</asp:DataGrid>
<p><asp:Button id="btnClose" runat="server" Text="返回"></asp:Button></p>
</form>
</body>
</html>
