using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace EncoreClientLibrary.WCFService
{
    /// <summary>
    /// For the services that throw typed faults (FaultException&lt;WCFExceptionMsg&gt;). Under Mono a duplex client hands
    /// a message to the waiting call only when its action is one of the contract's request or reply actions: a typed
    /// fault, sent with its fault contract's action, is dropped and the caller waits out its timeout. There a fault
    /// goes out with the request's action; the client still tells the typed fault by its detail.
    /// </summary>
    public class TypedFaultReplies : IServiceBehavior, IErrorHandler
    {
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
                {
                    dispatcher.ErrorHandlers.Add(this);
                }
            }
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            FaultException faultException = error as FaultException;
            if (faultException != null && OperationContext.Current != null)
            {
                fault = Message.CreateMessage(version, faultException.CreateMessageFault(), OperationContext.Current.IncomingMessageHeaders.Action);
            }
        }

        public bool HandleError(Exception error)
        {
            return false;
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }
}
