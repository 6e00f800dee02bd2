/*
 * Keeps the Entity Framework settings of a model on top of the shared ModelSettings base. The
 * target framework version is picked at construction from what is installed, and there are flags
 * for foreign keys, provider configuration output and function-based column defaults. Each setter
 * raises the base class change notifications only when the value really changes. A static helper
 * turns the version enum into a System.Version.
 */
using System;

namespace EntityDeveloper.EntityFramework
{
    public class EntityModelSettings : ModelSettings
    {
        private EntityFrameworkVersion _entityFrameworkVersion;
        private bool _includeForeignKeysInModel;
        private bool _DetectFunctionBasedColumnDefault;
        private bool _writeProviderServicesConfiguration;
        private bool _writeProviderFactoryConfiguration;

        public EntityModelSettings()
        {
            // Picks the newest installed version, checking 6 before 5. When neither check reports
            // an install, Version4 is used anyway, so a new settings object never starts at
            // Version1.
            if (EntityFrameworkModelDescriptor.IsFramework6Installed)
                this._entityFrameworkVersion = EntityFrameworkVersion.Version6;
            else if (EntityFrameworkModelDescriptor.IsFramework5Installed)
                this._entityFrameworkVersion = EntityFrameworkVersion.Version5;
            else
                this._entityFrameworkVersion = EntityFrameworkVersion.Version4;

            // Both provider configuration flags and foreign key inclusion start on, while
            // DetectFunctionBasedColumnDefault keeps the bool default of false.
            _writeProviderServicesConfiguration = true;
            _writeProviderFactoryConfiguration = true;
            _includeForeignKeysInModel = true;

            // Turns off the inherited TPT inheritance detection for these models; the field is
            // declared in ModelSettings, not here.
            this.detectTPTInheritance = false;
        }

        public EntityFrameworkVersion EntityFrameworkVersion
        {
            get { return this._entityFrameworkVersion; }
            set
            {
                // Assigning the current value again raises nothing. On a real change,
                // PropertyChanging fires while the old value is still readable and PropertyChanged
                // after the new one is stored. The other four setters keep the same order.
                if (this._entityFrameworkVersion != value)
                {
                    this.SendPropertyChanging("EntityFrameworkVersion");
                    this._entityFrameworkVersion = value;
                    this.SendPropertyChanged("EntityFrameworkVersion");
                }
            }
        }

        public bool IncludeForeignKeysInModel
        {
            get { return this._includeForeignKeysInModel; }
            set
            {
                if (this._includeForeignKeysInModel != value)
                {
                    this.SendPropertyChanging("IncludeForeignKeysInModel");
                    this._includeForeignKeysInModel = value;
                    this.SendPropertyChanged("IncludeForeignKeysInModel");
                }
            }
        }

        public bool WriteProviderServicesConfiguration
        {
            get { return _writeProviderServicesConfiguration; }
            set
            {
                if (this._writeProviderServicesConfiguration != value)
                {
                    this.SendPropertyChanging("WriteProviderServicesConfiguration");
                    this._writeProviderServicesConfiguration = value;
                    this.SendPropertyChanged("WriteProviderServicesConfiguration");
                }
            }
        }

        public bool WriteProviderFactoryConfiguration
        {
            get { return _writeProviderFactoryConfiguration; }
            set
            {
                if (this._writeProviderFactoryConfiguration != value)
                {
                    this.SendPropertyChanging("WriteProviderFactoryConfiguration");
                    this._writeProviderFactoryConfiguration = value;
                    this.SendPropertyChanged("WriteProviderFactoryConfiguration");
                }
            }
        }

        public bool DetectFunctionBasedColumnDefault
        {
            get { return _DetectFunctionBasedColumnDefault; }
            set
            {
                if (this._DetectFunctionBasedColumnDefault != value)
                {
                    this.SendPropertyChanging("DetectFunctionBasedColumnDefault");
                    this._DetectFunctionBasedColumnDefault = value;
                    this.SendPropertyChanged("DetectFunctionBasedColumnDefault");
                }
            }
        }

        /// <summary>
        /// Maps each of the four listed enum values to major.0, e.g. Version5 gives 5.0. Any value
        /// without a case here throws NotSupportedException instead of returning a default.
        /// </summary>
        public static Version EntityFrameworkVersionToVersion(EntityFrameworkVersion version)
        {
            switch (version)
            {
                case EntityFrameworkVersion.Version1:
                    return new Version(1, 0);
                case EntityFrameworkVersion.Version4:
                    return new Version(4, 0);
                case EntityFrameworkVersion.Version5:
                    return new Version(5, 0);
                case EntityFrameworkVersion.Version6:
                    return new Version(6, 0);
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
