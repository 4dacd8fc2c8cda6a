/*
 * Builds WCF clients for the access-control and management web services, and produces sequential
 * request IDs. The endpoint URIs and the security flag live in static fields, so the Set methods
 * must run before either CreateConfigured client method. Each client gets a fresh binding from
 * CreateDSRCustomBinding. When security is on, it also gets certificates found by thumbprint from
 * the application settings. The two other binding builders stand apart and are not used by the
 * client factories.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceProcess;
using DSRBridge.AccessControlWS;
using DSRBridge.ManagementWS;
using DSRBridge.Properties;
using System.Security.Cryptography.X509Certificates;
using nsoftware.IPWorksEncrypt;
using SmsPassword;

namespace DSRBridge
{
    /// <summary>
    /// Hands out request IDs as GUID strings built from a process-wide counter that starts at 1.
    /// </summary>
    public class RequestIdGenerator
    {
        private static long counter = 1;

        public static AccessControlWS.DsrUUID NextUUID()
        {
            var uuid = new AccessControlWS.DsrUUID
                           {
                               requestId = new Guid(counter.ToString("X032")).ToString()
                           };
            counter++;

            return uuid;
        }
    }

    internal class DsrWsClientFactory
    {
        private static Uri accessControlInterfaceEndPoint;
        private static Uri managementInterfaceEndPoint;
        /// <summary>
        /// Read by CreateDSRCustomBinding and both client factories. When it is false, neither the
        /// message-security element nor client certificates are applied.
        /// </summary>
        public static bool bSecurity = true;

        /// <summary>
        /// Drops any query string such as ?wsdl, so a WSDL URL given as the endpoint yields the
        /// service address. Input without '?' is returned unchanged.
        /// </summary>
        private static string StripWsdl(string endPoint)
        {
            var segs = endPoint.Split("?".ToCharArray());
            return segs[0];
        }

        public static void SetSecurity(bool bSecurity)
        {
            DsrWsClientFactory.bSecurity = bSecurity;
        }

        public static void SetAccessControlInterfaceEndPoint(string endPoint)
        {
            accessControlInterfaceEndPoint = new Uri(StripWsdl(endPoint));
        }

        public static void SetManagementInterfaceEndPoint(string endPoint)
        {
            managementInterfaceEndPoint = new Uri(StripWsdl(endPoint));
        }

        public static Binding CreateDSRCustomBinding()
        {
            var lcBindingElements = new List<BindingElement>(4);
            CustomBinding lcCustomBinding;

            // The security element is added before the transport element, because a CustomBinding
            // expects its transport as the last element.
            if (bSecurity)
            {
                // Use the certificate, create certificate based token binding element and security binding element.
                var lcX509BETokenParameters = SecurityBindingElement.CreateMutualCertificateBindingElement(
                    System.ServiceModel.MessageSecurityVersion.WSSecurity10WSTrustFebruary2005WSSecureConversationFebruary2005WSSecurityPolicy11BasicSecurityProfile10) as
                                              AsymmetricSecurityBindingElement;

                // One token-parameters object is used for the initiator, the recipient and the
                // signed supporting token, so changing it affects all three roles.
                var lcSecurityTokenParameters = new System.ServiceModel.Security.Tokens.X509SecurityTokenParameters
                                                    {
                                                        RequireDerivedKeys = false,
                                                        X509ReferenceStyle = System.ServiceModel.Security.Tokens.X509KeyIdentifierClauseType.Any,
                                                        ReferenceStyle = System.ServiceModel.Security.Tokens.SecurityTokenReferenceStyle.Internal,
                                                        InclusionMode = System.ServiceModel.Security.Tokens.SecurityTokenInclusionMode.AlwaysToRecipient
                                                    };
                lcX509BETokenParameters.InitiatorTokenParameters = lcSecurityTokenParameters;
                lcX509BETokenParameters.RecipientTokenParameters = lcSecurityTokenParameters;
                lcX509BETokenParameters.IncludeTimestamp = false;
                lcX509BETokenParameters.DefaultAlgorithmSuite =
                    System.ServiceModel.Security.SecurityAlgorithmSuite.Basic256Rsa15;
                lcX509BETokenParameters.RequireSignatureConfirmation = false;
                lcX509BETokenParameters.EndpointSupportingTokenParameters.Signed.Add(lcSecurityTokenParameters);
                lcX509BETokenParameters.LocalClientSettings.DetectReplays = false;
                lcX509BETokenParameters.LocalServiceSettings.DetectReplays = false;

                lcBindingElements.Add(lcX509BETokenParameters);
            }

            // MaxReceivedMessageSize and MaxBufferSize are given the same value, which buffered
            // HTTP transfer requires.
            var httpBindingElement = new HttpTransportBindingElement
                                         {
                                             MaxReceivedMessageSize = int.MaxValue - 1,
                                             MaxBufferSize = Int32.MaxValue - 1,
                                             MaxBufferPoolSize = 524288,
                                         };
            lcBindingElements.Add(httpBindingElement);

            lcCustomBinding = new CustomBinding(lcBindingElements);
            // All four timeouts are one minute, the same as in the two other binding builders.
            lcCustomBinding.SendTimeout = new TimeSpan(0, 1, 0);
            lcCustomBinding.ReceiveTimeout = new TimeSpan(0, 1, 0);
            lcCustomBinding.CloseTimeout = new TimeSpan(0, 1, 0);
            lcCustomBinding.OpenTimeout = new TimeSpan(0, 1, 0);

            return lcCustomBinding;
        }

        public static AccessControlInterfaceClient CreateConfiguredAccessControlClient()
        {
            var binding = CreateDSRCustomBinding();
            // The DNS identity "localhost" is the service identity WCF checks against, whatever
            // host the endpoint URI names.
            EndpointIdentity identity = new DnsEndpointIdentity("localhost");
            System.ServiceModel.EndpointAddress endpoint = new EndpointAddress(accessControlInterfaceEndPoint,
                                                                                identity);

            var client = new AccessControlInterfaceClient(binding, endpoint);
            // Certificates are attached only when security is on, which matches whether
            // CreateDSRCustomBinding added the security element.
            if (bSecurity)
                SetupSecurityCertificates(client.ClientCredentials);
            return client;
        }

        public static ManagementInterfaceClient CreateConfiguredManagementClient()
        {
            var binding = CreateDSRCustomBinding();
            EndpointIdentity identity = new DnsEndpointIdentity("localhost");
            System.ServiceModel.EndpointAddress endpoint = new EndpointAddress(managementInterfaceEndPoint, identity);

            var client = new ManagementInterfaceClient(binding, endpoint);
            if (bSecurity)
                SetupSecurityCertificates(client.ClientCredentials);
            return client;
        }

        /// <summary>
        /// Both certificates come from the LocalMachine Personal store and are found by thumbprints
        /// from the application settings. These calls throw if a thumbprint matches no certificate.
        /// </summary>
        private static void SetupSecurityCertificates(ClientCredentials cc)
        {
            var clientCertificateThumbprint = Settings.Default.ClientCertificateThumbprint;
            var serviceCertificateThumbprint = Settings.Default.ServiceCertificateThumbprint;

            cc.ClientCertificate.SetCertificate(
                StoreLocation.LocalMachine,
                StoreName.My,
                X509FindType.FindByThumbprint,
                clientCertificateThumbprint);

            cc.ServiceCertificate.SetDefaultCertificate(
                StoreLocation.LocalMachine,
                StoreName.My,
                X509FindType.FindByThumbprint,
                serviceCertificateThumbprint);

            cc.ServiceCertificate.Authentication.CertificateValidationMode =
                System.ServiceModel.Security.X509CertificateValidationMode.None;
        }

        /// <summary>
        /// Plain HTTP transport with default size limits and no security element, plus the same
        /// one-minute timeouts.
        /// </summary>
        public static Binding CreateDSRWsHttpBindingInsecure()
        {
            return new CustomBinding(
                new HttpTransportBindingElement())
            {
                SendTimeout = new TimeSpan(0, 1, 0),
                ReceiveTimeout = new TimeSpan(0, 1, 0),
                CloseTimeout = new TimeSpan(0, 1, 0),
                OpenTimeout = new TimeSpan(0, 1, 0)
            };
        }

        /// <summary>
        /// Uses transport-level security with no HTTP client credential. This differs from the
        /// message-level certificate security of CreateDSRCustomBinding.
        /// </summary>
        public static WSHttpBinding CreateDSRWsHttpBinding()
        {
            return new WSHttpBinding
                       {
                           Security =
                               {
                                   Mode = System.ServiceModel.SecurityMode.Transport,
                                   Transport =
                                       {
                                           ClientCredentialType = HttpClientCredentialType.None
                                       }
                               },
                           SendTimeout = new TimeSpan(0, 1, 0),
                           ReceiveTimeout = new TimeSpan(0, 1, 0),
                           CloseTimeout = new TimeSpan(0, 1, 0),
                           OpenTimeout = new TimeSpan(0, 1, 0)
                       };
        }
    }
}
