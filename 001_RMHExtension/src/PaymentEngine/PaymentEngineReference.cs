#pragma warning disable 1591

namespace RMHExtension.PaymentEngine {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CardResponse", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class CardResponse : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal AvailableBalance { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal CurrentBalance { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CardRequestStatus Status { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TransactionCode { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GiftNumberCardResponse", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class GiftNumberCardResponse : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CardBalanceRequest", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class CardBalanceRequest : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CardNumber { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CardPin { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerUid { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Swiped { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenderCode { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CardCreditRequest", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class CardCreditRequest : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Amount { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CardNumber { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerUid { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReferenceNumber { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Swiped { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenderCode { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TransactionExternalId { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CardRedeemRequest", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class CardRedeemRequest : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Amount { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CardNumber { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CardPin { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CommandUid { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerUid { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReferenceNumber { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Swiped { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenderCode { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TransactionExternalId { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CardDebitRequest", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class CardDebitRequest : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CardRefundRequest", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class CardRefundRequest : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Amount { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReferenceNumber { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TransactionCode { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TransactionExternalId { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CardAuthorizeRequest", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class CardAuthorizeRequest : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Amount { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CardNumber { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CardPin { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerCode { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerUid { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Swiped { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenderCode { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TransactionExternalId { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CardReleaseRequest", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class CardReleaseRequest : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TransactionCode { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CardCaptureRequest", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class CardCaptureRequest : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Amount { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReferenceNumber { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TransactionCode { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TransactionExternalId { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GiftCardActivateRequest", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class GiftCardActivateRequest : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Amount { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CardNumber { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerCode { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EGiftActivateRequest", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class EGiftActivateRequest : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SecurityFault", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class SecurityFault : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RedirectFault", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class RedirectFault : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SystemFault", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class SystemFault : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BusinessFault", Namespace="http://schema.lorlavel.com/3.5")]
    public partial class BusinessFault : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class PaymentEngineClient : System.ServiceModel.ClientBase<RMHExtension.PaymentEngine.PaymentEngine>, RMHExtension.PaymentEngine.PaymentEngine {
        
        public PaymentEngineClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public RMHExtension.PaymentEngine.CardResponse GetCardBalance(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardBalanceRequest request) {
            return base.Channel.GetCardBalance(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public System.Threading.Tasks.Task<RMHExtension.PaymentEngine.CardResponse> GetCardBalanceAsync(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardBalanceRequest request) {
            return base.Channel.GetCardBalanceAsync(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public RMHExtension.PaymentEngine.CardResponse CardCredit(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardCreditRequest request) {
            return base.Channel.CardCredit(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public System.Threading.Tasks.Task<RMHExtension.PaymentEngine.CardResponse> CardCreditAsync(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardCreditRequest request) {
            return base.Channel.CardCreditAsync(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public RMHExtension.PaymentEngine.CardResponse CardRedeem(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardRedeemRequest request) {
            return base.Channel.CardRedeem(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public System.Threading.Tasks.Task<RMHExtension.PaymentEngine.CardResponse> CardRedeemAsync(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardRedeemRequest request) {
            return base.Channel.CardRedeemAsync(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public RMHExtension.PaymentEngine.CardResponse CardDebit(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardDebitRequest request) {
            return base.Channel.CardDebit(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public System.Threading.Tasks.Task<RMHExtension.PaymentEngine.CardResponse> CardDebitAsync(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardDebitRequest request) {
            return base.Channel.CardDebitAsync(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public RMHExtension.PaymentEngine.CardResponse CardRefund(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardRefundRequest request) {
            return base.Channel.CardRefund(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public System.Threading.Tasks.Task<RMHExtension.PaymentEngine.CardResponse> CardRefundAsync(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardRefundRequest request) {
            return base.Channel.CardRefundAsync(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public RMHExtension.PaymentEngine.CardResponse CardAuthorize(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardAuthorizeRequest request) {
            return base.Channel.CardAuthorize(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public System.Threading.Tasks.Task<RMHExtension.PaymentEngine.CardResponse> CardAuthorizeAsync(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardAuthorizeRequest request) {
            return base.Channel.CardAuthorizeAsync(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public RMHExtension.PaymentEngine.CardResponse CardRelease(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardReleaseRequest request) {
            return base.Channel.CardRelease(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public System.Threading.Tasks.Task<RMHExtension.PaymentEngine.CardResponse> CardReleaseAsync(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardReleaseRequest request) {
            return base.Channel.CardReleaseAsync(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public RMHExtension.PaymentEngine.CardResponse CardCapture(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardCaptureRequest request) {
            return base.Channel.CardCapture(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public System.Threading.Tasks.Task<RMHExtension.PaymentEngine.CardResponse> CardCaptureAsync(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.CardCaptureRequest request) {
            return base.Channel.CardCaptureAsync(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public RMHExtension.PaymentEngine.CardResponse GiftCardActivate(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.GiftCardActivateRequest request) {
            return base.Channel.GiftCardActivate(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public System.Threading.Tasks.Task<RMHExtension.PaymentEngine.CardResponse> GiftCardActivateAsync(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.GiftCardActivateRequest request) {
            return base.Channel.GiftCardActivateAsync(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public RMHExtension.PaymentEngine.GiftNumberCardResponse EGiftActivate(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.EGiftActivateRequest request) {
            return base.Channel.EGiftActivate(deviceAccessKey, storeCode, deviceCode, request);
        }
        
        public System.Threading.Tasks.Task<RMHExtension.PaymentEngine.GiftNumberCardResponse> EGiftActivateAsync(string deviceAccessKey, string storeCode, string deviceCode, RMHExtension.PaymentEngine.EGiftActivateRequest request) {
            return base.Channel.EGiftActivateAsync(deviceAccessKey, storeCode, deviceCode, request);
        }
    }
}

#pragma warning restore 1591
