<%@ Page Language="C#" ValidateRequest="false" %>
<%@ Register Assembly="MiniUEditorControl" Namespace="MiniUEditorControl" TagPrefix="mini" %>

<script runat="server">
    protected void Save_Click(object sender, EventArgs e)
    {
        Saved.Text = Editor.Text;
    }
</script>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>MiniUEditorControl</title>
</head>
<body>
    <form id="form1" runat="server">
        <mini:UEditor ID="Editor" runat="server" InitialFrameWidth="800" InitialFrameHeight="300" />
        <asp:Button ID="Save" runat="server" Text="Save" OnClick="Save_Click" />
        <div id="saved"><asp:Literal ID="Saved" runat="server" Mode="Encode" /></div>
    </form>
</body>
</html>
