/*
 * Pairs an option tree node with a Windows Forms TreeNode, and holds that entry's option page, its
 * control and two flags about whether a page exists and whether loading it failed.
 */
using System.Windows.Forms;

using Devart.Shell.Controls;
using Devart.Shell.Utils;

namespace Devart.Shell
{
    internal sealed class OptionNodeHolder
    {
        public OptionTreeNode Node;
        public TreeNode TreeNode;
        public IOptionPage OptionPage;
        public Control PageControl;
        public bool HasPage;
        public bool PageLoadingFailed;

        public OptionNodeHolder(OptionTreeNode node, TreeNode treeNode)
        {
            Node = node;
            TreeNode = treeNode;
        }
    }   
}
