/*
 * Shows a small dark login dialog, checks the user name and password with ServidorLogin, then asks
 * for a PDF file and opens it in a PdfViewerControl inside a new window. The constructor lays out
 * the controls. Clicking Entrar, or pressing Enter, runs three checks in order: both fields
 * non-blank, then Autenticar, then the file dialog. Once a file is opened, the login form hides
 * itself, and it is closed when the viewer window closes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace welvevel._0
{
    public class frmLogin : Form
    {
        // ========== UI ==========
        private TextBox txtUsuario, txtSenha;
        private Button btnEntrar;

        public frmLogin()
        {
            CriarInterface();
        }

        // ========================================================
        // TELA DE LOGIN
        // ========================================================
        private void CriarInterface()
        {
            this.Text = "welvevel.0 - Login";
            this.ClientSize = new Size(300, 180);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.BackColor = Color.FromArgb(40, 40, 40);
            this.Font = new Font("Segoe UI", 9.5f);

            var lblUsuario = new Label { Text = "Usuário", ForeColor = Color.White, Location = new Point(20, 12), AutoSize = true };
            txtUsuario = new TextBox { Left = 20, Top = 34, Width = 260 };

            var lblSenha = new Label { Text = "Senha", ForeColor = Color.White, Location = new Point(20, 66), AutoSize = true };
            // UseSystemPasswordChar masks the typed password with the system's bullet character.
            txtSenha = new TextBox { Left = 20, Top = 88, Width = 260, UseSystemPasswordChar = true };

            btnEntrar = new Button { Text = "Entrar", Left = 180, Top = 130, Height = 30, Width = 100, FlatStyle = FlatStyle.Flat, ForeColor = Color.White, BackColor = Color.FromArgb(60, 60, 60), Cursor = Cursors.Hand };
            btnEntrar.FlatAppearance.BorderSize = 0; btnEntrar.Click += BtnEntrar_Click;

            this.Controls.Add(lblUsuario); this.Controls.Add(txtUsuario);
            this.Controls.Add(lblSenha); this.Controls.Add(txtSenha); this.Controls.Add(btnEntrar);
            // AcceptButton makes Enter in either text box click Entrar, so the same validation
            // runs for keyboard and mouse.
            this.AcceptButton = btnEntrar;
        }

        // ========================================================
        // ENTRAR: VALIDA, PERGUNTA AO SERVIDOR E ABRE O ESQUEMA
        // ========================================================
        private void BtnEntrar_Click(object sender, EventArgs e)
        {
            // A field holding only spaces counts as empty, so "   " as user name gets the warning
            // and the server is never asked.
            if (string.IsNullOrWhiteSpace(txtUsuario.Text) || string.IsNullOrWhiteSpace(txtSenha.Text))
            {
                MessageBox.Show("Informe o usuário e a senha.", "Login", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Only the user name is trimmed: " tecnico " is sent as "tecnico", while the password
            // goes exactly as typed, spaces included.
            if (!ServidorLogin.Autenticar(txtUsuario.Text.Trim(), txtSenha.Text))
            {
                MessageBox.Show("Usuário ou senha inválidos.", "Login", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            using (var dialogo = new OpenFileDialog { Title = "Abrir esquema", Filter = "Esquemas PDF (*.pdf)|*.pdf" })
            {
                // Cancelling the dialog leaves the login form shown and still logged in, so
                // clicking Entrar again re-authenticates and reopens the dialog.
                if (dialogo.ShowDialog(this) == DialogResult.OK)
                    AbrirEsquema(dialogo.FileName);
            }
        }

        private void AbrirEsquema(string caminho)
        {
            var viewer = new PdfViewerControl { Dock = DockStyle.Fill };
            var janela = new Form { Text = Path.GetFileName(caminho), Size = new Size(1100, 800), StartPosition = FormStartPosition.CenterScreen };
            janela.Controls.Add(viewer);
            // Ties the login form's lifetime to the viewer window: closing the viewer closes the
            // hidden login form.
            janela.FormClosed += (s, e) => this.Close();

            // The whole file is read into memory here. A read failure throws before Hide, so the
            // login form stays visible and no viewer window appears.
            viewer.AbrirPdf(File.ReadAllBytes(caminho), caminho);
            // Hidden rather than closed, so the form stays alive until the FormClosed handler
            // above closes it.
            this.Hide();
            janela.Show();
        }
    }
}
