/*
 * Lets the user edit an EntityContextModel's settings through the form's controls. The constructor
 * fills the combo boxes, and assigning ModifiedLEntityContextModel copies the model's values into
 * the controls. AcceptChanges writes the controls back into the same model object, so the model
 * must be assigned before it is called. GetEntityFrameworkDescription and
 * GetEntityFrameworkVersion convert between version values and the combo box text. The two event
 * handlers keep dependent controls enabled or disabled as the user changes the version or the
 * connection-string option.
 */
using System;
using System.Drawing;
using EntityDeveloper.EntityFramework;

namespace EntityDeveloper.EditorDialogs.EntityFramework
{
    internal partial class EntityModelPropertiesFrame : BaseDialogFrame
    {
        /// <summary>
        /// These four strings serve as both the cbEfVersion items and the keys that
        /// GetEntityFrameworkVersion switches on, so changing one text updates both sides together.
        /// </summary>
        public const string EntityFramework1 = "Entity Framework 3.5";
        public const string EntityFramework4 = "Entity Framework 4.x";
        public const string EntityFramework5 = "Entity Framework 5";
        public const string EntityFramework6 = "Entity Framework 6";

        /// <summary>
        /// The model being edited. It is null until ModifiedLEntityContextModel is set, and
        /// AcceptChanges and cbEfVersion_SelectedIndexChanged dereference it.
        /// </summary>
        private EntityContextModel entityContextModel;

        public EntityModelPropertiesFrame()
        {
            InitializeComponent();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            // Each enum value's description becomes a combo item and a key in
            // metadataArtifactProcessings, which AcceptChanges uses to map the selected text back
            // to the value; two values with the same description would make Dictionary.Add throw.
            foreach (Enum processing in Enum.GetValues(typeof(MetadataArtifactProcessing)))
            {
                string description = EnumExtension.GetDescription(processing);
                metadataArtifactProcessingComboBox.Items.Add(description);
                metadataArtifactProcessings.Add(description, processing);
            }

            // Enum names are used as items so that AcceptChanges can turn the selected text back
            // into a value with Enum.Parse.
            cbAccess.Items.AddRange(Enum.GetNames(typeof(ClassAccess)));

            // Replaces the designer's placeholder text with the config file name that matches the
            // project type.
            string configFileName = StartupInfo.IsWebProject ? "Web.Config" : "App.Config";
            chbConnectionStringInAppConfig.Text = string.Format("Use the following c&onnection string from {0}:", configFileName);
            toolTip1.SetToolTip(chbConnectionStringInAppConfig, string.Format("Determines if connection settings should be used from {0}.", configFileName));
        }

