<%@ Control language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.SystemSetting.QueueOperation" %>
<h3><asp:Label id="lblOperation" runat="server"></asp:Label></h3>
<table cellpadding="3">
<tr style="display:none"><td><asp:Label id="Label1" runat="server">编号</asp:Label></td><td><asp:TextBox id="txtQueueId" runat="server"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="lblStartTime" runat="server">开始时间：</asp:Label></td><td><asp:TextBox id="txtStartTime" runat="server"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="lblEndTime" runat="server">结束时间：</asp:Label></td><td><asp:TextBox id="txtEndTime" runat="server"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="lblDescription" runat="server">说明：</asp:Label></td><td><asp:TextBox id="txtDescription" runat="server"></asp:TextBox></td></tr>
</table>
