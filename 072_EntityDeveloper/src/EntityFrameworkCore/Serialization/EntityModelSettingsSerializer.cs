/*
 * Writes Entity Framework Core model settings as attributes of the settings element, then reads
 * them back; in both directions the base options are handled first. When writing, most options are
 * emitted only when they differ from their default or when isConsole is set. When reading, a
 * setting keeps its current value if its attribute is absent. The exception is the framework
 * version, which is inferred from the recorded EntityDeveloperVersion when its attribute is
 * missing.
 */
using System;
using EntityDeveloper.Serialization;
using System.Xml;

namespace EntityDeveloper.EntityFrameworkCore.Serialization
{
	internal class EntityModelSettingsSerializer : EntityDeveloper.Serialization.ModelSettingsSerializer
	{
		public EntityModelSettingsSerializer(ContextModel model) : base(model)
		{
		}

		protected override void WriteModelSettingsOptions(System.Xml.XmlTextWriter writer)
		{
			base.WriteModelSettingsOptions(writer);

			EntityModelSettings settings = (EntityModelSettings)Model.Settings;

			// Default is never written, so a file without the attribute goes through the inference
			// branch on reading instead of becoming Default.
			if (settings.EntityFrameworkCoreVersion != EntityFrameworkCoreVersion.Default)
			{
				writer.WriteAttributeString("EntityFrameworkCoreVersion", settings.EntityFrameworkCoreVersion.ToString());
			}

			// These flags are written when true, the two Preserve flags when false, and all of
			// them whenever isConsole is set.
			if (settings.ShadowForeignKeyProperties || isConsole)
				writer.WriteAttributeString("ShadowForeignKeyProperties", settings.ShadowForeignKeyProperties.ToString());

			if (!settings.PreserveColumnDetails || isConsole)
				writer.WriteAttributeString("PreserveColumnDetails", settings.PreserveColumnDetails.ToString());
			if (!settings.PreserveColumnType || isConsole)
				writer.WriteAttributeString("PreserveColumnType", settings.PreserveColumnType.ToString());

			if (settings.UseLazyLoadingProxies || isConsole)
				writer.WriteAttributeString("UseLazyLoadingProxies", settings.UseLazyLoadingProxies.ToString());

			if (settings.StoreGeneratedAsReadOnlyProperty || isConsole)
				writer.WriteAttributeString("StoreGeneratedAsReadOnlyProperty", settings.StoreGeneratedAsReadOnlyProperty.ToString());

			if (settings.StoreGeneratedAsContructorParameter || isConsole)
				writer.WriteAttributeString("StoreGeneratedAsContructorParameter", settings.StoreGeneratedAsContructorParameter.ToString());

			// Written unconditionally.
			writer.WriteAttributeString("DetectFunctionBasedColumnDefault", settings.DetectFunctionBasedColumnDefault.ToString());
		}

		protected override void ReadModelSettingsOptions(System.Xml.XmlTextReader reader)
		{
			base.ReadModelSettingsOptions(reader);
			EntityModelSettings settings = (EntityModelSettings)Model.Settings;

			string val = reader.GetAttribute("EntityFrameworkCoreVersion");
			// With a missing or empty version, an unknown EntityDeveloperVersion or one from 6.6
			// onward gives Version3. For example, 6.5 gives Version2 and 7.0 gives Version3. An
			// unrecognised name makes Enum.Parse throw.
			if (!String.IsNullOrEmpty(val))
				settings.EntityFrameworkCoreVersion = (EntityFrameworkCoreVersion)Enum.Parse(typeof(EntityFrameworkCoreVersion), val);
			else if (settings.EntityDeveloperVersion == null ||
				settings.EntityDeveloperVersion.Major > 6 ||
				settings.EntityDeveloperVersion.Major == 6 && settings.EntityDeveloperVersion.Minor >= 6)
				settings.EntityFrameworkCoreVersion = EntityFrameworkCoreVersion.Version3;
			else
				settings.EntityFrameworkCoreVersion = EntityFrameworkCoreVersion.Version2;

			// Boolean.Parse accepts "True" and "False" in any case, as ToString writes them, and
			// throws on any other text.
			val = reader.GetAttribute("ShadowForeignKeyProperties");
			if (val != null)
				settings.ShadowForeignKeyProperties = Boolean.Parse(val);

			val = reader.GetAttribute("PreserveColumnDetails");
			if (val != null)
				settings.PreserveColumnDetails = Boolean.Parse(val);

			val = reader.GetAttribute("PreserveColumnType");
			if (val != null)
				settings.PreserveColumnType = Boolean.Parse(val);

			val = reader.GetAttribute("DetectFunctionBasedColumnDefault");
			if (val != null)
				settings.DetectFunctionBasedColumnDefault = Boolean.Parse(val);

			val = reader.GetAttribute("UseLazyLoadingProxies");
			if (val != null)
				settings.UseLazyLoadingProxies = Boolean.Parse(val);

			val = reader.GetAttribute("StoreGeneratedAsReadOnlyProperty");
			if (val != null)
				settings.StoreGeneratedAsReadOnlyProperty = Boolean.Parse(val);

			val = reader.GetAttribute("StoreGeneratedAsContructorParameter");
			if (val != null)
				settings.StoreGeneratedAsContructorParameter = Boolean.Parse(val);
		}

	}

}
