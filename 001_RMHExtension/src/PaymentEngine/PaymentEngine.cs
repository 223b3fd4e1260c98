#pragma warning disable 1591

namespace RMHExtension.PaymentEngine {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CardRequestStatus", Namespace="http://schema.lorlavel.com/3.5")]
    public enum CardRequestStatus {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Approved,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Declined,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Invalid,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Bypass,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error,
        
        // The connector's name for an approved answer; not part of the service's contract.
        Success = Approved,
    }
}

namespace RMHExtension.PaymentEngine {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://service.lorlavel.com/3.5", ConfigurationName="PaymentEngine.PaymentEngine")]
    public interface PaymentEngine {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/GetCardBalance", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/GetCardBalanceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SecurityFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/GetCardBalanceSecurityFaultFault", Name="SecurityFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(RedirectFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/GetCardBalanceRedirectFaultFault", Name="RedirectFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(SystemFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/GetCardBalanceSystemFaultFault", Name="SystemFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(BusinessFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/GetCardBalanceBusinessFaultFault", Name="BusinessFault", Namespace="http://schema.lorlavel.com/3.5")]
        CardResponse GetCardBalance(string deviceAccessKey, string storeCode, string deviceCode, CardBalanceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/GetCardBalance", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/GetCardBalanceResponse")]
        System.Threading.Tasks.Task<CardResponse> GetCardBalanceAsync(string deviceAccessKey, string storeCode, string deviceCode, CardBalanceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/CardCredit", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/CardCreditResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SecurityFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardCreditSecurityFaultFault", Name="SecurityFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(RedirectFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardCreditRedirectFaultFault", Name="RedirectFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(SystemFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardCreditSystemFaultFault", Name="SystemFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(BusinessFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardCreditBusinessFaultFault", Name="BusinessFault", Namespace="http://schema.lorlavel.com/3.5")]
        CardResponse CardCredit(string deviceAccessKey, string storeCode, string deviceCode, CardCreditRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/CardCredit", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/CardCreditResponse")]
        System.Threading.Tasks.Task<CardResponse> CardCreditAsync(string deviceAccessKey, string storeCode, string deviceCode, CardCreditRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/CardRedeem", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/CardRedeemResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SecurityFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardRedeemSecurityFaultFault", Name="SecurityFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(RedirectFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardRedeemRedirectFaultFault", Name="RedirectFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(SystemFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardRedeemSystemFaultFault", Name="SystemFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(BusinessFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardRedeemBusinessFaultFault", Name="BusinessFault", Namespace="http://schema.lorlavel.com/3.5")]
        CardResponse CardRedeem(string deviceAccessKey, string storeCode, string deviceCode, CardRedeemRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/CardRedeem", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/CardRedeemResponse")]
        System.Threading.Tasks.Task<CardResponse> CardRedeemAsync(string deviceAccessKey, string storeCode, string deviceCode, CardRedeemRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/CardDebit", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/CardDebitResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SecurityFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardDebitSecurityFaultFault", Name="SecurityFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(RedirectFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardDebitRedirectFaultFault", Name="RedirectFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(SystemFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardDebitSystemFaultFault", Name="SystemFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(BusinessFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardDebitBusinessFaultFault", Name="BusinessFault", Namespace="http://schema.lorlavel.com/3.5")]
        CardResponse CardDebit(string deviceAccessKey, string storeCode, string deviceCode, CardDebitRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/CardDebit", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/CardDebitResponse")]
        System.Threading.Tasks.Task<CardResponse> CardDebitAsync(string deviceAccessKey, string storeCode, string deviceCode, CardDebitRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/CardRefund", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/CardRefundResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SecurityFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardRefundSecurityFaultFault", Name="SecurityFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(RedirectFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardRefundRedirectFaultFault", Name="RedirectFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(SystemFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardRefundSystemFaultFault", Name="SystemFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(BusinessFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardRefundBusinessFaultFault", Name="BusinessFault", Namespace="http://schema.lorlavel.com/3.5")]
        CardResponse CardRefund(string deviceAccessKey, string storeCode, string deviceCode, CardRefundRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/CardRefund", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/CardRefundResponse")]
        System.Threading.Tasks.Task<CardResponse> CardRefundAsync(string deviceAccessKey, string storeCode, string deviceCode, CardRefundRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/CardAuthorize", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/CardAuthorizeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SecurityFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardAuthorizeSecurityFaultFault", Name="SecurityFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(RedirectFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardAuthorizeRedirectFaultFault", Name="RedirectFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(SystemFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardAuthorizeSystemFaultFault", Name="SystemFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(BusinessFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardAuthorizeBusinessFaultFault", Name="BusinessFault", Namespace="http://schema.lorlavel.com/3.5")]
        CardResponse CardAuthorize(string deviceAccessKey, string storeCode, string deviceCode, CardAuthorizeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/CardAuthorize", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/CardAuthorizeResponse")]
        System.Threading.Tasks.Task<CardResponse> CardAuthorizeAsync(string deviceAccessKey, string storeCode, string deviceCode, CardAuthorizeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/CardRelease", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/CardReleaseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SecurityFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardReleaseSecurityFaultFault", Name="SecurityFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(RedirectFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardReleaseRedirectFaultFault", Name="RedirectFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(SystemFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardReleaseSystemFaultFault", Name="SystemFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(BusinessFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardReleaseBusinessFaultFault", Name="BusinessFault", Namespace="http://schema.lorlavel.com/3.5")]
        CardResponse CardRelease(string deviceAccessKey, string storeCode, string deviceCode, CardReleaseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/CardRelease", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/CardReleaseResponse")]
        System.Threading.Tasks.Task<CardResponse> CardReleaseAsync(string deviceAccessKey, string storeCode, string deviceCode, CardReleaseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/CardCapture", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/CardCaptureResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SecurityFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardCaptureSecurityFaultFault", Name="SecurityFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(RedirectFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardCaptureRedirectFaultFault", Name="RedirectFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(SystemFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardCaptureSystemFaultFault", Name="SystemFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(BusinessFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/CardCaptureBusinessFaultFault", Name="BusinessFault", Namespace="http://schema.lorlavel.com/3.5")]
        CardResponse CardCapture(string deviceAccessKey, string storeCode, string deviceCode, CardCaptureRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/CardCapture", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/CardCaptureResponse")]
        System.Threading.Tasks.Task<CardResponse> CardCaptureAsync(string deviceAccessKey, string storeCode, string deviceCode, CardCaptureRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/GiftCardActivate", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/GiftCardActivateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SecurityFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/GiftCardActivateSecurityFaultFault", Name="SecurityFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(RedirectFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/GiftCardActivateRedirectFaultFault", Name="RedirectFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(SystemFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/GiftCardActivateSystemFaultFault", Name="SystemFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(BusinessFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/GiftCardActivateBusinessFaultFault", Name="BusinessFault", Namespace="http://schema.lorlavel.com/3.5")]
        CardResponse GiftCardActivate(string deviceAccessKey, string storeCode, string deviceCode, GiftCardActivateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/GiftCardActivate", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/GiftCardActivateResponse")]
        System.Threading.Tasks.Task<CardResponse> GiftCardActivateAsync(string deviceAccessKey, string storeCode, string deviceCode, GiftCardActivateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/EGiftActivate", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/EGiftActivateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SecurityFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/EGiftActivateSecurityFaultFault", Name="SecurityFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(RedirectFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/EGiftActivateRedirectFaultFault", Name="RedirectFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(SystemFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/EGiftActivateSystemFaultFault", Name="SystemFault", Namespace="http://schema.lorlavel.com/3.5")]
        [System.ServiceModel.FaultContractAttribute(typeof(BusinessFault), Action="http://service.lorlavel.com/3.5/PaymentEngine/EGiftActivateBusinessFaultFault", Name="BusinessFault", Namespace="http://schema.lorlavel.com/3.5")]
        GiftNumberCardResponse EGiftActivate(string deviceAccessKey, string storeCode, string deviceCode, EGiftActivateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.lorlavel.com/3.5/PaymentEngine/EGiftActivate", ReplyAction="http://service.lorlavel.com/3.5/PaymentEngine/EGiftActivateResponse")]
        System.Threading.Tasks.Task<GiftNumberCardResponse> EGiftActivateAsync(string deviceAccessKey, string storeCode, string deviceCode, EGiftActivateRequest request);
    }
}

#pragma warning restore 1591
