// Stand-in for DevExpress.XtraEditors.XtraMessageBox and XtraInputBox: a message box and a small text-input dialog.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            // The standard Windows message box is shown here; DevExpress shows its own skinned
            // message form instead.
            return MessageBox.Show(text, caption, buttons);
        }
    }

    public static class XtraInputBox
    {
        /// <summary>Asks for one line of text; returns it on OK and null on Cancel.</summary>
        public static string Show(string prompt, string title, string defaultResponse)
        {
            using (Form form = new Form())
            {
                form.Text = title;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new Size(360, 120);

                Label label = new Label { Text = prompt, AutoSize = false, Bounds = new Rectangle(12, 10, 336, 36) };
                TextBox box = new TextBox { Text = defaultResponse, Bounds = new Rectangle(12, 48, 336, 24) };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(192, 84, 75, 26) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(273, 84, 75, 26) };
                form.Controls.AddRange(new Control[] { label, box, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                return form.ShowDialog() == DialogResult.OK ? box.Text : null;
            }
        }
    }
}
