/*
 * Gives typed access to localized strings stored in an embedded resource. The ResourceManager is
 * created the first time it is read and then cached in a static field. Each string property looks
 * up its key, which is identical to the property name, using the shared Culture value. All members
 * are static, so a Culture set anywhere affects every later lookup in the process.
 */
using System.ComponentModel;
using System.Globalization;

namespace QuameTix.Protocols.BAC.Internal {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder",
        "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        /// <summary>
        /// Stays null until ResourceManager is first read, after which the same instance is reused.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null by default, in which case ResourceManager.GetString uses the current thread's
        /// CurrentUICulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {}

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState
            .Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // No lock is taken, so two threads reading this at the same moment may each build
                // a manager; whichever is stored last is used.
                if ((resourceMan == null)) {
                    // The base name must match the embedded resource's manifest name, or GetString
                    // calls will throw MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp =
                        new global::System.Resources.ResourceManager(
                            "QuameTix.Protocols.BAC.Internal.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // Setting this changes the language of every property below for all callers, since the
            // field is static.
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each read performs a new lookup rather than caching the string, so a Culture change
        /// takes effect on the next read.
        /// </summary>
        internal static string message_description_invalidLength {
            get {
                return ResourceManager.GetString("message_description_invalidLength", resourceCulture);
            }
        }

        /// <summary>
        /// GetString returns null when the key is absent for the culture and for all of its
        /// fallbacks.
        /// </summary>
        internal static string message_MX_invalidDefaultState {
            get {
                return ResourceManager.GetString("message_MX_invalidDefaultState", resourceCulture);
            }
        }

        internal static string message_MX_invalidNumofstates {
            get {
                return ResourceManager.GetString("message_MX_invalidNumofstates", resourceCulture);
            }
        }

        internal static string message_MX_invalidStateLength {
            get {
                return ResourceManager.GetString("message_MX_invalidStateLength", resourceCulture);
            }
        }

        internal static string message_MX_maxLutItems {
            get {
                return ResourceManager.GetString("message_MX_maxLutItems", resourceCulture);
            }
        }

        /// <summary>
        /// As with the other keys, the text comes from the culture-specific resource set if one
        /// exists, otherwise from the neutral one.
        /// </summary>
        internal static string message_schedulesModified {
            get {
                return ResourceManager.GetString("message_schedulesModified", resourceCulture);
            }
        }

        internal static string message_trendLogsModified {
            get {
                return ResourceManager.GetString("message_trendLogsModified", resourceCulture);
            }
        }

        /// <summary>
        /// The tt_NCSel properties follow the same pattern; renaming a property without renaming
        /// its resource key breaks the lookup, because the key is a literal string.
        /// </summary>
        internal static string tt_NCSel_cb_nc {
            get {
                return ResourceManager.GetString("tt_NCSel_cb_nc", resourceCulture);
            }
        }

        internal static string tt_NCSel_nb_deadband {
            get {
                return ResourceManager.GetString("tt_NCSel_nb_deadband", resourceCulture);
            }
        }

        internal static string tt_NCSel_nb_highLimit {
            get {
                return ResourceManager.GetString("tt_NCSel_nb_highLimit", resourceCulture);
            }
        }

        internal static string tt_NCSel_nb_lowLimit {
            get {
                return ResourceManager.GetString("tt_NCSel_nb_lowLimit", resourceCulture);
            }
        }

        internal static string tt_NCSel_nb_multiFeedbackValue {
            get {
                return ResourceManager.GetString("tt_NCSel_nb_multiFeedbackValue", resourceCulture);
            }
        }

        internal static string tt_NCSel_nb_timeDelay {
            get {
                return ResourceManager.GetString("tt_NCSel_nb_timeDelay", resourceCulture);
            }
        }

        internal static string tt_NCSel_rb_alarm {
            get {
                return ResourceManager.GetString("tt_NCSel_rb_alarm", resourceCulture);
            }
        }

        internal static string tt_NCSel_rb_alarmValueActive {
            get {
                return ResourceManager.GetString("tt_NCSel_rb_alarmValueActive", resourceCulture);
            }
        }

        internal static string tt_NCSel_rb_binaryFeedbackValue {
            get {
                return ResourceManager.GetString("tt_NCSel_rb_binaryFeedbackValue", resourceCulture);
            }
        }

        internal static string tt_NCSel_tb_alarmValueLUT {
            get {
                return ResourceManager.GetString("tt_NCSel_tb_alarmValueLUT", resourceCulture);
            }
        }

        internal static string tt_NCSel_tb_eventEnable {
            get {
                return ResourceManager.GetString("tt_NCSel_tb_eventEnable", resourceCulture);
            }
        }

        internal static string tt_NCSel_tb_faultValueLUT {
            get {
                return ResourceManager.GetString("tt_NCSel_tb_faultValueLUT", resourceCulture);
            }
        }

        /// <summary>
        /// Same lookup as the other properties; the returned text depends on Culture at the time of
        /// the read.
        /// </summary>
        internal static string warning_instanceModeChanged {
            get {
                return ResourceManager.GetString("warning_instanceModeChanged", resourceCulture);
            }
        }
    }
}
