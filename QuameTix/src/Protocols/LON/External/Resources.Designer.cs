#pragma warning disable 1591
namespace QuameTix.Protocols.LON.External {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuameTix.Protocols.LON.External.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string col_error_lonIndex {
            get {
                return ResourceManager.GetString("col_error_lonIndex", resourceCulture);
            }
        }
        
        internal static string tooltip_b_addDevice {
            get {
                return ResourceManager.GetString("tooltip_b_addDevice", resourceCulture);
            }
        }
        
        internal static string tooltip_b_deleteDevice {
            get {
                return ResourceManager.GetString("tooltip_b_deleteDevice", resourceCulture);
            }
        }
        
        internal static string tooltip_b_devClone {
            get {
                return ResourceManager.GetString("tooltip_b_devClone", resourceCulture);
            }
        }
        
        internal static string tooltip_b_editUNVT {
            get {
                return ResourceManager.GetString("tooltip_b_editUNVT", resourceCulture);
            }
        }
        
        internal static string tooltip_b_importXIF {
            get {
                return ResourceManager.GetString("tooltip_b_importXIF", resourceCulture);
            }
        }
        
        internal static string tooltip_cb_domainLength {
            get {
                return ResourceManager.GetString("tooltip_cb_domainLength", resourceCulture);
            }
        }
        
        internal static string tooltip_nb_devNode {
            get {
                return ResourceManager.GetString("tooltip_nb_devNode", resourceCulture);
            }
        }
        
        internal static string tooltip_nb_devSubnet {
            get {
                return ResourceManager.GetString("tooltip_nb_devSubnet", resourceCulture);
            }
        }
        
        internal static string tooltip_nb_node {
            get {
                return ResourceManager.GetString("tooltip_nb_node", resourceCulture);
            }
        }
        
        internal static string tooltip_nb_pollPeriod {
            get {
                return ResourceManager.GetString("tooltip_nb_pollPeriod", resourceCulture);
            }
        }
        
        internal static string tooltip_nb_subnet {
            get {
                return ResourceManager.GetString("tooltip_nb_subnet", resourceCulture);
            }
        }
        
        internal static string tooltip_rb_typeNeuronID {
            get {
                return ResourceManager.GetString("tooltip_rb_typeNeuronID", resourceCulture);
            }
        }
        
        internal static string tooltip_tb_devName {
            get {
                return ResourceManager.GetString("tooltip_tb_devName", resourceCulture);
            }
        }
        
        internal static string tooltip_tb_devNeuronID {
            get {
                return ResourceManager.GetString("tooltip_tb_devNeuronID", resourceCulture);
            }
        }
        
        internal static string tooltip_tb_domain {
            get {
                return ResourceManager.GetString("tooltip_tb_domain", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