        public EntityContextModel ModifiedLEntityContextModel
        {
            get
            {
                return entityContextModel;
            }
            set
            {
                entityContextModel = value;
                tbEntityConteinerName.Text = BaseClass.GetFullName(entityContextModel.EntityContainerName, entityContextModel.EntityContainerNamespace, "");
                tbNamespace.Text = entityContextModel.Namespace;
                metadataArtifactProcessingComboBox.Text = EnumExtension.GetDescription(entityContextModel.MetadataArtifactProcessing);
                cbAccess.Text = entityContextModel.Access.ToString();
                chbViewGeneration.Checked = entityContextModel.ViewGeneration;
                chbPreserveSchemaName.Checked = entityContextModel.Settings.PreserveSchemaName;
                cbDetectManyToMany.Checked = entityContextModel.Settings.DetectManyToManyAssociations;
                chbDetectTPTInheritance.Checked = entityContextModel.Settings.DetectTPTInheritance;
                chbUseDatabaseComments.Checked = entityContextModel.Settings.UseDatabaseComments;
                chbDetectFunctionBasedColumnDefault.Checked = entityContextModel.Settings.DetectFunctionBasedColumnDefault;
                chbValidateOnBuild.Checked = entityContextModel.ValidateOnBuild;

                // For version 1 the two checkboxes are disabled but keep their current check
                // state; AcceptChanges also skips these properties for version 1, so the model
                // keeps its stored values.
                if (entityContextModel.Settings.EntityFrameworkVersion != EntityFrameworkVersion.Version1)
                {
                    chbIncludeForeignKeysInModel.Checked = entityContextModel.Settings.IncludeForeignKeysInModel;
                    chbLazyLoadingEnabled.Checked = entityContextModel.LazyLoadingEnabled;
                }
                else
                {
                    chbIncludeForeignKeysInModel.Enabled = false;
                    chbLazyLoadingEnabled.Enabled = false;
                }

                chbConnectionStringInAppConfig.Checked = entityContextModel.Settings.ConnectionStringInAppConfig;
                // An empty stored name falls back to a default derived from the model's Name.
                if (!string.IsNullOrEmpty(entityContextModel.Settings.AppConnectionStringName))
                    tbConnectionStringName.Text = entityContextModel.Settings.AppConnectionStringName;
                else
                    tbConnectionStringName.Text = EntityDeveloper.ModelSettings.GetDefaultAppConnectionStringName(entityContextModel.Name);
                chbResaveConnection.Checked = value.Settings.RegenareteConnectionStringInAppConfig;

                TargetFramework targetFramework = entityContextModel.Settings.TargetFramework;
                // The connection-string controls are hidden for WinPhone, Silverlight and Metro
                // targets; otherwise they are shown and are enabled only while the checkbox is
                // ticked.
                chbConnectionStringInAppConfig.Visible = targetFramework != TargetFramework.WinPhone
                    && targetFramework != TargetFramework.Silverlight
                    && targetFramework != TargetFramework.Metro;
                tbConnectionStringName.Visible = chbConnectionStringInAppConfig.Visible;
                tbConnectionStringName.Enabled = chbConnectionStringInAppConfig.Checked;
                chbResaveConnection.Visible = chbConnectionStringInAppConfig.Visible;
                chbResaveConnection.Enabled = chbConnectionStringInAppConfig.Checked;

                // The version list is rebuilt each time a model is assigned. EF 3.5 is always
                // offered; under Visual Studio, a target below Net40 offers only 3.5, and EF 5
                // also needs Net45 and an installed EF 5. Example: under VS with target Net40 and
                // EF 5 installed, the items are 3.5, 4.x and 6. These checks rely on the ordering
                // of TargetFramework values.
                cbEfVersion.Items.Clear();
                cbEfVersion.Items.Add(EntityFramework1);
                if (!StartupInfo.IsUnderVs || targetFramework >= TargetFramework.Net40)
                {
                    cbEfVersion.Items.Add(EntityFramework4);
                    if (EntityFrameworkModelDescriptor.IsFramework5Installed)
                    {
                        if (!StartupInfo.IsUnderVs || targetFramework >= TargetFramework.Net45)
                            cbEfVersion.Items.Add(EntityFramework5);
                    }
                    cbEfVersion.Items.Add(EntityFramework6);
                }
                cbEfVersion.Text = GetEntityFrameworkDescription(entityContextModel.Settings.EntityFrameworkVersion);
            }
        }

