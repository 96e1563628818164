<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Ref.CalendarRef" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>选择日期</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<script>
// After a day is picked the server writes window.returnValue and window.close() ahead of this page;
// hand the value to the opener at once, before the window goes away (the opener polls as well).
if (typeof window.returnValue === 'string' && window.returnValue !== '') {
	try {
		if (window.opener && !window.opener.closed && window.opener.HbbbCalendarReturn) {
			window.opener.HbbbCalendarReturn(window.returnValue);
		}
	} catch (e) {
	}
}
</script>
<script src="../../js/hbbb.js"></script>
<style>body{margin:4px; font-size:9pt}</style>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Calendar id="Calendar1" runat="server" Width="240px" Font-Size="9pt" BorderColor="#A0B4CC" DayNameFormat="Shortest" FirstDayOfWeek="Monday" ShowGridLines="False">
	<TitleStyle BackColor="#D6E2F0" Font-Bold="True"></TitleStyle>
	<DayHeaderStyle BackColor="#F4F7FB"></DayHeaderStyle>
	<SelectedDayStyle BackColor="#6A8CC0" ForeColor="White"></SelectedDayStyle>
	<TodayDayStyle BorderColor="#6A8CC0" BorderStyle="Solid" BorderWidth="1px"></TodayDayStyle>
	<OtherMonthDayStyle ForeColor="#A0A0A0"></OtherMonthDayStyle>
</asp:Calendar>
</form>
</body>
</html>
