/*
 * Exposes read-only application-scoped configuration values through one shared, synchronized
 * instance. Each property reads its value from the base class indexer under a key equal to its own
 * name and casts the returned object to its declared type. When the application configuration file
 * has no entry for a key, the base class converts the string in that property's
 * DefaultSettingValue attribute instead. Callers reach every value through Default, so no instance
 * has to be created or loaded first.
 */
namespace AlrizoAgent.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the one shared instance so that reads and writes from several threads
        /// are serialized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// Returns the same synchronized instance on every call; the static field initializer
        /// creates it once, when the class is first used.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Application-scoped settings have no setter and are not saved back per user, so changing
        /// a value means editing the application configuration file; without an entry there, the
        /// string "100" is converted to the int 100.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int BulkSendCount {
            get {
                // The indexer key must match the property name exactly, because the base class
                // builds its setting list from this class's properties; renaming the property
                // without changing the key makes the lookup fail at run time.
                return ((int)(this["BulkSendCount"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("css")]
        public string CSSDirectory {
            get {
                // The cast succeeds because the base class has already converted the stored string
                // to the property's declared type before returning it as an object.
                return ((string)(this["CSSDirectory"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AlrizoAgent.db")]
        public string DataSource {
            get {
                return ((string)(this["DataSource"]));
            }
        }
        
        /// <summary>
        /// With no configured value, the default string "60" becomes the int 60.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public int FulfillmentCheckWaitSeconds {
            get {
                // Like the other properties, this getter has no setter, so the value cannot be
                // changed through this class while the program runs.
                return ((int)(this["FulfillmentCheckWaitSeconds"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public int OrderCheckWaitSeconds {
            get {
                return ((int)(this["OrderCheckWaitSeconds"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public int OrderRetentionDays {
            get {
                return ((int)(this["OrderRetentionDays"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Plugins")]
        public string PluginDirectory {
            get {
                return ((string)(this["PluginDirectory"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DataTransferPluginDirectory {
            get {
                return ((string)(this["DataTransferPluginDirectory"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TestMode {
            get {
                // The default string "False" is parsed to the bool false, so this flag stays off
                // unless the configuration file sets it.
                return ((bool)(this["TestMode"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public int UpstreamReplyToWaitSeconds {
            get {
                return ((int)(this["UpstreamReplyToWaitSeconds"]));
            }
        }
        
        /// <summary>
        /// Defaults to false in the same way as TestMode; only a configuration entry can turn it
        /// on.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseStaging {
            get {
                // Each read goes through the synchronized instance, so concurrent readers are
                // serialized rather than racing on the settings store.
                return ((bool)(this["UseStaging"]));
            }
        }
    }
}
