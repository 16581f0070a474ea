<%@ Page Language="C#" Inherits="FT.PaymentGateway_ResultYES" %>
<html>
<head id="Head1" runat="server"><title>Transaction Status</title></head>
<body>
    <form id="frmResultIndusInd" runat="server">
        <div id="divTransactionStatus" runat="server"></div>
        <textarea id="lblTransactionStatus" runat="server"></textarea>
    </form>
</body>
</html>
