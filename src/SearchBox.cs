/*
 * Blank user control whose setup only creates a component container and font-based autoscaling;
 * Dispose releases that container before base cleanup.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace welvevel._0
{
    public class SearchBox : UserControl
    {
        private IContainer components = null;

        public SearchBox()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
