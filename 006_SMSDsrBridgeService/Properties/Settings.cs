// The service's settings (CanStart requires each of them): <applicationSettings> of SMSDsrBridgeService.exe.config (App.config).
using System.Configuration;

namespace DSRBridge.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// A single shared instance, wrapped by SettingsBase.Synchronized, so reads from several
        /// threads go through a thread-safe wrapper.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Each property reads this[nameof(...)], so the key looked up in the config is the
        /// property's own name. Renaming a property also renames the setting it needs.
        /// </summary>
        [ApplicationScopedSetting] public bool DsrWSUseEncryption => (bool)this[nameof(DsrWSUseEncryption)];
        [ApplicationScopedSetting] public string DsrManagementWS => (string)this[nameof(DsrManagementWS)];
        [ApplicationScopedSetting] public string DsrAccessControlWS => (string)this[nameof(DsrAccessControlWS)];
        [ApplicationScopedSetting] public bool DsrWSCallbackUseHTTPS => (bool)this[nameof(DsrWSCallbackUseHTTPS)];
        [ApplicationScopedSetting] public string DsrWSCallbackHTTPS => (string)this[nameof(DsrWSCallbackHTTPS)];
        [ApplicationScopedSetting] public string DsrWSCallbackHTTP => (string)this[nameof(DsrWSCallbackHTTP)];
        /// <summary>
        /// The calmness-check seconds and CPU threshold are stored as strings. This class does not
        /// parse them, so the code that reads them must convert them and handle bad text.
        /// </summary>
        [ApplicationScopedSetting] public string StartupDsrCalmnessCheckSeconds => (string)this[nameof(StartupDsrCalmnessCheckSeconds)];
        [ApplicationScopedSetting] public string StartupDsrCalmnessCheckCPUThreshold => (string)this[nameof(StartupDsrCalmnessCheckCPUThreshold)];
        [ApplicationScopedSetting] public string StartupDsrCalmnessCheckProcessName => (string)this[nameof(StartupDsrCalmnessCheckProcessName)];
        /// <summary>
        /// Both thumbprints are plain strings, passed on to whatever looks up the certificates.
        /// </summary>
        [ApplicationScopedSetting] public string ClientCertificateThumbprint => (string)this[nameof(ClientCertificateThumbprint)];
        [ApplicationScopedSetting] public string ServiceCertificateThumbprint => (string)this[nameof(ServiceCertificateThumbprint)];
    }
}
