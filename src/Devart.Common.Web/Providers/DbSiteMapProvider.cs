using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Web;

namespace Devart.Common.Web.Providers
{
    // A site map read from aspnet_sitemap: one row per node (id, title, description, url, roles separated by commas
    // or semicolons, the parent's id; the root has none).
    public abstract class DbSiteMapProvider : StaticSiteMapProvider
    {
        private readonly object sync = new object();
        private string applicationName;
        private DbAccess db;
        private SiteMapNode root;

        protected abstract DbConnection CreateConnection();

        public override void Initialize(string name, NameValueCollection config)
        {
            if (config == null)
                throw new ArgumentNullException("config");
            if (string.IsNullOrEmpty(name))
                name = GetType().Name;
            applicationName = CommonHelper.GetAndRemoveApplicationName(config);
            db = new DbAccess(CreateConnection, CommonHelper.GetAndRemoveConnectionString(config), null, null);
            db.EnsureSchema(GetType().Assembly, "aspnet_users", DbAccess.TableExists);
            base.Initialize(name, config);
        }

        public override SiteMapNode BuildSiteMap()
        {
            lock (sync)
            {
                if (root != null)
                    return root;
                var rows = db.Rows("SELECT id, title, description, url, roles, parent FROM aspnet_sitemap WHERE applicationname = :applicationname ORDER BY id",
                    new[] { DbType.Int32, DbType.String, DbType.String, DbType.String, DbType.String, DbType.Int32 }, "applicationname", DbType.String, applicationName);
                var nodes = new Dictionary<int, SiteMapNode>();
                foreach (object[] row in rows)
                {
                    string roles = (string)row[4];
                    var node = new SiteMapNode(this, row[0].ToString(), (string)row[3], (string)row[1], (string)row[2],
                        string.IsNullOrEmpty(roles) ? null : roles.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries), null, null, null);
                    nodes[(int)row[0]] = node;
                }
                foreach (object[] row in rows)
                {
                    SiteMapNode node = nodes[(int)row[0]];
                    if (row[5] == null)
                    {
                        root = node;
                        AddNode(node, null);
                    }
                }
                AddChildren(root, rows, nodes);
                return root;
            }
        }

        private void AddChildren(SiteMapNode parent, List<object[]> rows, Dictionary<int, SiteMapNode> nodes)
        {
            if (parent == null)
                return;
            foreach (object[] row in rows)
                if (row[5] != null && row[5].ToString() == parent.Key)
                {
                    AddNode(nodes[(int)row[0]], parent);
                    AddChildren(nodes[(int)row[0]], rows, nodes);
                }
        }

        protected override SiteMapNode GetRootNodeCore()
        {
            return BuildSiteMap();
        }

        protected override void Clear()
        {
            lock (sync)
            {
                root = null;
                base.Clear();
            }
        }
    }
}
