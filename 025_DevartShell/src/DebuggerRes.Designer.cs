namespace Devart.Shell {
    using System.Reflection;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class DebuggerRes {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DebuggerRes() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Devart.Shell.DebuggerRes", typeof(DebuggerRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CodeChangesForm_btCancel_Text {
            get {
                return ResourceManager.GetString("CodeChangesForm_btCancel_Text", resourceCulture);
            }
        }
        
        internal static string CodeChangesForm_btContinue_Text {
            get {
                return ResourceManager.GetString("CodeChangesForm_btContinue_Text", resourceCulture);
            }
        }
        
        internal static string CodeChangesForm_btHelp_Text {
            get {
                return ResourceManager.GetString("CodeChangesForm_btHelp_Text", resourceCulture);
            }
        }
        
        internal static string CodeChangesForm_btRestart_Text {
            get {
                return ResourceManager.GetString("CodeChangesForm_btRestart_Text", resourceCulture);
            }
        }
        
        internal static string CodeChangesForm_cbAlwaysContinue_Text {
            get {
                return ResourceManager.GetString("CodeChangesForm_cbAlwaysContinue_Text", resourceCulture);
            }
        }
        
        internal static string CodeChangesForm_cbAlwaysRestart_Text {
            get {
                return ResourceManager.GetString("CodeChangesForm_cbAlwaysRestart_Text", resourceCulture);
            }
        }
        
        internal static string CodeChangesForm_lbInfo_Text {
            get {
                return ResourceManager.GetString("CodeChangesForm_lbInfo_Text", resourceCulture);
            }
        }
        
        internal static string CodeChangesForm_this_Text {
            get {
                return ResourceManager.GetString("CodeChangesForm_this_Text", resourceCulture);
            }
        }
    }
}
