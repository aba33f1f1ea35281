/*
 * Rewrites a service endpoint's address by plain text substitution on its URI string, giving the
 * endpoint a new EndpointAddress.
 */
using EncoreUtils;
using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace EncoreClientLibraryWCF
{
    public class EncoreClientUtils
    {
        public static void OverrideAddress(ServiceEndpoint seEndpoint, string strAddress)
        {
            EndpointAddress epEndpointAddress = new EndpointAddress(seEndpoint.Address.Uri.ToString().Replace("localhost", strAddress));
            seEndpoint.Address = epEndpointAddress;
        }
        public static void OverridePort(ServiceEndpoint seEndpoint, int oldPort, int newPort)
        {
            EndpointAddress epEndpointAddress = new EndpointAddress(seEndpoint.Address.Uri.ToString().Replace(oldPort.ToString(), newPort.ToString()));
            seEndpoint.Address = epEndpointAddress;
        }

    }
}
