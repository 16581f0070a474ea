<%@ Page Language="C#" %>
<html>
<body>An error occurred while processing the transaction.</body>
</html>
