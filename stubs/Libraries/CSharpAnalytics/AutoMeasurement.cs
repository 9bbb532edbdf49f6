// Stand-in for the CSharpAnalytics library (usage analytics). It sends nothing: each hit is only
// described to AutoMeasurement.DebugWriter.
using System;

namespace CSharpAnalytics
{
    /// <summary>Tracking id and application version the hits are made for.</summary>
    public class MeasurementConfiguration
    {
        public MeasurementConfiguration(string accountId, string applicationVersion)
        {
            AccountId = accountId;
            ApplicationVersion = applicationVersion;
        }

        public string AccountId { get; }
        public string ApplicationVersion { get; }
    }

    /// <summary>The platform part of AutoMeasurement (here for WinForms programs).</summary>
    public abstract class AutoMeasurementBase
    {
    }

    public class WinFormAutoMeasurement : AutoMeasurementBase
    {
    }

    /// <summary>Makes hits (screens, events, exceptions); this stand-in hands them to the debug writer only.</summary>
    public class MeasurementAnalyticsClient
    {
        private readonly MeasurementConfiguration _configuration;

        internal MeasurementAnalyticsClient(MeasurementConfiguration configuration)
        {
            _configuration = configuration;
        }

        public void TrackScreenView(string screenName)
        {
            Write("screen " + screenName);
        }

        public void TrackEvent(string action, string category)
        {
            Write("event " + category + "/" + action);
        }

        public void TrackException(string description, bool isFatal)
        {
            Write((isFatal ? "fatal exception " : "exception ") + description);
        }

        private void Write(string hit)
        {
            AutoMeasurement.DebugWriter?.Invoke("[" + _configuration.AccountId + " " + _configuration.ApplicationVersion + "] not sent: " + hit);
        }
    }

    public static class AutoMeasurement
    {
        private static MeasurementAnalyticsClient _client;

        public static AutoMeasurementBase Instance { get; set; }

        public static Action<string> DebugWriter { get; set; }

        /// <summary>The client started by Start; before that, using it throws.</summary>
        public static MeasurementAnalyticsClient Client
        {
            get
            {
                if (_client == null)
                    throw new InvalidOperationException("AutoMeasurement.Start has not been called.");
                return _client;
            }
        }

        public static void Start(MeasurementConfiguration configuration)
        {
            if (Instance == null)
                throw new InvalidOperationException("AutoMeasurement.Instance must be set before Start.");
            _client = new MeasurementAnalyticsClient(configuration);
        }
    }
}
