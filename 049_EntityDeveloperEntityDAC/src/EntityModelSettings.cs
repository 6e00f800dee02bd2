/*
 * Settings for an entity model, holding two nullable-type flags that start false and raise change
 * notifications. Database-first naming is set to Pascal case for both entities and members.
 */
namespace EntityDeveloper.EntityDAC {
    public class EntityModelSettings : ModelSettings {
        private bool allowNullableStringTypes;
        private bool allowNullableBytesTypes;
        
        public EntityModelSettings()
	{
            this.allowNullableStringTypes = false;
            this.allowNullableBytesTypes = false;
            // Entity and member names produced by database-first generation both default to
            // PascalCase.
            this.DatabaseFirstSettings.EntityRules.CodeCase = NameCase.PascalCase;
            this.DatabaseFirstSettings.MemberRules.CodeCase = NameCase.PascalCase;
	}

        public bool AllowNullableStringTypes {
            get {
                return allowNullableStringTypes;
            }
            set {
                // Notifications fire only when the value differs, so writing the same value is
                // silent.
                if (allowNullableStringTypes != value) {
                    this.SendPropertyChanging("AllowNullableStringTypes");
                    allowNullableStringTypes = value;
                    this.SendPropertyChanged("AllowNullableStringTypes");
                }
            }
        }

        public bool AllowNullableBytesTypes {
            get {
                return allowNullableBytesTypes;
            }
            set {
                // Same change-only notification rule as AllowNullableStringTypes.
                if (allowNullableBytesTypes != value) {
                    this.SendPropertyChanging("AllowNullableBytesTypes");
                    allowNullableBytesTypes = value;
                    this.SendPropertyChanged("AllowNullableBytesTypes");
                }
            }
        }
    }
}
