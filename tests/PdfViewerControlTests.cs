/*
 * Tests PdfViewerControl through its child controls and through the lines its browser writes to
 * the console. Each test gets a fresh viewer docked in a shown window, with Console.Out redirected
 * to a StringWriter so script calls can be read back. Controls are found by type or button text
 * with Ajuda.Achar. Clicks and keys are raised through PerformClick or the protected On...
 * methods. The sample PDF holds "R12 C22 R12 R120" on page 1 and "Q1 R12" on page 2, so hits can
 * be counted exactly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using Xunit;

namespace welvevel._0.Tests
{
    public class PdfViewerControlTests : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can restore the real console; otherwise later tests would write into
        /// this instance's StringWriter.
        /// </summary>
        private readonly TextWriter _saidaOriginal = Console.Out;
        private readonly StringWriter _saida = new StringWriter();
        private readonly Form _janela = new Form();
        private readonly PdfViewerControl _viewer = new PdfViewerControl { Dock = DockStyle.Fill };
        private readonly byte[] _pdf = Ajuda.CriarPdf();

        public PdfViewerControlTests()
        {
            // Redirected before any AbrirPdf or click, so every line the browser writes lands in
            // _saida.
            Console.SetOut(_saida);
            _janela.Controls.Add(_viewer);
            _janela.Show();
        }

        public void Dispose()
        {
            Console.SetOut(_saidaOriginal);
            _janela.Close();
        }

        // O que o navegador escreveu desde a última chamada
        private string SaidaNova()
        {
            string texto = _saida.ToString();
            // Clearing the builder makes each call return only what was written since the previous
            // call. Tests call it once after setup to discard loading output.
            _saida.GetStringBuilder().Clear();
            return texto;
        }

        /// <summary>
        /// The first TextBox found depth-first in the viewer, taken as the search box.
        /// </summary>
        private TextBox Caixa => Ajuda.Achar<TextBox>(_viewer, t => true);
        private ListView Lista => Ajuda.Achar<ListView>(_viewer, l => true);
        private Button Botao(string texto) => Ajuda.Achar<Button>(_viewer, b => b.Text == texto);

        private void Buscar(string termo)
        {
            Caixa.Text = termo;
            Botao("🔍 Buscar").PerformClick();
        }

        private string[] Linhas() => Lista.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();

        [Fact]
        public void AbrirPdf_ServeAPaginaEOsBytesDoPdfPeloNavegador()
        {
            var respostas = new Dictionary<string, byte[]>();
            // Reads e.Response, so it relies on the viewer's own handler having already set a
            // response whose content is a MemoryStream.
            Ajuda.Achar<WebView2>(_viewer, w => true).CoreWebView2.WebResourceRequested +=
                (s, e) => respostas[e.Request.Uri] = ((MemoryStream)e.Response.Content).ToArray();

            _viewer.AbrirPdf(_pdf, @"C:\esquemas\fonte.pdf");

            // Exactly one .html and one .pdf request must occur; the page must load the PDF from
            // that same address, and the served bytes must equal the input.
            string html = Encoding.UTF8.GetString(respostas.Single(r => r.Key.EndsWith(".html")).Value);
            string enderecoPdf = respostas.Keys.Single(u => u.EndsWith(".pdf"));
            Assert.Contains("getDocument('" + enderecoPdf + "')", html);
            Assert.Equal(_pdf, respostas[enderecoPdf]);
        }

        [Fact]
        public void Busca_PreencheAsOcorrenciasEMostraOPainel()
        {
            _viewer.AbrirPdf(_pdf);
            SaidaNova();

            Caixa.Text = "r12";
            // Enter in the search box must search just as the button does.
            Ajuda.Disparar(Caixa, "OnKeyDown", new KeyEventArgs(Keys.Return));

            // The match ignores case and also finds the term inside a longer word (R120). Hits are
            // listed page by page in text order: four for "r12".
            Assert.Equal(new[] { "R12 (Pág 1)", "R12 (Pág 1)", "R120 (Pág 1)", "R12 (Pág 2)" }, Linhas());
            Assert.True(Lista.Parent.Visible);
            // After a search, the first hit is selected: term as typed, page 1, occurrence 0.
            Assert.Contains("script: pdfSelecaoNativaIBeam('r12', 1, 0)", SaidaNova());

            Buscar("q1");
            Assert.Equal(new[] { "Q1 (Pág 2)" }, Linhas());
        }

        [Fact]
        public void BuscaEmBranco_NaoMudaNada_ESemOcorrencias_AvisaEEscondeOPainel()
        {
            _viewer.AbrirPdf(_pdf);
            Buscar("r12");
            SaidaNova();

            // A blank term keeps the previous four hits and the visible panel, and sends no
            // script.
            Buscar("   ");
            Assert.Equal(4, Linhas().Length);
            Assert.True(Lista.Parent.Visible);
            Assert.Equal("", SaidaNova());

            // No hits shows exactly one dialog, titled Busca, and hides the panel.
            Assert.Equal(new[] { "Busca" }, Ajuda.ComDialogos(() => Buscar("xyz")));
            Assert.False(Lista.Parent.Visible);
        }

        [Fact]
        public void CliqueNumaLinha_SelecionaAOcorrenciaNaPagina()
        {
            _viewer.AbrirPdf(_pdf);
            Buscar("2");
            SaidaNova();

            // Na página 1 o "2" aparece em R12, duas vezes em C22, em R12 de novo e em R120: este é o quinto
            Lista.Items[3].Selected = true;
            // Row 3 is R120, yet its occurrence index is 4, because C22 fills one row but holds
            // two "2"s: R12=0, C22=1 and 2, R12=3, R120=4.
            Ajuda.Disparar(Lista, "OnClick", EventArgs.Empty);

            Assert.Contains("script: pdfSelecaoNativaIBeam('2', 1, 4)", SaidaNova());
        }

        [Fact]
        public void BotoesDeZoom_EnviamSeusScripts()
        {
            // Zoom works without a loaded PDF. Each click sends exactly one script, in click
            // order.
            Botao("➕ Zoom").PerformClick();
            Botao("➖ Zoom").PerformClick();
            Botao("↺ Reset").PerformClick();

            // Every output line must be one of these scripts, since the whole output is compared
            // after stripping the prefix.
            Assert.Equal(new[] { "pdfZoomIn()", "pdfZoomOut()", "pdfResetZoom()" },
                SaidaNova().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Replace("[WebView2] script: ", "")));
        }

        [Fact]
        public void CtrlPECtrlS_SaoBarradosNoNavegador()
        {
            var web = Ajuda.Achar<WebView2>(_viewer, w => true);
            foreach (var tecla in new[] { Keys.P, Keys.S, Keys.C })
            {
                var e = new KeyEventArgs(Keys.Control | tecla);
                Ajuda.Disparar(web, "OnKeyDown", e);
                // Ctrl+P and Ctrl+S must be suppressed, while Ctrl+C passes through.
                Assert.Equal(tecla != Keys.C, e.SuppressKeyPress);
            }
        }
    }
}
