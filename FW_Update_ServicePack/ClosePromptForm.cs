/*
 * Top-most wait dialog with no control box; its layout comes entirely from InitializeComponent.
 */
using System.Windows.Forms;

namespace FW_Update_ServicePack
{
    /// <summary>
    /// 升級中關閉視窗時顯示的等待視窗
    /// </summary>
    public partial class ClosePromptForm : Form
    {
        public ClosePromptForm()
        {
            InitializeComponent();
        }
    }
}
