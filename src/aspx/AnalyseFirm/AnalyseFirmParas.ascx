<%@ Control Language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.AnalyseFirm.AnalyseFirmParas" %>
<h3><asp:Label id="lblFirmOper" runat="server"></asp:Label></h3>
<table cellpadding="3" border="0">
<tr><td><asp:Label id="lblFirmName" runat="server">账套：</asp:Label></td><td><asp:DropDownList id="drpFrim" runat="server" Width="200px"></asp:DropDownList></td></tr>
<tr><td><asp:Label id="lblDbName" runat="server">私有数据库：</asp:Label></td><td><asp:DropDownList id="drpDb" runat="server" Width="200px"></asp:DropDownList></td></tr>
<tr><td><asp:Label id="lblStatus" runat="server">状态：</asp:Label></td><td><asp:DropDownList id="drpStauts" runat="server" Width="200px"></asp:DropDownList></td></tr>
</table>
