namespace Zennolio.Module.Oauth.OauthWebService {
    // The request and response messages that the OauthWsSoap contract names, each wrapping the
    // operation's element. Nothing in the program calls the service.

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class NonceCreateRequest {
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class NonceCreateResponse {
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class TimestampCreateRequest {
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class TimestampCreateResponse {
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SignatureCreateRequest {
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SignatureCreateResponse {
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UrlCreateRequest {
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UrlCreateResponse {
    }
}
