<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.common.main" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Frameset//EN">
<html>
<head><title>合并报表</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8"></head>
<frameset rows="60,*" border="1">
  <frame name="banner" src="../banner.aspx" scrolling="no">
  <frameset cols="220,*">
    <frame name="functree" src="../FuncTree.aspx">
    <frameset rows="*,90">
      <frame name="desktop" src="../desktop.aspx">
      <frame name="help" src="../Help.aspx">
    </frameset>
  </frameset>
</frameset>
</html>
