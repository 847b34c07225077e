using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace welvevel._0.Tests
{
    public static class Ajuda
    {
        // Esquema de duas páginas: R12 duas vezes, C22 e R120 na primeira, R12 na segunda
        public static byte[] CriarPdf()
        {
            var builder = new PdfDocumentBuilder();
            var fonte = builder.AddStandard14Font(Standard14Font.Helvetica);
            builder.AddPage(PageSize.A4).AddText("R12 C22 R12 R120", 12, new PdfPoint(50, 700), fonte);
            builder.AddPage(PageSize.A4).AddText("Q1 R12", 12, new PdfPoint(50, 700), fonte);
            return builder.Build();
        }

        /// <summary>
        /// Depth-first search. A control of type T that fails the condition is still searched
        /// inside. Returns the first match, or null.
        /// </summary>
        public static T Achar<T>(Control pai, Func<T, bool> condicao) where T : Control
        {
            foreach (Control filho in pai.Controls)
            {
                var achado = filho as T;
                if (achado == null || !condicao(achado))
                    achado = Achar(filho, condicao);
                if (achado != null) return achado;
            }
            return null;
        }

        // Chama um On... protegido do controle, como faz o Windows ao receber o clique ou a tecla
        public static void Disparar(Control controle, string metodo, EventArgs e)
        {
            // Invoke on the MethodInfo dispatches virtually, so an override in the control's own
            // class runs. A wrong name makes GetMethod return null and this line throw.
            typeof(Control).GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controle, new object[] { e });
        }

        // Roda a ação respondendo aos diálogos modais que ela abrir (por padrão, fechando-os); devolve os títulos deles
        public static List<string> ComDialogos(Action acao, Action<Form> responder = null)
        {
            var titulos = new List<string>();
            // A Windows Forms timer ticks through the message loop, which keeps running inside a
            // modal ShowDialog, so dialogs can be answered while the action is blocked.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (var dialogo in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    titulos.Add(dialogo.Text);
                    (responder ?? (f => f.Close()))(dialogo);
                }
            };
            timer.Start();
            try { acao(); }
            finally { timer.Dispose(); }
            return titulos;
        }
    }
}
