/*
 * Shows a PDF held in memory inside an embedded browser and lets the user search its words.
 * AbrirPdf stores the bytes, derives an id used in local URLs, indexes each non-blank word per
 * page with PdfPig, and navigates the browser once it is ready. InitBrowser answers requests to a
 * local virtual host from memory with either the generated HTML page or the PDF bytes. Searches
 * run against the word index, fill a floating results list, and call a page-script function that
 * scrolls to the page and selects the matching text in pdf.js's text layer. Context menus, dev
 * tools, save and print shortcuts, and screen capture of the parent window are turned off.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using UglyToad.PdfPig;

namespace welvevel._0
{
    public class PdfViewerControl : UserControl
    {
        // ========== API NATIVA ==========
        private const uint WDA_MONITOR = 1;
        /// <summary>
        /// Win32 call that sets how a top-level window may be captured; PdfViewerControl_Load uses
        /// it with WDA_MONITOR on the parent form.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SetWindowDisplayAffinity(IntPtr hWnd, uint dwAffinity);

        // ========== UI ==========
        private WebView2 web;
        private Panel navbar;
        private TextBox txtSearch;
        private Button btnSearch, btnZoomIn, btnZoomOut, btnFitPage;

        private Panel panelResults;
        private Label lblResultsTitle;
        private Button btnCloseResults;
        private ListView lstResults;

        // ========== ESTADO ==========
        private bool _isBrowserReady = false;
        /// <summary>
        /// Null until AbrirPdf runs; both InitBrowser and the request handler check it, so nothing
        /// is navigated to or served before a document exists.
        /// </summary>
        private byte[] _pdfBytes = null;
        /// <summary>
        /// Part of both the page URL and the PDF URL, and the request handler matches on it, so it
        /// must hold only URL-safe characters. Starts as a GUID in 'N' form (32 hex digits, no
        /// hyphens) and is replaced on every AbrirPdf call.
        /// </summary>
        private string _pdfId = Guid.NewGuid().ToString("N");
        /// <summary>
        /// Flat list of words in document order, page by page; rebuilt by IndexarPdfEmMemoria and
        /// scanned linearly on each search.
        /// </summary>
        private List<PdfToken> _pdfIndex = new List<PdfToken>();

        public class PdfToken { public int PageNumber { get; set; } public string Text { get; set; } }
        /// <summary>
        /// OccurrenceIndex is the zero-based position, among all matches of the query on that page
        /// as the script counts them, of the first match inside this word.
        /// </summary>
        public class PdfSearchResult { public int PageNumber { get; set; } public string Text { get; set; } public int OccurrenceIndex { get; set; } }

        /// <summary>
        /// Builds the controls before starting the browser because InitBrowser works on the web
        /// field that CriarInterface creates. InitBrowser is async void and returns at its first
        /// await, so the constructor finishes before the browser is ready.
        /// </summary>
        public PdfViewerControl()
        {
            InitializeComponent();
            CriarInterface();
            InitBrowser();
        }

        // ========================================================
        // INICIALIZAÇÃO DO COMPONENTE NATIVO
        // ========================================================
        private void CriarInterface()
        {
            // --- BARRA SUPERIOR ---
            navbar = new Panel { Height = 45, Dock = DockStyle.Top, BackColor = Color.FromArgb(40, 40, 40), Padding = new Padding(10) };

            txtSearch = new TextBox { Width = 220, Left = 10, Top = 11, Font = new Font("Segoe UI", 9.5f) };
            // Enter in the search box runs the same search as the button.
            txtSearch.KeyDown += (s, e) => { if (e.KeyCode == Keys.Return) ExecutarBuscaDoIndice(txtSearch.Text); };

            btnSearch = new Button { Text = "🔍 Buscar", Left = 238, Top = 10, Height = 26, Width = 80, FlatStyle = FlatStyle.Flat, ForeColor = Color.White, BackColor = Color.FromArgb(60, 60, 60), Cursor = Cursors.Hand };
            btnSearch.FlatAppearance.BorderSize = 0; btnSearch.Click += (s, e) => ExecutarBuscaDoIndice(txtSearch.Text);

            btnZoomIn = new Button { Text = "➕ Zoom", Left = 330, Top = 10, Height = 26, Width = 75, FlatStyle = FlatStyle.Flat, ForeColor = Color.White, BackColor = Color.FromArgb(60, 60, 60), Cursor = Cursors.Hand };
            // The zoom buttons call functions defined in the page script from GetHtml, so they
            // only work once that page is loaded.
            btnZoomIn.FlatAppearance.BorderSize = 0; btnZoomIn.Click += (s, e) => web.ExecuteScriptAsync("pdfZoomIn()");

            btnZoomOut = new Button { Text = "➖ Zoom", Left = 410, Top = 10, Height = 26, Width = 75, FlatStyle = FlatStyle.Flat, ForeColor = Color.White, BackColor = Color.FromArgb(60, 60, 60), Cursor = Cursors.Hand };
            btnZoomOut.FlatAppearance.BorderSize = 0; btnZoomOut.Click += (s, e) => web.ExecuteScriptAsync("pdfZoomOut()");

            btnFitPage = new Button { Text = "↺ Reset", Left = 490, Top = 10, Height = 26, Width = 75, FlatStyle = FlatStyle.Flat, ForeColor = Color.White, BackColor = Color.FromArgb(60, 60, 60), Cursor = Cursors.Hand };
            // Resets to fitting the page width rather than to a fixed scale.
            btnFitPage.FlatAppearance.BorderSize = 0; btnFitPage.Click += (s, e) => web.ExecuteScriptAsync("pdfResetZoom()");

            navbar.Controls.Add(txtSearch); navbar.Controls.Add(btnSearch); navbar.Controls.Add(btnZoomIn);
            navbar.Controls.Add(btnZoomOut); navbar.Controls.Add(btnFitPage);

            // --- NAVEGADOR PRINCIPAL ---
            web = new WebView2 { Dock = DockStyle.Fill };

            // --- PAINEL DE OCORRÊNCIAS SUSPENSO (COMO UM POPUP FLUTUANTE) ---
            panelResults = new Panel
            {
                Size = new Size(290, 260),
                Location = new Point(12, 55),
                BackColor = Color.FromArgb(30, 30, 30),
                BorderStyle = BorderStyle.FixedSingle,
                Visible = false
            };

            lblResultsTitle = new Label { Text = "Ocorrências Encontradas", ForeColor = Color.White, Font = new Font("Segoe UI", 9f, FontStyle.Bold), Location = new Point(8, 8), AutoSize = true };

            btnCloseResults = new Button { Text = "✕", Size = new Size(24, 24), Location = new Point(258, 4), FlatStyle = FlatStyle.Flat, ForeColor = Color.LightGray, BackColor = Color.Transparent, Cursor = Cursors.Hand };
            btnCloseResults.FlatAppearance.BorderSize = 0; btnCloseResults.Click += (s, e) => panelResults.Visible = false;

            // PAINEL DE OCORRÊNCIAS USA LISTVIEW PARA EXIBIR OS RESULTADOS
            lstResults = new ListView
            {
                Location = new Point(5, 32),
                Size = new Size(278, 220),
                View = View.Details,
                FullRowSelect = true,
                HeaderStyle = ColumnHeaderStyle.None,
                BackColor = Color.FromArgb(45, 45, 45),
                ForeColor = Color.White,
                BorderStyle = BorderStyle.None
            };
            // Single column with no header; each row shows the word and its page, and the search
            // result itself is kept in Tag.
            lstResults.Columns.Add("Item", 260);
            lstResults.Click += LstResults_Click;
            lstResults.DoubleClick += LstResults_DoubleClick;

            panelResults.Controls.Add(lblResultsTitle);
            panelResults.Controls.Add(btnCloseResults);
            panelResults.Controls.Add(lstResults);

            // Adiciona o Painel SOBRE o Web
            this.Controls.Add(panelResults);
            // Order matters for docking: the control added last, navbar, is docked first, so it
            // takes the top strip and web fills the remaining area. The results panel is not
            // docked and sits at fixed coordinates.
            this.Controls.Add(web);
            this.Controls.Add(navbar);

            // Keeps the popup above the browser, which fills the control and would otherwise cover
            // it.
            panelResults.BringToFront();
        }

        // ========================================================
        // INICIALIZAÇÃO DO CHROMIUM E BARREIRAS DE SEGURANÇA
        // ========================================================
        private async void InitBrowser()
        {
            // Browser user data goes in a fixed folder under the temp directory, shared by every
            // instance of this control.
            var env = await CoreWebView2Environment.CreateAsync(null, Path.Combine(Path.GetTempPath(), "MiteVex_Data"));
            await web.EnsureCoreWebView2Async(env);

            // Turns off the right-click menu, developer tools and status bar so these browser
            // features are unavailable in the viewer.
            web.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
            web.CoreWebView2.Settings.AreDevToolsEnabled = false;
            web.CoreWebView2.Settings.IsStatusBarEnabled = false;

            // Sends every request to the local virtual host through the handler below, which
            // builds responses from memory.
            web.CoreWebView2.AddWebResourceRequestedFilter("http://mitevex.local/*", CoreWebView2WebResourceContext.All);
            web.CoreWebView2.WebResourceRequested += (sender, args) =>
            {
                string uri = args.Request.Uri;

                // The PDF is served only when the URL carries the current _pdfId. A new
                // MemoryStream is made on each request so every response reads the bytes from the
                // start.
                if (uri.Contains("esquema_" + _pdfId + ".pdf") && _pdfBytes != null)
                {
                    args.Response = web.CoreWebView2.Environment.CreateWebResourceResponse(
                        new MemoryStream(_pdfBytes), 200, "OK", "Content-Type: application/pdf");
                }
                else if (uri.Contains("index_" + _pdfId + ".html") || uri.EndsWith("http://mitevex.local/"))
                {
                    // The HTML is generated on each request, so it embeds whatever _pdfId is
                    // current in the script's PDF URL.
                    byte[] htmlBytes = Encoding.UTF8.GetBytes(GetHtml());
                    args.Response = web.CoreWebView2.Environment.CreateWebResourceResponse(
                        new MemoryStream(htmlBytes), 200, "OK", "Content-Type: text/html");
                }
            };

            // Hooks Web_KeyDown, which swallows Ctrl+P and Ctrl+S.
            web.KeyDown += Web_KeyDown;
            // Set only after the settings and request handler are in place, so AbrirPdf never
            // navigates before requests can be answered.
            _isBrowserReady = true;

            // Covers AbrirPdf having run while the browser was still starting: that call only
            // stored the bytes, so the first navigation happens here.
            if (_pdfBytes != null)
            {
                web.CoreWebView2.Navigate("http://mitevex.local/index_" + _pdfId + ".html");
            }
        }

        // ========================================================
        // CARREGAR ESQUEMA E EXTRAIR TEXTO NA MEMÓRIA
        // ========================================================
        public void AbrirPdf(byte[] pdf, string documentoKey = "")
        {
            _pdfBytes = pdf;

            // A caller key gives a stable id: its UTF-8 bytes in Base64 with '=', '+' and '/'
            // removed, so the key 'abc' yields 'YWJj'. Without a key a fresh GUID is used.
            if (!string.IsNullOrWhiteSpace(documentoKey))
                _pdfId = Convert.ToBase64String(Encoding.UTF8.GetBytes(documentoKey))
                            .Replace("=", "").Replace("+", "").Replace("/", "");
            else
                _pdfId = Guid.NewGuid().ToString("N");

            // Indexing runs on the calling thread before navigation, so the index is complete
            // before the page can be searched.
            IndexarPdfEmMemoria(pdf);

            if (_isBrowserReady)
            {
                // Navigating to the new id's URL reloads the page script, which then fetches this
                // PDF through the request handler.
                web.CoreWebView2.Navigate("http://mitevex.local/index_" + _pdfId + ".html");
            }
        }

        private void IndexarPdfEmMemoria(byte[] pdfBytes)
        {
            // Clearing first means that null, empty or unreadable input leaves an empty index, so
            // searches find nothing rather than words from the previous document.
            _pdfIndex.Clear();
            if (pdfBytes == null || pdfBytes.Length == 0) return;

            try
            {
                // Opened directly from the byte array with no options and disposed after indexing,
                // so only the extracted words stay in memory.
                using (var document = PdfDocument.Open(pdfBytes, null))
                {
                    foreach (var page in document.GetPages())
                    {
                        var words = page.GetWords();
                        foreach (var word in words)
                        {
                            var tokenText = word.Text.Trim();
                            if (string.IsNullOrWhiteSpace(tokenText)) continue;
                            // PdfPig page numbers start at 1, which matches the page numbers that
                            // the script's viewer uses.
                            _pdfIndex.Add(new PdfToken { PageNumber = page.Number, Text = tokenText });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is written to the console and swallowed. Tokens added before the
                // failure stay in the index, and the PDF is still shown.
                Console.WriteLine("Erro ao indexar texto do PDF: " + ex.Message);
            }
        }

        // ========================================================
        // EXECUTA A BUSCA E POPULA O PAINEL INTERNO
        // ========================================================
        private void ExecutarBuscaDoIndice(string termo)
        {
            // Blank input is ignored, leaving any earlier results panel as it was.
            if (string.IsNullOrWhiteSpace(termo)) return;

            // Limpa a lista anterior
            lstResults.Items.Clear();

            // Query and words are both lower-cased, so matching ignores case; a query matches any
            // word that contains it, not only whole words.
            string query = termo.Trim().ToLower();

            // Filtra os resultados em memória
            var resultados = _pdfIndex
                .Where(t => t.Text.ToLower().Contains(query))
                .ToList();

            if (resultados.Count > 0)
            {
                // Running count of matches already seen on each page, needed because the script
                // selects the n-th match on a page rather than a word.
                Dictionary<int, int> contadorOcorrenciasPorPagina = new Dictionary<int, int>();

                for (int i = 0; i < resultados.Count; i++)
                {
                    var item = resultados[i];
                    int paginaAtual = item.PageNumber;

                    if (!contadorOcorrenciasPorPagina.ContainsKey(paginaAtual))
                        contadorOcorrenciasPorPagina[paginaAtual] = 0;

                    var searchResult = new PdfSearchResult
                    {
                        Text = item.Text,
                        PageNumber = paginaAtual,
                        OccurrenceIndex = contadorOcorrenciasPorPagina[paginaAtual]
                    };
                    // Avança uma posição por trecho do termo dentro da palavra, como o script conta na página
                    string textoMinusculo = item.Text.ToLower();
                    // The match count is the length removed by deleting every match, divided by
                    // the query length. For the word 'r1r10' and the query 'r1', the word becomes
                    // '0', and (5-1)/2 = 2, so the next result on that page gets index 2.
                    contadorOcorrenciasPorPagina[paginaAtual] += (textoMinusculo.Length - textoMinusculo.Replace(query, "").Length) / query.Length;

                    // Monta o item formatado na ListView
                    var listItem = new ListViewItem($"{searchResult.Text} (Pág {searchResult.PageNumber})");
                    listItem.Tag = searchResult; // Guarda o objeto de metadados dentro do item
                    lstResults.Items.Add(listItem);
                }

                // Exibe o painel de ocorrências
                panelResults.Visible = true;
                panelResults.BringToFront();

                // Faz a seleção inicial da primeira ocorrência localizada
                var primeiro = (PdfSearchResult)lstResults.Items[0].Tag;
                // Selects the first result in the viewer right away, though no ListView row is
                // selected. Backslashes are escaped before quotes so the backslashes added for
                // quotes are not doubled, which keeps the JavaScript string literal intact.
                web.ExecuteScriptAsync($"pdfSelecaoNativaIBeam('{termo.Trim().Replace("\\", "\\\\").Replace("'", "\\'")}', {primeiro.PageNumber}, {primeiro.OccurrenceIndex})");
            }
            else
            {
                // No match shows a message and hides any earlier results.
                MessageBox.Show("Nenhum componente encontrado no esquema.", "Busca", MessageBoxButtons.OK, MessageBoxIcon.Information);
                panelResults.Visible = false;
            }
        }

        // ========================================================
        // LISTVIEW: AÇÃO UNIFICADA DE SELEÇÃO E SCROLL POR CLIQUE E DUPLO CLIQUE
        // ========================================================
        private void LstResults_Click(object sender, EventArgs e)
        {
            AplicarSelecaoNativa();
        }

        /// <summary>
        /// Double-click repeats the same selection as a single click.
        /// </summary>
        private void LstResults_DoubleClick(object sender, EventArgs e)
        {
            AplicarSelecaoNativa();
        }

        private void AplicarSelecaoNativa()
        {
            // A click on empty space leaves SelectedItems empty, and then nothing happens.
            if (lstResults.SelectedItems.Count > 0)
            {
                var selectedItem = lstResults.SelectedItems[0];
                var result = selectedItem.Tag as PdfSearchResult;

                if (result != null)
                {
                    // Takes the text box's current trimmed text as the term to select, so it
                    // matches the listed results only while the box still holds the searched
                    // query.
                    string query = txtSearch.Text.Trim();
                    web.ExecuteScriptAsync($"pdfSelecaoNativaIBeam('{query.Replace("\\", "\\\\").Replace("'", "\\'")}', {result.PageNumber}, {result.OccurrenceIndex})");
                }
            }
        }

        // ========================================================
        // ATALHOS DE TECLADO DA TELA LIMPA
        // ========================================================
        private void Web_KeyDown(object sender, KeyEventArgs e)
        {
            // Swallows Ctrl+P and Ctrl+S so they are not processed further; the page's print CSS
            // also hides the body when printing.
            if (e.Control && (e.KeyCode == Keys.P || e.KeyCode == Keys.S))
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
            }
        }

        // ========================================================
        // INTERFACE JS: PDF.JS INTEGRADO E COM PERMISSÃO TOTAL AO MOUSE (I-BEAM)
        // ========================================================
        private string GetHtml()
        {
            // Builds the viewer page, with pdf.js loaded from a CDN. The script loads the PDF from
            // the virtual host using _pdfId. The wheel zooms between 0.2x and 10x in steps of 1.15
            // and 0.85, and a left-button drag that starts outside text spans pans the view. It
            // also defines the zoom and selection functions that the buttons call.
            // pdfSelecaoNativaIBeam scrolls to the page, waits 300 ms, collects non-overlapping
            // matches in that page's text-layer spans, and selects the occurrenceIndex-th one, or
            // the first if the index is out of range. Braces are doubled because this is an
            // interpolated string.
            return $@"
<!DOCTYPE html>
<html>
<head>
    <meta charset='utf-8'>
    <script src='https://cdnjs.cloudflare.com/ajax/libs/pdf.js/3.11.174/pdf.min.js'></script>
    <script src='https://cdnjs.cloudflare.com/ajax/libs/pdf.js/3.11.174/pdf_viewer.min.js'></script>
    <link rel='stylesheet' href='https://cdnjs.cloudflare.com/ajax/libs/pdf.js/3.11.174/pdf_viewer.min.css'>
    <style>
        body {{ margin: 0; padding: 0; background-color: #2a2a2e; overflow: hidden; font-family: sans-serif; }}
        #viewerContainer {{ position: absolute; top: 0; bottom: 0; left: 0; right: 0; overflow: auto; cursor: grab; }}
        #viewerContainer:active {{ cursor: grabbing; }}
        
        .pdfViewer .page {{ margin: 15px auto; border: none; box-shadow: 0 4px 12px rgba(0,0,0,0.6); position: relative; }}
        
        .textLayer {{ 
            position: absolute; left: 0; top: 0; right: 0; bottom: 0;
            overflow: hidden; opacity: 1 !important; line-height: 1.0;
            pointer-events: auto !important; 
        }}
        .textLayer span {{ 
            color: transparent; position: absolute; white-space: pre;
            cursor: text !important; transform-origin: 0% 0%; pointer-events: auto !important;
        }}

        ::selection {{
            background: rgba(0, 102, 204, 0.6) !important;
            color: transparent !important;
        }}

        @media print {{ body {{ display: none !important; }} }}
    </style>
</head>
<body oncontextmenu='return false;'>
    <div id='viewerContainer'>
        <div id='viewer' class='pdfViewer'></div>
    </div>
    <script>
        pdfjsLib.GlobalWorkerOptions.workerSrc = 'https://cdnjs.cloudflare.com/ajax/libs/pdf.js/3.11.174/pdf.worker.min.js';

        const container = document.getElementById('viewerContainer');
        const eventBus = new pdfjsViewer.EventBus();

        const pdfLinkService = new pdfjsViewer.PDFLinkService({{ eventBus }});
        const pdfFindController = new pdfjsViewer.PDFFindController({{ eventBus, linkService: pdfLinkService }});

        const pdfViewer = new pdfjsViewer.PDFViewer({{
            container: container,
            eventBus: eventBus,
            linkService: pdfLinkService,
            findController: pdfFindController,
            textLayerMode: 1
        }});
        pdfLinkService.setViewer(pdfViewer);

        async function initViewer() {{
            try {{
                const loadingTask = pdfjsLib.getDocument('http://mitevex.local/esquema_{_pdfId}.pdf');
                const doc = await loadingTask.promise;
                pdfViewer.setDocument(doc);
                pdfLinkService.setDocument(doc, null);
            }} catch (e) {{
                console.error('Erro ao carregar PDF:', e);
            }}
        }}

        container.addEventListener('wheel', function(e) {{
            e.preventDefault();
            let currentScale = pdfViewer.currentScale || 1.0;
            let delta = e.deltaY < 0 ? 1.15 : 0.85;
            pdfViewer.currentScale = Math.min(Math.max(0.2, currentScale * delta), 10.0);
        }}, {{ passive: false }});

        let isDragging = false, startX, startY, scrollLeft, scrollTop;

        container.addEventListener('mousedown', function(e) {{
            if (e.button !== 0 || e.target.tagName === 'SPAN') return;
            isDragging = true;
            startX = e.clientX;
            startY = e.clientY;
            scrollLeft = container.scrollLeft;
            scrollTop = container.scrollTop;
            container.style.cursor = 'grabbing';
        }});

        window.addEventListener('mousemove', function(e) {{
            if (!isDragging) return;
            e.preventDefault();
            container.scrollLeft = scrollLeft - (e.clientX - startX);
            container.scrollTop = scrollTop - (e.clientY - startY);
        }});

        window.addEventListener('mouseup', function() {{ 
            isDragging = false; 
            container.style.cursor = 'grab';
        }});

        function pdfZoomIn() {{
            let currentScale = pdfViewer.currentScale || 1.0;
            pdfViewer.currentScale = Math.min(10.0, currentScale * 1.25);
        }}

        function pdfZoomOut() {{
            let currentScale = pdfViewer.currentScale || 1.0;
            pdfViewer.currentScale = Math.max(0.2, currentScale * 0.8);
        }}

        function pdfResetZoom() {{
            pdfViewer.currentScaleValue = 'page-width';
        }}

        function pdfSelecaoNativaIBeam(query, pageNum, occurrenceIndex) {{
            if (pageNum) {{
                pdfViewer.scrollPageIntoView({{ pageNumber: pageNum }});
            }}

            if (!query) return;

            setTimeout(() => {{
                const term = query.toLowerCase();
                const pageDiv = document.querySelector('.page[data-page-number=""' + pageNum + '""]');
                const targetContainer = pageDiv ? pageDiv : document;
                const spans = targetContainer.querySelectorAll('.textLayer span');
                
                let matchesFound = [];

                for (let span of spans) {{
                    const spanText = (span.innerText || span.textContent).toLowerCase();
                    for (let i = spanText.indexOf(term); i >= 0; i = spanText.indexOf(term, i + term.length)) {{
                        matchesFound.push({{ span, index: i }});
                    }}
                }}

                let targetSpan = null, index = 0;
                if (occurrenceIndex !== undefined && occurrenceIndex < matchesFound.length) {{
                    ({{ span: targetSpan, index }} = matchesFound[occurrenceIndex]);
                }} else if (matchesFound.length > 0) {{
                    ({{ span: targetSpan, index }} = matchesFound[0]);
                }}

                if (targetSpan) {{
                    targetSpan.scrollIntoView({{ behavior: 'smooth', block: 'center', inline: 'center' }});

                    const textNode = targetSpan.firstChild || targetSpan;

                    const selection = window.getSelection();
                    selection.removeAllRanges();

                    const range = document.createRange();

                    if (textNode.nodeType === Node.TEXT_NODE) {{
                        range.setStart(textNode, index);
                        range.setEnd(textNode, Math.min(index + query.length, textNode.length));
                    }} else {{
                        range.selectNodeContents(targetSpan);
                    }}

                    selection.addRange(range);
                }}
            }}, 300);
        }}

        initViewer();
    </script>
</body>
</html>";
        }

        /// <summary>
        /// Runs on Load because ParentForm is set only once the control sits on a form; with no
        /// parent form, capture settings stay unchanged.
        /// </summary>
        private void PdfViewerControl_Load(object sender, EventArgs e)
        {
            if (this.ParentForm != null)
            {
                // WDA_MONITOR makes Windows show the form's content only on the monitor, keeping
                // it out of screen captures. It applies to the whole parent form, not just this
                // control.
                SetWindowDisplayAffinity(this.ParentForm.Handle, WDA_MONITOR);
            }
        }

        /// <summary>
        /// Sets the default size and hooks Load. It is called first in the constructor, so
        /// CriarInterface adds its controls to an already sized control.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "PdfViewerControl";
            this.Size = new Size(800, 600);
            this.Load += new EventHandler(PdfViewerControl_Load);
            this.ResumeLayout(false);
        }
    }
}
