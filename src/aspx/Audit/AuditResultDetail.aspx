<%@ Page language="c#" AutoEventWireup="false" Inherits="U8HBBB_860.HBBB.aspx.Audit.AuditResultDetail" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>审核结果明细</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} td{padding:2px 6px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="QueryAudit" method="post" runat="server">
<h3>审核结果明细</h3>
<p><asp:Label id="Label1" runat="server">样表：</asp:Label><asp:Label id="labSample" runat="server"></asp:Label>
<asp:Label id="Label3" runat="server">类型：</asp:Label><asp:Label id="lblType" runat="server"></asp:Label>
<asp:Label id="Label4" runat="server">期间：</asp:Label><asp:Label id="lblPeriod" runat="server"></asp:Label></p>
<asp:DataGrid id="DGAFResult" runat="server" AutoGenerateColumns="False" BorderWidth="1" CellPadding="3">
<HeaderStyle Font-Bold="True"></HeaderStyle>
<Columns>
<asp:BoundColumn DataField="FormulaName" HeaderText="审核条件"></asp:BoundColumn>
<asp:BoundColumn DataField="IsPass" HeaderText="审核结果"></asp:BoundColumn>
<asp:BoundColumn DataField="MsgLayer" HeaderText="处理级别"></asp:BoundColumn>
<asp:BoundColumn DataField="LeftValue" HeaderText="左边的值"></asp:BoundColumn>
<asp:BoundColumn DataField="RightValue" HeaderText="右边的值"></asp:BoundColumn>
<asp:BoundColumn DataField="MsgContent" HeaderText="审核提示信息"></asp:BoundColumn>
<asp:BoundColumn DataField="AuditDate" HeaderText="审核时间"></asp:BoundColumn>
</Columns>
</asp:DataGrid>
<p><input type="button" value="返回" onclick="history.back()"></p>
</form>
</body>
</html>
