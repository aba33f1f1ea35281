using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace EncoreClientLibraryWCF.NamedUserWCFClient
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetNamedUserFromEmailAddress", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class GetNamedUserFromEmailAddressRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public string email;

        public GetNamedUserFromEmailAddressRequest()
        {
        }

        public GetNamedUserFromEmailAddressRequest(string email)
        {
            this.email = email;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetNamedUserFromEmailAddressResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class GetNamedUserFromEmailAddressResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public bool GetNamedUserFromEmailAddressResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public EncoreClientLibrary.Types.ClientNamedUser namedUser;

        public GetNamedUserFromEmailAddressResponse()
        {
        }

        public GetNamedUserFromEmailAddressResponse(bool GetNamedUserFromEmailAddressResult, EncoreClientLibrary.Types.ClientNamedUser namedUser)
        {
            this.GetNamedUserFromEmailAddressResult = GetNamedUserFromEmailAddressResult;
            this.namedUser = namedUser;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetNamedUser", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class GetNamedUserRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public string username;

        public GetNamedUserRequest()
        {
        }

        public GetNamedUserRequest(string username)
        {
            this.username = username;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetNamedUserResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class GetNamedUserResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public bool GetNamedUserResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public EncoreClientLibrary.Types.ClientNamedUser namedUser;

        public GetNamedUserResponse()
        {
        }

        public GetNamedUserResponse(bool GetNamedUserResult, EncoreClientLibrary.Types.ClientNamedUser namedUser)
        {
            this.GetNamedUserResult = GetNamedUserResult;
            this.namedUser = namedUser;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AuthenticateNamedUser", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class AuthenticateNamedUserRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public string email;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string password;

        public AuthenticateNamedUserRequest()
        {
        }

        public AuthenticateNamedUserRequest(string email, string password)
        {
            this.email = email;
            this.password = password;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AuthenticateNamedUserResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class AuthenticateNamedUserResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public bool AuthenticateNamedUserResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string error;

        public AuthenticateNamedUserResponse()
        {
        }

        public AuthenticateNamedUserResponse(bool AuthenticateNamedUserResult, string error)
        {
            this.AuthenticateNamedUserResult = AuthenticateNamedUserResult;
            this.error = error;
        }
    }
}
