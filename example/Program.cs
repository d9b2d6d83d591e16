// Excel の役だけをするホスト: スタブの Excel に CSV を開かせ、アドインを読み込み、ウィンドウを閉じると外す
namespace CellViewDiff.Example {
    using System;
    using System.Windows.Forms;
    using Excel = Microsoft.Office.Interop.Excel;

    static class Program {
        [STAThread]
        static void Main(string[] args)
        {
            var excel = new Excel.Application(args[0]);
            var addIn = new Connect();
            // The add-in connects only when the Excel window is first shown, so the window already
            // has its handle and position when ExcelWindow starts polling them.
            excel.Window.Shown += (sender, e) => addIn.OnConnection(excel);
            // リボンの代わりの入り切りのスイッチ
            var menu = new ToolStripMenuItem("CellViewDiff");
            menu.Click += (sender, e) => addIn.Enable = !addIn.Enable;
            var addIns = new ToolStripMenuItem("Add-ins", null, menu);
            // The check mark is read again each time the menu opens, so it shows the setting
            // loaded at connection as well as earlier clicks.
            addIns.DropDownOpening += (sender, e) => menu.Checked = addIn.Enable;
            excel.Window.Controls.Add(new MenuStrip { Items = { addIns } });
            // Disconnecting finishes an open viewer, stops the ExcelWindow timer and saves the
            // settings.
            excel.Window.FormClosed += (sender, e) => addIn.OnDisconnection();
            Application.Run(excel.Window);
        }
    }
}
