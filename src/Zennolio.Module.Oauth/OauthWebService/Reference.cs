namespace Zennolio.Module.Oauth.OauthWebService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="apiType", Namespace="http://tempuri.org/")]
    public enum apiType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        REQUEST = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AUTHORIZE = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ACCESS = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ECHO = 3,
    }
}

namespace Zennolio.Module.Oauth.OauthWebService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="httpMethod", Namespace="http://tempuri.org/")]
    public enum httpMethod : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GET = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        POST = 1,
    }
}

namespace Zennolio.Module.Oauth.OauthWebService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="OauthWebService.OauthWsSoap")]
    public interface OauthWsSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/NonceCreate", ReplyAction="*")]
        Zennolio.Module.Oauth.OauthWebService.NonceCreateResponse NonceCreate(Zennolio.Module.Oauth.OauthWebService.NonceCreateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/TimestampCreate", ReplyAction="*")]
        Zennolio.Module.Oauth.OauthWebService.TimestampCreateResponse TimestampCreate(Zennolio.Module.Oauth.OauthWebService.TimestampCreateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SignatureCreate", ReplyAction="*")]
        Zennolio.Module.Oauth.OauthWebService.SignatureCreateResponse SignatureCreate(Zennolio.Module.Oauth.OauthWebService.SignatureCreateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UrlCreate", ReplyAction="*")]
        Zennolio.Module.Oauth.OauthWebService.UrlCreateResponse UrlCreate(Zennolio.Module.Oauth.OauthWebService.UrlCreateRequest request);
    }
}
namespace mshtml {
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier, Guid("3050F28B-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLScriptElement {
        string text { [DispId(1006)] [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(1006)] set; }
    }

}
