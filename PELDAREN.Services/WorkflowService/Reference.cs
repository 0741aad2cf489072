namespace PELDAREN.Services.WorkflowService {
    using System.Runtime.Serialization;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class StartWorkflowRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="StartWorkflow", Namespace="http://tempuri.org/", Order=0)]
        public PELDAREN.Services.WorkflowService.StartWorkflowRequestBody Body;
        
        public StartWorkflowRequest() {
        }
        
        public StartWorkflowRequest(PELDAREN.Services.WorkflowService.StartWorkflowRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class StartWorkflowRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string p_wf_name;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string p_id_trx_license;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string p_originator;
        
        public StartWorkflowRequestBody() {
        }
        
        public StartWorkflowRequestBody(string p_wf_name, string p_id_trx_license, string p_originator) {
            this.p_wf_name = p_wf_name;
            this.p_id_trx_license = p_id_trx_license;
            this.p_originator = p_originator;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class StartWorkflowResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="StartWorkflowResponse", Namespace="http://tempuri.org/", Order=0)]
        public PELDAREN.Services.WorkflowService.StartWorkflowResponseBody Body;
        
        public StartWorkflowResponse() {
        }
        
        public StartWorkflowResponse(PELDAREN.Services.WorkflowService.StartWorkflowResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WorkflowService.PELDAREN_V2Soap")]
    public interface PELDAREN_V2Soap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/StartWorkflow", ReplyAction="*")]
        PELDAREN.Services.WorkflowService.StartWorkflowResponse StartWorkflow(PELDAREN.Services.WorkflowService.StartWorkflowRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/StartWorkflow", ReplyAction="*")]
        System.Threading.Tasks.Task<PELDAREN.Services.WorkflowService.StartWorkflowResponse> StartWorkflowAsync(PELDAREN.Services.WorkflowService.StartWorkflowRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DoAction", ReplyAction="*")]
        PELDAREN.Services.WorkflowService.DoActionResponse DoAction(PELDAREN.Services.WorkflowService.DoActionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DoAction", ReplyAction="*")]
        System.Threading.Tasks.Task<PELDAREN.Services.WorkflowService.DoActionResponse> DoActionAsync(PELDAREN.Services.WorkflowService.DoActionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendEmail", ReplyAction="*")]
        PELDAREN.Services.WorkflowService.SendEmailResponse SendEmail(PELDAREN.Services.WorkflowService.SendEmailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendEmail", ReplyAction="*")]
        System.Threading.Tasks.Task<PELDAREN.Services.WorkflowService.SendEmailResponse> SendEmailAsync(PELDAREN.Services.WorkflowService.SendEmailRequest request);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DoActionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DoAction", Namespace="http://tempuri.org/", Order=0)]
        public PELDAREN.Services.WorkflowService.DoActionRequestBody Body;
        
        public DoActionRequest() {
        }
        
        public DoActionRequest(PELDAREN.Services.WorkflowService.DoActionRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DoActionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DoActionResponse", Namespace="http://tempuri.org/", Order=0)]
        public PELDAREN.Services.WorkflowService.DoActionResponseBody Body;
        
        public DoActionResponse() {
        }
        
        public DoActionResponse(PELDAREN.Services.WorkflowService.DoActionResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class DoActionResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string DoActionResult;
        
        public DoActionResponseBody() {
        }
        
        public DoActionResponseBody(string DoActionResult) {
            this.DoActionResult = DoActionResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendEmailResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendEmailResponse", Namespace="http://tempuri.org/", Order=0)]
        public PELDAREN.Services.WorkflowService.SendEmailResponseBody Body;
        
        public SendEmailResponse() {
        }
        
        public SendEmailResponse(PELDAREN.Services.WorkflowService.SendEmailResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class PELDAREN_V2SoapClient : System.ServiceModel.ClientBase<PELDAREN.Services.WorkflowService.PELDAREN_V2Soap>, PELDAREN.Services.WorkflowService.PELDAREN_V2Soap {
        
        public PELDAREN_V2SoapClient() {
        }
        
        public PELDAREN_V2SoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PELDAREN_V2SoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PELDAREN_V2SoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PELDAREN_V2SoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PELDAREN.Services.WorkflowService.StartWorkflowResponse PELDAREN.Services.WorkflowService.PELDAREN_V2Soap.StartWorkflow(PELDAREN.Services.WorkflowService.StartWorkflowRequest request) {
            return base.Channel.StartWorkflow(request);
        }
        
        public string StartWorkflow(string p_wf_name, string p_id_trx_license, string p_originator) {
            PELDAREN.Services.WorkflowService.StartWorkflowRequest inValue = new PELDAREN.Services.WorkflowService.StartWorkflowRequest();
            inValue.Body = new PELDAREN.Services.WorkflowService.StartWorkflowRequestBody();
            inValue.Body.p_wf_name = p_wf_name;
            inValue.Body.p_id_trx_license = p_id_trx_license;
            inValue.Body.p_originator = p_originator;
            PELDAREN.Services.WorkflowService.StartWorkflowResponse retVal = ((PELDAREN.Services.WorkflowService.PELDAREN_V2Soap)(this)).StartWorkflow(inValue);
            return retVal.Body.StartWorkflowResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PELDAREN.Services.WorkflowService.StartWorkflowResponse> PELDAREN.Services.WorkflowService.PELDAREN_V2Soap.StartWorkflowAsync(PELDAREN.Services.WorkflowService.StartWorkflowRequest request) {
            return base.Channel.StartWorkflowAsync(request);
        }
        
        public System.Threading.Tasks.Task<PELDAREN.Services.WorkflowService.StartWorkflowResponse> StartWorkflowAsync(string p_wf_name, string p_id_trx_license, string p_originator) {
            PELDAREN.Services.WorkflowService.StartWorkflowRequest inValue = new PELDAREN.Services.WorkflowService.StartWorkflowRequest();
            inValue.Body = new PELDAREN.Services.WorkflowService.StartWorkflowRequestBody();
            inValue.Body.p_wf_name = p_wf_name;
            inValue.Body.p_id_trx_license = p_id_trx_license;
            inValue.Body.p_originator = p_originator;
            return ((PELDAREN.Services.WorkflowService.PELDAREN_V2Soap)(this)).StartWorkflowAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PELDAREN.Services.WorkflowService.DoActionResponse PELDAREN.Services.WorkflowService.PELDAREN_V2Soap.DoAction(PELDAREN.Services.WorkflowService.DoActionRequest request) {
            return base.Channel.DoAction(request);
        }
        
        public string DoAction(string action_code, string sn, string loginname) {
            PELDAREN.Services.WorkflowService.DoActionRequest inValue = new PELDAREN.Services.WorkflowService.DoActionRequest();
            inValue.Body = new PELDAREN.Services.WorkflowService.DoActionRequestBody();
            inValue.Body.action_code = action_code;
            inValue.Body.sn = sn;
            inValue.Body.loginname = loginname;
            PELDAREN.Services.WorkflowService.DoActionResponse retVal = ((PELDAREN.Services.WorkflowService.PELDAREN_V2Soap)(this)).DoAction(inValue);
            return retVal.Body.DoActionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PELDAREN.Services.WorkflowService.DoActionResponse> PELDAREN.Services.WorkflowService.PELDAREN_V2Soap.DoActionAsync(PELDAREN.Services.WorkflowService.DoActionRequest request) {
            return base.Channel.DoActionAsync(request);
        }
        
        public System.Threading.Tasks.Task<PELDAREN.Services.WorkflowService.DoActionResponse> DoActionAsync(string action_code, string sn, string loginname) {
            PELDAREN.Services.WorkflowService.DoActionRequest inValue = new PELDAREN.Services.WorkflowService.DoActionRequest();
            inValue.Body = new PELDAREN.Services.WorkflowService.DoActionRequestBody();
            inValue.Body.action_code = action_code;
            inValue.Body.sn = sn;
            inValue.Body.loginname = loginname;
            return ((PELDAREN.Services.WorkflowService.PELDAREN_V2Soap)(this)).DoActionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PELDAREN.Services.WorkflowService.SendEmailResponse PELDAREN.Services.WorkflowService.PELDAREN_V2Soap.SendEmail(PELDAREN.Services.WorkflowService.SendEmailRequest request) {
            return base.Channel.SendEmail(request);
        }
        
        public void SendEmail(string from, string to, string cc, string subject, string content) {
            PELDAREN.Services.WorkflowService.SendEmailRequest inValue = new PELDAREN.Services.WorkflowService.SendEmailRequest();
            inValue.Body = new PELDAREN.Services.WorkflowService.SendEmailRequestBody();
            inValue.Body.from = from;
            inValue.Body.to = to;
            inValue.Body.cc = cc;
            inValue.Body.subject = subject;
            inValue.Body.content = content;
            PELDAREN.Services.WorkflowService.SendEmailResponse retVal = ((PELDAREN.Services.WorkflowService.PELDAREN_V2Soap)(this)).SendEmail(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PELDAREN.Services.WorkflowService.SendEmailResponse> PELDAREN.Services.WorkflowService.PELDAREN_V2Soap.SendEmailAsync(PELDAREN.Services.WorkflowService.SendEmailRequest request) {
            return base.Channel.SendEmailAsync(request);
        }
        
        public System.Threading.Tasks.Task<PELDAREN.Services.WorkflowService.SendEmailResponse> SendEmailAsync(string from, string to, string cc, string subject, string content) {
            PELDAREN.Services.WorkflowService.SendEmailRequest inValue = new PELDAREN.Services.WorkflowService.SendEmailRequest();
            inValue.Body = new PELDAREN.Services.WorkflowService.SendEmailRequestBody();
            inValue.Body.from = from;
            inValue.Body.to = to;
            inValue.Body.cc = cc;
            inValue.Body.subject = subject;
            inValue.Body.content = content;
            return ((PELDAREN.Services.WorkflowService.PELDAREN_V2Soap)(this)).SendEmailAsync(inValue);
        }
    }
}
