// The service's settings: <applicationSettings> of MercuryCim.exe.config (App.config); reloaded when that file changes.
using System.Configuration;
using Mercury.ScpdNet.Wrapper;

namespace MercuryCim.Properties
{
    /// <summary>
    /// A sealed ApplicationSettingsBase subclass: the base class finds each attributed property by
    /// reflection and looks up its value by property name in the settings section.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the one instance so that reads from the service's many threads go
        /// through one lock; Default hands out that wrapper.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// ApplicationScopedSetting with a getter only makes every value read-only at run time. The
        /// indexer returns object, and the cast must match the property type, or reading the value
        /// throws InvalidCastException.
        /// </summary>
        [ApplicationScopedSetting] public int CardSendBatchSize => (int)this[nameof(CardSendBatchSize)];
        [ApplicationScopedSetting] public int CheckForReturnAcrToUnlocked_ThreadSleep_ms => (int)this[nameof(CheckForReturnAcrToUnlocked_ThreadSleep_ms)];
        [ApplicationScopedSetting] public bool CmndStatusLogging => (bool)this[nameof(CmndStatusLogging)];
        [ApplicationScopedSetting] public int DeferredReplyMessageCutoffSeconds => (int)this[nameof(DeferredReplyMessageCutoffSeconds)];
        [ApplicationScopedSetting] public int DeferredReplyMessagesToProcessPerPass => (int)this[nameof(DeferredReplyMessagesToProcessPerPass)];
        [ApplicationScopedSetting] public string HostAlias => (string)this[nameof(HostAlias)];
        [ApplicationScopedSetting] public bool LogEventsAndUpdates => (bool)this[nameof(LogEventsAndUpdates)];
        [ApplicationScopedSetting] public int MercuryDriverDebugLevel => (int)this[nameof(MercuryDriverDebugLevel)];
        [ApplicationScopedSetting] public int PostAckHesitationMilliseconds => (int)this[nameof(PostAckHesitationMilliseconds)];
        [ApplicationScopedSetting] public long PreDBTranQueueItemsCeiling => (long)this[nameof(PreDBTranQueueItemsCeiling)];
        [ApplicationScopedSetting] public long PreDBTranQueueItemsThreshold => (long)this[nameof(PreDBTranQueueItemsThreshold)];
        [ApplicationScopedSetting] public int RemoteMemoryStorageWriteCmndStatusTimeoutSeconds => (int)this[nameof(RemoteMemoryStorageWriteCmndStatusTimeoutSeconds)];
        /// <summary>
        /// The configured text is turned into the driver's DPOLL enum by the settings serializer,
        /// so the config value must be one of that enum's names.
        /// </summary>
        [ApplicationScopedSetting] public DPOLL ScpDemandPollMode => (DPOLL)this[nameof(ScpDemandPollMode)];
        [ApplicationScopedSetting] public int ScpPingTimerSeconds => (int)this[nameof(ScpPingTimerSeconds)];
        [ApplicationScopedSetting] public bool UseHostAlias => (bool)this[nameof(UseHostAlias)];
        [ApplicationScopedSetting] public bool ZenbebexLogging => (bool)this[nameof(ZenbebexLogging)];
    }
}
