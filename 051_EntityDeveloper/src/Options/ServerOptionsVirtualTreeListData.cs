/*
 * Supplies the rows of a DevExpress virtual TreeList that shows server type mapping rules.
 * ServerOptionsDataSource is the tree's root: it makes one node per rule in the server options,
 * sorted by server type name. Each node lists a child node for each of its rule's partial rules,
 * with itself as the child's parent. The tree reads cells by column name and writes back only the
 * enabled checkbox, which can cascade to partial rules and then reload the tree.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraTreeList;
using static Devart.Shell.ServiceManager;

namespace EntityDeveloper.Options
{
	internal abstract class ServerOptionsVirtualTreeListData : TreeList.IVirtualTreeListData
	{
		private ServerOptionsVirtualTreeListData parentNode;

		public ServerOptionsVirtualTreeListData(ServerOptionsVirtualTreeListData parentNode)
		{
			this.parentNode = parentNode;
		}

		/// <summary>
		/// On any exception, shows the inner exception's message if there is one, else the
		/// exception's own message, and returns an empty list.
		/// </summary>
		public List<ServerOptionsVirtualTreeListData> GetGetChildNodes()
		{
			try
			{
				return GetGetChildNodesInternal();
			}
			catch (Exception e)
			{
				Messages.ShowError(Windows.DialogOwner, e.InnerException != null ? e.InnerException.Message : e.Message);
				return new List<ServerOptionsVirtualTreeListData>();
			}
		}

		protected abstract List<ServerOptionsVirtualTreeListData> GetGetChildNodesInternal();

		public virtual bool HasChildren
		{
			// Every node reports children by default, even a rule with no partial rules.
			get { return true; }
		}

		public ServerOptionsVirtualTreeListData ParentNode
		{
			get { return parentNode; }
		}

		public virtual void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
			info.CellData = this;
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			info.Children = new List<TreeList.IVirtualTreeListData>();
			// Builds children straight from GetGetChildNodesInternal, so exceptions here bypass
			// the message box in GetGetChildNodes.
			foreach (TreeList.IVirtualTreeListData child in GetGetChildNodesInternal())
			{
				info.Children.Add(child);
			}
		}

		public virtual void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}

		public abstract string Text
		{
			get;
		}

		public abstract ServerTypeMappingRule Rule
		{
			get;
		}
	}

	internal class ServerOptionsDataSource : TreeList.IVirtualTreeListData
	{
		private ServerOptions serverOptions;

		public ServerOptionsDataSource(ServerOptions serverOptions)
		{
			this.serverOptions = serverOptions;
		}

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			List<ServerTypeMappingRuleDataSource> nodeList = new List<ServerTypeMappingRuleDataSource>();
			foreach (ServerTypeMappingRule rule in serverOptions.TypeMappingRules)
			{
				// Top-level nodes get a null parent, so ParentNode is null for roots.
				nodeList.Add(new ServerTypeMappingRuleDataSource(rule, null));
			}
			// Uses string.CompareTo, a culture-aware comparison, so "int" sorts before "varchar".
			nodeList.Sort(delegate(ServerTypeMappingRuleDataSource p1, ServerTypeMappingRuleDataSource p2) { return p1.Rule.ServerTypeName.CompareTo(p2.Rule.ServerTypeName); });

			info.Children = nodeList;
		}

		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}
	}

	internal class ServerTypeMappingRuleDataSource : ServerOptionsVirtualTreeListData
	{
		private ServerTypeMappingRule rule;

		public ServerTypeMappingRuleDataSource(ServerTypeMappingRule rule, ServerOptionsVirtualTreeListData parentNode)
			: base(parentNode)
		{
			this.rule = rule;
		}

		public override ServerTypeMappingRule Rule
		{
			get { return rule; }
		}

		protected override List<ServerOptionsVirtualTreeListData> GetGetChildNodesInternal()
		{
			List<ServerOptionsVirtualTreeListData> nodeList = new List<ServerOptionsVirtualTreeListData>();
			foreach (ServerTypeMappingRule childRule in rule.PartialRules)
			{
				// Passing this as parent lets a partial rule's node walk back up to its owning
				// rule.
				nodeList.Add(new ServerTypeMappingRuleDataSource(childRule, this));
			}

			return nodeList;
		}

		public override void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
			// Columns are matched by Name; any other column leaves CellData unset.
			switch(info.Column.Name)
			{
				case "tlcEnabled": 
					info.CellData = Rule.Enabled;
					break;
				case "tlcServerType":
					info.CellData = Text;
					break;
				case "tlcNetType":
					{
						// Shows the entity type that EntityDacTypeHelper maps the rule's Type to.
						string net = EntityDAC.EntityDacTypeHelper.ToEntityType(Type).ToString();
						info.CellData = net;
					}
					break;				
				case "tlcRule":
					info.CellData = Rule;
					break;
			}
		}

		public override void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
			switch (info.Column.Name)
			{
				case "tlcEnabled":
					Rule.Enabled = (bool)info.NewCellData;
					// Only enabling cascades: ticking a rule enables all its partial rules, while
					// unticking leaves them as they were.
					if (Rule.Enabled)
						Rule.SetPartialRulesEnabled(Rule.Enabled);
					// Reloads the tree so child rows show the cascaded flags.
					info.Column.TreeList.RefreshDataSource();
					break;
			}
		}

		public System.Type Type
		{
			get { return rule.Type; }
		}

		public bool Enabled
		{
			get { return rule.Enabled; }
			set { rule.Enabled = value; }
		}

		public override string Text
		{
			get { return rule.ToString(); }
		}
	}
}
