/*
 * Builds a fixed-size About dialog with the add-in icon, the assembly name with its version, and
 * two links: a mailto link whose body is the given mail text, URL-escaped, and a homepage link.
 * The link helper stores each target in its first link's LinkData and opens it through the shell.
 * When no program can open a target, it shows the target in a message box.
 */
namespace CellViewDiff {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// バージョン情報と連絡先
    /// </summary>
    public class AboutForm : Form {
        public AboutForm(string mailAddress, string mailBody, string homepage, Image icon)
        {
            // The OK button closes the dialog with DialogResult.OK, and setting it as AcceptButton
            // lets Enter press it too.
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(230, 95) };
            // Uri.EscapeDataString keeps line breaks and reserved characters of the body intact
            // inside the mailto query.
            Controls.AddRange(new Control[] {
                new PictureBox { Image = icon, Location = new Point(12, 12), Size = new Size(32, 32) },
                new Label { Text = GetType().Assembly.GetName().Name + " " + AssemblyAccesor.Version, Location = new Point(56, 12), AutoSize = true },
                link(mailAddress, "mailto:" + mailAddress + "?body=" + Uri.EscapeDataString(mailBody), 40),
                link(homepage, homepage, 64),
                ok });
            AcceptButton = ok;
            Text = "About";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(320, 130);
        }

        private static LinkLabel link(string text, string target, int top)
        {
            var link = new LinkLabel { Text = text, Location = new Point(56, top), AutoSize = true };
            // The target is also kept in LinkData, so code holding the label can read where it
            // points without clicking it.
            link.Links[0].LinkData = target;
            link.LinkClicked += (sender, e) => {
                try {
                    Process.Start(target);
                } catch (Win32Exception) {
                    // 開くプログラムがなければ、リンク先を見せる
                    MessageBox.Show(target, text);
                }
            };
            return link;
        }
    }
}
