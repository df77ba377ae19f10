<%@ Control Language="c#" Inherits="Welririx.Billing.WinterAverageBlankPage" %>
