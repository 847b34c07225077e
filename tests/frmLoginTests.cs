/*
 * Drives frmLogin end to end. Entrar with empty fields must raise only the Login warning. Filled
 * fields must then open the Abrir esquema dialog, which is closed here, leaving the login visible.
 * Typing a temp PDF path into that dialog must open a window named after the file, holding a
 * viewer, and hide the login. Closing that window must dispose the login form.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace welvevel._0.Tests
{
    public class frmLoginTests
    {
        [Fact]
        public void Login_PedeOsDoisCampos_EDepoisAbreOEsquemaEscolhidoNoVisualizador()
        {
            string caminho = Path.Combine(Path.GetTempPath(), "esquema_login.pdf");
            File.WriteAllBytes(caminho, Ajuda.CriarPdf());
            var login = new frmLogin();
            login.Show();
            var entrar = Ajuda.Achar<Button>(login, b => b.Text == "Entrar");

            Assert.Equal(new[] { "Login" }, Ajuda.ComDialogos(entrar.PerformClick));

            // Controls keep their Add order, so [0] is the user box and [1] the password box.
            var campos = login.Controls.OfType<TextBox>().ToArray();
            campos[0].Text = "tecnico";
            campos[1].Text = "1234";
            Assert.Equal(new[] { "Abrir esquema" }, Ajuda.ComDialogos(entrar.PerformClick));
            Assert.True(login.Visible);

            Ajuda.ComDialogos(entrar.PerformClick, dialogo =>
            {
                dialogo.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = caminho;
                dialogo.AcceptButton.PerformClick();
            });
            var janela = Application.OpenForms.Cast<Form>().Single(f => f.Text == "esquema_login.pdf");
            Assert.NotNull(Ajuda.Achar<PdfViewerControl>(janela, v => true));
            Assert.False(login.Visible);

            janela.Close();
            Assert.True(login.IsDisposed);
        }
    }
}
