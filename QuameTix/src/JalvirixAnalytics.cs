using CSharpAnalytics;
using QuameTix.JalvirixUtils;
using System;
using System.Linq;

namespace QuameTix
{
    /// <summary>
    /// Analytics solution which gets you an insight of how user behaves in your software tool.
    /// </summary>
    public static class JalvirixAnalytics
    {
        private const String ANALYTICS_STRING_STAGING = "<ANALYTICS_STAGING_TRACKING_ID>";
        private const String ANALYTICS_STRING = "<ANALYTICS_TRACKING_ID>";

        /// <summary>
        /// Set only by Initialize. It is cleared again when a screen track fails, which stops
        /// further screen and exception tracking.
        /// </summary>
        private static Boolean isInitialized = false;

        private static Boolean _userAnalyticsEnabled = true;

        public static Boolean UserAnalyticsEnabled
        {
            get { return _userAnalyticsEnabled; }
            set { _userAnalyticsEnabled = value; }
        }

        #region startup sequence
        /// <summary>
        /// Main method for initializing the service using a setup.
        /// It will configure the tracking id and version with which the events will be sent towards google
        /// </summary>
        public static Boolean Initialize()
        {
            isInitialized = false;
            // The staging id is declared but never selected here. Events always go to the
            // production id.
            string ANALYTICS_STRING_TO_USE = ANALYTICS_STRING;
            // Tracking needs the OEM switch, the user's consent and an official build all at once.
            // If any of them is off, nothing starts and true is still returned.
            if (JalvirixOem.AnalyticsEnabled && _userAnalyticsEnabled && QuameTix.JalvirixUtils.VersioningUtils.IsOfficialVersion(QuameTix.JalvirixUtils.VersioningUtils.GetSWVersion()))
            {
                Exception ex = null;
                try
                {
                    string deviceVersion = QuameTix.JalvirixUtils.VersioningUtils.GetSWVersion();
                    AutoMeasurement.Instance = new WinFormAutoMeasurement();
                    // The empty writer discards the library's debug output.
                    AutoMeasurement.DebugWriter = (x) =>
                    {
                        
                    };
                    AutoMeasurement.Start(new MeasurementConfiguration(ANALYTICS_STRING_TO_USE, deviceVersion));

                    isInitialized = true;

                }
                catch (Exception exinit)
                {
                    ex = exinit;
                }

                if (ex != null)
                {
                    // Source is filled in only when empty, so an origin already recorded on the
                    // exception is preserved.
                    if (string.IsNullOrEmpty(ex.Source))
                    {
                        ex.Source = "JalvirixAnalytics.Initialize";
                    }
                    JalvirixLog.WriteError("Error initializing Analytics", ex);
                    return false;
                }
            }
            // True means either started or intentionally skipped. Only a failed start returns
            // false.
            return true;
        }
        #endregion startup sequence

        #region methods that log actions

