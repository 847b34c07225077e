// Stand-in do navegador WebView2 (o Chromium do Edge, um host que só o Windows tem), compilado só fora do Windows,
// com apenas os membros que o PdfViewerControl chama. Não desenha nada: Navigate entrega ao evento
// WebResourceRequested o pedido da página e os dos endereços que ela cita, quando casam com um filtro,
// e escreve na saída padrão o que voltou; ExecuteScriptAsync escreve na saída padrão o script recebido.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.Core
{
    public enum CoreWebView2WebResourceContext { All }

    public class CoreWebView2Settings
    {
        public bool AreDefaultContextMenusEnabled { get; set; } = true;
        public bool AreDevToolsEnabled { get; set; } = true;
        public bool IsStatusBarEnabled { get; set; } = true;
    }

    public class CoreWebView2WebResourceRequest
    {
        public string Uri { get; internal set; }
    }

    public class CoreWebView2WebResourceResponse
    {
        public Stream Content { get; internal set; }
        public int StatusCode { get; internal set; }
        public string ReasonPhrase { get; internal set; }
        public string Headers { get; internal set; }
    }

    public class CoreWebView2WebResourceRequestedEventArgs : EventArgs
    {
        public CoreWebView2WebResourceRequest Request { get; internal set; }
        public CoreWebView2WebResourceResponse Response { get; set; }
    }

    public class CoreWebView2Environment
    {
        public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder, string userDataFolder)
        {
            return Task.FromResult(new CoreWebView2Environment());
        }

        public CoreWebView2WebResourceResponse CreateWebResourceResponse(Stream content, int statusCode, string reasonPhrase, string headers)
        {
            return new CoreWebView2WebResourceResponse { Content = content, StatusCode = statusCode, ReasonPhrase = reasonPhrase, Headers = headers };
        }
    }

    public class CoreWebView2
    {
        private readonly List<Regex> _filtros = new List<Regex>();

        public CoreWebView2Settings Settings { get; } = new CoreWebView2Settings();
        public CoreWebView2Environment Environment { get; internal set; }
        public event EventHandler<CoreWebView2WebResourceRequestedEventArgs> WebResourceRequested;

        /// <summary>
        /// The resource context argument is ignored here; only the URI pattern, with * as a
        /// wildcard, decides a match. The real control also filters by context.
        /// </summary>
        public void AddWebResourceRequestedFilter(string uri, CoreWebView2WebResourceContext resourceContext)
        {
            _filtros.Add(new Regex("^" + Regex.Escape(uri).Replace("\\*", ".*") + "$"));
        }

        private bool CasaComFiltro(string uri)
        {
            return _filtros.Any(f => f.IsMatch(uri));
        }

        /// <summary>
        /// Here the event is raised synchronously, before Navigate returns, and nothing is loaded
        /// or drawn. The real Navigate loads the page asynchronously.
        /// </summary>
        public void Navigate(string uri)
        {
            var args = new CoreWebView2WebResourceRequestedEventArgs { Request = new CoreWebView2WebResourceRequest { Uri = uri } };
            if (CasaComFiltro(uri))
                WebResourceRequested?.Invoke(this, args);

            var resposta = args.Response;
            if (resposta == null)
            {
                Console.WriteLine($"[WebView2] {uri} -> sem resposta");
                return;
            }
            Console.WriteLine($"[WebView2] {uri} -> {resposta.StatusCode} {resposta.ReasonPhrase}, {resposta.Headers}, {resposta.Content.Length} bytes");

            // Uma página pede os endereços que cita; aqui só os que casam com um filtro
            if (resposta.Headers.Contains("text/html"))
            {
                string html = new StreamReader(resposta.Content).ReadToEnd();
                resposta.Content.Position = 0;
                foreach (Match endereco in Regex.Matches(html, @"https?://[^'""\s]+"))
                {
                    if (CasaComFiltro(endereco.Value))
                        Navigate(endereco.Value);
                }
            }
        }
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        public CoreWebView2 CoreWebView2 { get; private set; }

        /// <summary>
        /// Creates the CoreWebView2 at once and returns a finished task, so CoreWebView2 is set
        /// when the call returns. The real control initializes asynchronously.
        /// </summary>
        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment)
        {
            CoreWebView2 = new CoreWebView2 { Environment = environment };
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs no script: it only prints the script and always yields the string "null". The real
        /// control runs the script in the page and returns its result as JSON.
        /// </summary>
        public Task<string> ExecuteScriptAsync(string script)
        {
            Console.WriteLine("[WebView2] script: " + script);
            return Task.FromResult("null");
        }
    }
}
