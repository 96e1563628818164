<%@ WebService Language="c#" Class="SELSARO.HBBB.Web.service.EliminationVoucherService" %>