        /// <summary>
        /// This method tracks which window and tab has been open by the user. It is useful to see where the user is most of the time and what are the most used modules of the application
        /// </summary>
        /// <param name="screenName"></param>
        /// <returns></returns>
        public static Boolean TrackScreen(string screenName)
        {
            if (JalvirixOem.AnalyticsEnabled && _userAnalyticsEnabled && isInitialized && QuameTix.JalvirixUtils.VersioningUtils.IsOfficialVersion(QuameTix.JalvirixUtils.VersioningUtils.GetSWVersion()))
            {
                Exception ex = null;
                try
                {
                    if (!string.IsNullOrEmpty(screenName))
                    {
                        AutoMeasurement.Client.TrackScreenView(screenName);
                    }

                }
                catch (Exception exScreen)
                {
                    ex = exScreen;
                }

                if (ex != null)
                {
                    if (string.IsNullOrEmpty(ex.Source))
                    {
                        ex.Source = "JalvirixAnalytics.TrackScreen";
                    }
                    JalvirixLog.WriteError("Error tracking screen " + screenName, ex);
                    // The first failure disables screen and exception tracking until Initialize
                    // runs again.
                    isInitialized = false;
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Uses the TrackScreen to track a clicked tab
        /// </summary>
        /// <param name="tabName"></param>
        /// <returns></returns>
        public static bool TrackTabClicked(string tabName)
        {
            if (!string.IsNullOrEmpty(tabName))
            {
                // Tab views are reported as screens with a "TAB_" prefix, for example
                // "TAB_Signals".
                return TrackScreen("TAB_" + tabName);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Tracks a custom action from any window. In our case, it has been mainly used for knowing when did the user pressed certain buttons
        /// </summary>
        /// <param name="customName"></param>
        /// <param name="categoryName"></param>
        /// <returns></returns>
        public static Boolean TrackAction(string customName, string categoryName)
        {
            // Checks the OEM switch and the user's consent. Initialization is not checked here, so
            // calls before Initialize throw inside the try and get logged.
            if (JalvirixOem.AnalyticsEnabled && _userAnalyticsEnabled)
            {
                Exception ex = null;
                try
                {
                    AutoMeasurement.Client.TrackEvent(customName, categoryName);

                }
                catch (Exception exscr)
                {
                    ex = exscr;
                }

                if (ex != null)
                {
                    if (string.IsNullOrEmpty(ex.Source))
                    {
                        ex.Source = "JalvirixAnalytics.TrackAction";
                    }
                    JalvirixLog.WriteError("Error tracking ACTION " + customName, ex);
                    return false;
                }
            }
            return true;
        }

        public static Boolean TrackButtonPressed(string customName)
        {
            Exception ex = null;
            if (JalvirixOem.AnalyticsEnabled)
            {
                try
                {
                    // TrackAction catches its own errors and returns false, so this catch rarely
                    // fires and the result of TrackAction is not passed on.
                    TrackAction(customName, "ButtonPressed");

                }
                catch (Exception exTrackButton)
                {
                    ex = exTrackButton;
                }

                if (ex != null)
                {
                    if (string.IsNullOrEmpty(ex.Source))
                    {
                        ex.Source = "JalvirixAnalytics.TrackButtonPressed";
                    }
                    JalvirixLog.WriteError("Error tracking button" + customName, ex);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends an exception reported to Google Analytics
        /// </summary>
        /// <param name="message"></param>
        /// <param name="e"></param>
        /// <param name="isFatal"></param>
        /// <returns></returns>
        public static Boolean TrackException(String message, Exception e, Boolean isFatal = false)
        {
            if (JalvirixOem.AnalyticsEnabled && _userAnalyticsEnabled && isInitialized && QuameTix.JalvirixUtils.VersioningUtils.IsOfficialVersion(QuameTix.JalvirixUtils.VersioningUtils.GetSWVersion()))
            {
                Exception ex = null;
                try
                {
                    // A null message is not equal to "", so it is sent as the description. An
                    // empty message sends the stack trace instead, which throws when the exception
                    // is null.
                    if (message != "")
                    {
                        AutoMeasurement.Client.TrackException(message, isFatal);
                    } 
                    else
                    {
                        AutoMeasurement.Client.TrackException(e.StackTrace, isFatal);
                    }
                }
                catch (Exception exrecord)
                {
                    ex = exrecord;
                }

                if (ex != null)
                {
                    if (string.IsNullOrEmpty(ex.Source))
                    {
                        ex.Source = "JalvirixAnalytics.TrackException";
                    }
                    JalvirixLog.WriteError("Error tracking exception " + message, ex);
                    return false;
                }

            }
            return true;
        }
        #endregion methods that log actions

        /// <summary>
        /// Saves the user accepted analytics status
        /// </summary>
        internal static void SaveUserEnabledAnalytics(JalvirixConfig mConfig)
        {
            try
            {
                // Stored as "True" or "False" so that Convert.ToBoolean can read it back on load.
                mConfig.SaveConfigParam("EnableAnalytics", _userAnalyticsEnabled.ToString(), "SW");
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }
        }

        /// <summary>
        /// Loads the user accepted analytics status
        /// </summary>
        internal static void LoadUserEnabledAnalytics(JalvirixConfig mConfig)
        {
            try
            {
                // Defaults to enabled when the key is absent. An unparsable value throws, which
                // leaves the current setting unchanged.
                _userAnalyticsEnabled = Convert.ToBoolean(mConfig.GetConfigParam("EnableAnalytics", "True", "SW"));
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }

        }
    }
}
