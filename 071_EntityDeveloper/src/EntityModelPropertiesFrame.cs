/*
 * Acts as a wizard page for the entity model's properties. OnActivate fills the controls from the
 * model's settings and from the current database name. OnDeactivate checks the names and writes
 * everything back into the same EntityContextModel. The target framework combo box is mapped to a
 * TargetFramework value by ParseTargetFramework, using the name constants and index constants,
 * which must stay in step. Whenever the framework changes, the connection-settings checkbox label
 * is rewritten between appsettings.json and App.Config or Web.Config.
 */
using Devart.Data.Entity.Design.Utils;
using static Devart.Shell.ServiceManager;
using EntityDeveloper.EditorDialogs.EntityFramework;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.UpdatingServices;
using System;
using System.Data.Entity.Design;
using System.Windows.Forms;

namespace EntityDeveloper
{
    internal partial class EntityModelPropertiesFrame : REWizBaseFrame
    {
        /// <summary>
        /// These strings are both the combo box items and the keys that ParseTargetFramework
        /// compares against with plain equality, so changing one text changes both.
        /// </summary>
        public const string NetFrameworkName = ".NET Framework";
        public const string NetCoreName = ".NET Core";
        public const string Net5Name = ".NET 5";
        public const string Net6Name = ".NET 6";
        public const string Net7Name = ".NET 7";
        public const string Net8Name = ".NET 8";

        /// <summary>
        /// Each index must equal the position of the matching name in TargetFrameworkNames;
        /// reordering the array without renumbering these makes OnActivate select the wrong entry.
        /// </summary>
        private const int NetFrameworkIndex = 0;
        private const int NetCoreIndex = 1;
        private const int Net5Index = 2;
        private const int Net6Index = 3;
        private const int Net7Index = 4;
        private const int Net8Index = 5;