        /// <summary>
        /// An empty or unknown metadata-processing text throws KeyNotFoundException from the
        /// dictionary lookup, and an empty access text makes Enum.Parse throw.
        /// </summary>
        public override void AcceptChanges()
        {
            CheckPropertyFromTextBox(entityContextModel, "EntityContainerName", tbEntityConteinerName, null);
            CheckPropertyFromTextBox(entityContextModel, "Namespace", tbNamespace, null);
            entityContextModel.MetadataArtifactProcessing = (MetadataArtifactProcessing)metadataArtifactProcessings[metadataArtifactProcessingComboBox.Text];
            entityContextModel.Access = (ClassAccess)Enum.Parse(typeof(ClassAccess), cbAccess.Text);
            entityContextModel.ValidateOnBuild = chbValidateOnBuild.Checked;
            entityContextModel.ViewGeneration = chbViewGeneration.Checked;
            entityContextModel.Settings.PreserveSchemaName = chbPreserveSchemaName.Checked;
            entityContextModel.Settings.DetectManyToManyAssociations = cbDetectManyToMany.Checked;
            entityContextModel.Settings.DetectTPTInheritance = chbDetectTPTInheritance.Checked;
            entityContextModel.Settings.UseDatabaseComments = chbUseDatabaseComments.Checked;
            entityContextModel.Settings.EntityFrameworkVersion = GetEntityFrameworkVersion(cbEfVersion.Text);
            entityContextModel.Settings.DetectFunctionBasedColumnDefault = chbDetectFunctionBasedColumnDefault.Checked;

            // This tests the version that was just written from cbEfVersion, not the model's
            // earlier version.
            if (entityContextModel.Settings.EntityFrameworkVersion != EntityFrameworkVersion.Version1)
            {
                entityContextModel.Settings.IncludeForeignKeysInModel = chbIncludeForeignKeysInModel.Checked;
                entityContextModel.LazyLoadingEnabled = chbLazyLoadingEnabled.Checked;
            }

            entityContextModel.Settings.ConnectionStringInAppConfig = chbConnectionStringInAppConfig.Checked;
            // When the option is unticked, the stored connection-string name and regeneration flag
            // are left unchanged rather than cleared.
            if (entityContextModel.Settings.ConnectionStringInAppConfig)
            {
                entityContextModel.Settings.AppConnectionStringName = tbConnectionStringName.Text;
                entityContextModel.Settings.RegenareteConnectionStringInAppConfig = chbResaveConnection.Checked;
            }
        }

        /// <summary>
        /// This is the inverse of GetEntityFrameworkVersion, so a value round-trips through the
        /// combo text; values other than the four listed throw.
        /// </summary>
        public static string GetEntityFrameworkDescription(EntityFrameworkVersion entityFrameworkVersion)
        {
            switch (entityFrameworkVersion)
            {
                case EntityFrameworkVersion.Version1:
                    return EntityFramework1;
                case EntityFrameworkVersion.Version4:
                    return EntityFramework4;
                case EntityFrameworkVersion.Version5:
                    return EntityFramework5;
                case EntityFrameworkVersion.Version6:
                    return EntityFramework6;
                default:
                    throw new NotSupportedException("EntityFrameworkVersion");
            }
        }

        /// <summary>
        /// The match is exact and case-sensitive against the four constants; any other text,
        /// including an empty string, throws.
        /// </summary>
        public static EntityFrameworkVersion GetEntityFrameworkVersion(string description)
        {
            switch (description)
            {
                case EntityFramework1:
                    return EntityFrameworkVersion.Version1;
                case EntityFramework4:
                    return EntityFrameworkVersion.Version4;
                case EntityFramework5:
                    return EntityFrameworkVersion.Version5;
                case EntityFramework6:
                    return EntityFrameworkVersion.Version6;
            }
            throw new NotSupportedException("EntityFramework description.");
        }

        private void cbEfVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Text is empty, for example after Items.Clear in the model setter, so nothing is
            // changed.
            if (string.IsNullOrEmpty(cbEfVersion.Text))
                return;

            // Switching to a version other than 3.5 re-enables the checkboxes and reloads the
            // model's stored values. Going to 3.5 and back therefore restores the saved state, not
            // the cleared checks.
            if (cbEfVersion.Text != EntityFramework1)
            {
                chbIncludeForeignKeysInModel.Enabled = true;
                chbLazyLoadingEnabled.Enabled = true;
                chbIncludeForeignKeysInModel.Checked = entityContextModel.Settings.IncludeForeignKeysInModel;
                chbLazyLoadingEnabled.Checked = entityContextModel.LazyLoadingEnabled;
                return;
            }

            chbIncludeForeignKeysInModel.Enabled = false;
            chbLazyLoadingEnabled.Enabled = false;
            chbIncludeForeignKeysInModel.Checked = false;
            chbLazyLoadingEnabled.Checked = false;
        }

        /// <summary>
        /// Keeps the name box and the rewrite option usable only while the connection string is
        /// taken from the config file.
        /// </summary>
        private void chbConnectionStringInAppConfig_CheckedChanged(object sender, EventArgs e)
        {
            tbConnectionStringName.Enabled = chbConnectionStringInAppConfig.Checked;
            chbResaveConnection.Enabled = chbConnectionStringInAppConfig.Checked;
        }
    }
}