        /// <summary>
        /// The array order fixes the item order in cbTargetFramework.
        /// </summary>
        static string[] TargetFrameworkNames = new string[]
        {
            EntityModelPropertiesFrame.NetFrameworkName,
            EntityModelPropertiesFrame.NetCoreName,
            EntityModelPropertiesFrame.Net5Name,
            Net6Name,
            Net7Name,
            Net8Name,
        };
        public EntityModelPropertiesFrame()
        {
            this.InitializeComponent();
            // Items are added here, but nothing is selected until OnActivate sets SelectedIndex
            // from the model.
            cbTargetFramework.Items.AddRange(TargetFrameworkNames);

            // Without a model the label is built for NetFramework4_8, so the connection-settings
            // text has a value before the page is first activated.
            TargetFramework targetFramework = base.Model != null ? base.Model.Settings.TargetFramework : TargetFramework.NetFramework4_8;
            this.UpdateConnectionSettingsText(targetFramework);
        }
        /// <summary>
        /// Both names are validated before anything is assigned, so a false return after the error
        /// message leaves the model untouched.
        /// </summary>
        public override bool OnDeactivate()
        {
            if (base.Model != null)
            {
                if (!NamesValidator.IsValidIdentifier(this.edDataContextName.Text))
                {
                    Messages.ShowError(Windows.DialogOwner, "The name of Entity Model is not valid.");
                    return false;
                }
                // The namespace is also capped at 140 characters: a 141-character namespace is
                // rejected even if it is a valid identifier.
                if (!NamesValidator.IsValidIdentifier(this.edNamespace.Text, true) || this.edNamespace.Text.Length > 140)
                {
                    Messages.ShowError(Windows.DialogOwner, "The namespace of Entity Model is not valid.");
                    return false;
                }
                EntityContextModel entityContextModel = (EntityContextModel)base.Model;
                entityContextModel.EntityContainerName = this.edDataContextName.Text;
                entityContextModel.Namespace = this.edNamespace.Text;
                // The EF version is recovered from the combo box display text, so that text must
                // match what GetEntityFrameworkDescription produced in OnActivate.
                entityContextModel.Settings.EntityFrameworkVersion = EditorDialogs.EntityFramework.EntityModelPropertiesFrame.GetEntityFrameworkVersion(this.cbEfVersion.Text);
                // For Version1 the foreign-key setting is not written, so the model keeps its
                // earlier value.
                if (entityContextModel.Settings.EntityFrameworkVersion != EntityFrameworkVersion.Version1)
                {
                    entityContextModel.Settings.IncludeForeignKeysInModel = this.chbIncludeForeignKeysInModel.Checked;
                }
                entityContextModel.Settings.DetectFunctionBasedColumnDefault = this.chbDetectFunctionBasedColumnDefault.Checked;
                entityContextModel.Settings.PreserveSchemaName = chbPreserveSchemaName.Checked;
                entityContextModel.Settings.DetectManyToManyAssociations = this.chbDetectManyToMany.Checked;
                entityContextModel.Settings.DetectTPTInheritance = this.chbDetectTPTInheritance.Checked;
                entityContextModel.Settings.UseDatabaseComments = this.chbUseDatabaseComments.Checked;
                entityContextModel.Settings.ConnectionStringInAppConfig = this.chbConnectionStringInAppConfig.Checked;
                // The connection string name is stored only when saving is checked; otherwise the
                // previous name stays in the settings.
                if (entityContextModel.Settings.ConnectionStringInAppConfig)
                {
                    entityContextModel.Settings.AppConnectionStringName = this.tbConnectionStringName.Text;
                }
                ((EntityModelBuilder)Services.GetModelBuilder(entityContextModel)).IsMethodCreationEnabled = this.chbMethodCreated.Checked;
                // The current framework is passed so that the generic ".NET Core" and ".NET
                // Framework" entries keep an already specific value instead of resetting it.
                entityContextModel.Settings.TargetFramework = ParseTargetFramework((string)cbTargetFramework.SelectedItem, entityContextModel.Settings.TargetFramework);
            }
            return true;
        }
        public override bool OnActivate()
        {
            if (base.Model != null)
            {
                EntityContextModel entityContextModel = (EntityContextModel)base.Model;
                if (entityContextModel.Settings.TargetFramework == TargetFramework.Net8_0)
                {
                    // Net8Index is the position of Net8Name in TargetFrameworkNames. The specific
                    // .NET versions are tested before IsNetCore() so that they are not collapsed
                    // into the generic ".NET Core" entry.
                    cbTargetFramework.SelectedIndex = Net8Index;
                }
                else if (entityContextModel.Settings.TargetFramework == TargetFramework.Net7_0)
                {
                    cbTargetFramework.SelectedIndex = Net7Index;
                }
                else if (entityContextModel.Settings.TargetFramework == TargetFramework.Net6_0)
                {
                    cbTargetFramework.SelectedIndex = Net6Index;
                }
                else if (entityContextModel.Settings.TargetFramework == TargetFramework.Net5_0)
                {
                    cbTargetFramework.SelectedIndex = Net5Index;
                }
                else if (entityContextModel.Settings.TargetFramework.IsNetCore())
                {
                    cbTargetFramework.SelectedIndex = NetCoreIndex;
                }
                else
                {
                    cbTargetFramework.SelectedIndex = NetFrameworkIndex;
                }

                // The EF version list is rebuilt on every activation because the allowed versions
                // depend on the target framework.
                this.cbEfVersion.Items.Clear();
                if (entityContextModel.Settings.TargetFramework.IsNetCore())
                {
                    this.cbEfVersion.Items.Add("Entity Framework 6");
                }
                else
                {
                    this.cbEfVersion.Items.Add("Entity Framework 3.5");
                    // Outside Visual Studio every version is offered. Under Visual Studio, 4.x and
                    // 6 need a target of at least 4.0, and 5 also needs IsDotNet and at least 4.5.
                    if (!StartupInfo.IsUnderVs || entityContextModel.Settings.TargetFramework >= TargetFramework.NetFramework4_0)
                    {
                        this.cbEfVersion.Items.Add("Entity Framework 4.x");
                        if (EntityFrameworkModelDescriptor.IsFramework5Installed)
                        {
                            if (!StartupInfo.IsUnderVs || (entityContextModel.Settings.TargetFramework.IsDotNet() && entityContextModel.Settings.TargetFramework >= TargetFramework.NetFramework4_5))
                            {
                                this.cbEfVersion.Items.Add("Entity Framework 5");
                            }
                        }
                        this.cbEfVersion.Items.Add("Entity Framework 6");
                    }
                }
                // Starting from an empty string means a failing vendor call still falls through to
                // the "Entities"/"Model" defaults after the error is shown.
                string databaseName = "";
                try
                {
                    databaseName = Services.GetVendor(entityContextModel) != null ? Services.GetVendor(entityContextModel).GetCurrentDatabase() : "";
                }
                catch (Exception ex)
                {
                    Messages.ShowError(Windows.DialogOwner, ex);
                }
                
                if (string.IsNullOrEmpty(databaseName))
                {
                    this.edDataContextName.Text = "Entities";
                    this.edNamespace.Text = "Model";
                    // A default connection string name is only proposed when the settings hold
                    // none; a stored name is applied further down anyway.
                    if (string.IsNullOrEmpty(entityContextModel.Settings.AppConnectionStringName))
                    {
                        this.tbConnectionStringName.Text = ModelSettings.GetDefaultAppConnectionStringName("Entities");
                    }
                }
                else
                {
                    // The container and namespace names are rebuilt from the database name on each
                    // activation rather than read from the model. For example, a valid name
                    // "_Sales" gives "SalesEntities" and "SalesModel" once the leading underscores
                    // are trimmed.
                    var text = NamesValidator.GetValidName(databaseName, entityContextModel.Settings.DatabaseFirstSettings.EntityRules);
                    this.edDataContextName.Text = text.TrimStart('_') + "Entities";
                    this.edNamespace.Text = text.TrimStart('_') + "Model";
                    if (string.IsNullOrEmpty(entityContextModel.Settings.AppConnectionStringName))
                    {
                        this.tbConnectionStringName.Text = ModelSettings.GetDefaultAppConnectionStringName(text.TrimStart('_') + "Entities");
                    }
                }
                // Assigning Text on the drop-down list selects the matching item, which raises
                // cbEfVersion_SelectedIndexChanged and updates the foreign-key checkbox before its
                // value is set below.
                this.cbEfVersion.Text = EditorDialogs.EntityFramework.EntityModelPropertiesFrame.GetEntityFrameworkDescription(entityContextModel.Settings.EntityFrameworkVersion);
                if (entityContextModel.Settings.EntityFrameworkVersion != EntityFrameworkVersion.Version1)
                {
                    this.chbIncludeForeignKeysInModel.Checked = entityContextModel.Settings.IncludeForeignKeysInModel;
                }
                this.chbDetectFunctionBasedColumnDefault.Checked = entityContextModel.Settings.DetectFunctionBasedColumnDefault;
                this.chbPreserveSchemaName.Checked = entityContextModel.Settings.PreserveSchemaName;
                this.chbDetectManyToMany.Checked = entityContextModel.Settings.DetectManyToManyAssociations;
                this.chbDetectTPTInheritance.Checked = entityContextModel.Settings.DetectTPTInheritance;
                this.chbUseDatabaseComments.Checked = entityContextModel.Settings.UseDatabaseComments;
                this.chbConnectionStringInAppConfig.Checked = entityContextModel.Settings.ConnectionStringInAppConfig;
                if(!string.IsNullOrEmpty(entityContextModel.Settings.AppConnectionStringName))
                {
                    this.tbConnectionStringName.Text = entityContextModel.Settings.AppConnectionStringName;
                }

                // The connection-setting controls are shown only under Visual Studio, and not for
                // NetFx30, NetFx35 or NetFx40Client targets.
                bool visible = StartupInfo.IsUnderVs && entityContextModel.Settings.TargetFramework != TargetFramework.NetFx30 && entityContextModel.Settings.TargetFramework != TargetFramework.NetFx35 && !(base.Model.Settings.TargetFramework == TargetFramework.NetFx40Client);
                this.chbConnectionStringInAppConfig.Visible = visible;
                this.tbConnectionStringName.Visible = visible;
                // The enabled state is set directly because CheckedChanged does not fire when the
                // assigned value equals the current one.
                this.tbConnectionStringName.Enabled = this.chbConnectionStringInAppConfig.Checked;
                if(visible && entityContextModel.Settings.TargetFramework.IsNetCore())
                {
                    this.UpdateConnectionSettingsText(TargetFramework.NetCore);
                }
            }
            return true;
        }
        /// <summary>
        /// Picks the config file name from the framework and rewrites both the checkbox label and
        /// its tooltip. For example, a .NET Core target gives "&amp;Save connection settings in
        /// appsettings.json as:", and a non-Core web project gives Web.Config.
        /// </summary>
        private void UpdateConnectionSettingsText(TargetFramework targetFramework)
        {
            string text;
            if (targetFramework.IsNetCore())
            {
                text = "appsettings.json";
            }
            else
            {
                text = (StartupInfo.IsWebProject ? "Web.Config" : "App.Config");
            }
            this.chbConnectionStringInAppConfig.Text = string.Format("&Save connection settings in {0} as:", text);
            this.toolTip.SetToolTip(this.chbConnectionStringInAppConfig, string.Format("Determines if connection settings should be saved in {0}.", text));
        }
        /// <summary>
        /// Lets the owner of the frame enable or disable the stored-procedure import option from
        /// outside.
        /// </summary>
        internal void SetImportProceduresEnabled(bool enabled)
        {
            chbMethodCreated.Enabled = enabled;
        }
        private void cbEfVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty text, which can occur while the item list is being rebuilt, leaves the
            // checkbox as it is.
            if (!string.IsNullOrEmpty(this.cbEfVersion.Text))
            {
                // EF 3.5 does not get the foreign-key option, so the box is disabled and also
                // cleared, so that OnDeactivate cannot save a stale true.
                this.chbIncludeForeignKeysInModel.Enabled = (this.cbEfVersion.Text != "Entity Framework 3.5");
                if (!this.chbIncludeForeignKeysInModel.Enabled)
                {
                    this.chbIncludeForeignKeysInModel.Checked = false;
                }
            }
        }
        /// <summary>
        /// Keeps the name box usable only while saving to the config file is checked.
        /// </summary>
        private void chbConnectionStringInAppConfig_CheckedChanged(object sender, EventArgs e)
        {
            this.tbConnectionStringName.Enabled = this.chbConnectionStringInAppConfig.Checked;
        }
        /// <summary>
        /// Each new selection recomputes the framework with the model's current value as fallback
        /// and refreshes the connection-settings label; the model itself changes only in
        /// OnDeactivate.
        /// </summary>
        private void cbTargetFramework_SelectedIndexChanged(object sender, EventArgs e)
        {
            TargetFramework tf = ParseTargetFramework((string)cbTargetFramework.SelectedItem, base.Model.Settings.TargetFramework);
            this.UpdateConnectionSettingsText(tf);
        }
        /// <summary>
        /// The specific .NET names map to fixed values. ".NET Core" returns NetCore when current is
        /// not Core or is one of Net5_0 to Net8_0, and otherwise keeps current. For example,
        /// current Net6_0 gives NetCore. ".NET Framework" returns NetFx45 unless current already
        /// passes IsDotNet, in which case current is kept. Any other text throws
        /// NotSupportedException.
        /// </summary>
        public static TargetFramework ParseTargetFramework(string description, TargetFramework current)
        {
            if (description == Net8Name)
                return TargetFramework.Net8_0;
            if(description == Net7Name)
                return TargetFramework.Net7_0;
            if(description == Net6Name)
                return TargetFramework.Net6_0;
            if (description == EntityModelPropertiesFrame.Net5Name)
                return TargetFramework.Net5_0;
            if (description == EntityModelPropertiesFrame.NetCoreName)
            {
                return !current.IsNetCore() || (current == TargetFramework.Net5_0
                           || current == TargetFramework.Net6_0
                           || current == TargetFramework.Net7_0
                           || current == TargetFramework.Net8_0
                           )
                        ? TargetFramework.NetCore : current;
            }
            if (description == EntityModelPropertiesFrame.NetFrameworkName)
            {
                return !current.IsDotNet() ? TargetFramework.NetFx45 : current;
            }
            throw new NotSupportedException("TargetFramework description.");
        }
        /// <summary>
        /// Disposes the designer container, which owns the tooltip, before the base class disposes
        /// the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
