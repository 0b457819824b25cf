namespace elsaRa.Mobile.Core.MobileWorkingService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using elsaRa.Mobile.CommonData.Models;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ElsaRaWebServiceSoap", Namespace="http://elsara.com/webservices/elsaramobile/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(KeyedModelBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ElsaRaTranResultBase))]
    public class ElsaRaWebService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LogonOperationCompleted;
        
        private System.Threading.SendOrPostCallback LogoffOperationCompleted;
        
        private System.Threading.SendOrPostCallback AllowLandscapeLoginOperationCompleted;
        
        private System.Threading.SendOrPostCallback DoElsaRaTransactionOperationCompleted;
        
        private System.Threading.SendOrPostCallback DoElsaRaWriteTransactionOperationCompleted;
        
        private System.Threading.SendOrPostCallback DoElsaRaJSONTransactionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllDefectsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLinkedURLsOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsAvailableOperationCompleted;
        
        private System.Threading.SendOrPostCallback PushMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback PushMessageItemsOperationCompleted;
        
        private System.Threading.SendOrPostCallback PushMessageReassignmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback GPSLogOperationCompleted;
        
        private System.Threading.SendOrPostCallback PingOperationCompleted;
        
        private System.Threading.SendOrPostCallback WSBreakOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetServerDateTimeOperationCompleted;
        
        private System.Threading.SendOrPostCallback RunWebServiceDiagnosticsOperationCompleted;
        
        /// <remarks/>
        public ElsaRaWebService() {
            this.Url = "http://localhost/elsaRaMobileTouch/ElsaRaWebService.asmx";
        }
        
        /// <remarks/>
        public event LogonCompletedEventHandler LogonCompleted;
        
        /// <remarks/>
        public event LogoffCompletedEventHandler LogoffCompleted;
        
        /// <remarks/>
        public event AllowLandscapeLoginCompletedEventHandler AllowLandscapeLoginCompleted;
        
        /// <remarks/>
        public event DoElsaRaTransactionCompletedEventHandler DoElsaRaTransactionCompleted;
        
        /// <remarks/>
        public event DoElsaRaWriteTransactionCompletedEventHandler DoElsaRaWriteTransactionCompleted;
        
        /// <remarks/>
        public event DoElsaRaJSONTransactionCompletedEventHandler DoElsaRaJSONTransactionCompleted;
        
        /// <remarks/>
        public event GetAllDefectsCompletedEventHandler GetAllDefectsCompleted;
        
        /// <remarks/>
        public event GetLinkedURLsCompletedEventHandler GetLinkedURLsCompleted;
        
        /// <remarks/>
        public event IsAvailableCompletedEventHandler IsAvailableCompleted;
        
        /// <remarks/>
        public event PushMessageCompletedEventHandler PushMessageCompleted;
        
        /// <remarks/>
        public event PushMessageItemsCompletedEventHandler PushMessageItemsCompleted;
        
        /// <remarks/>
        public event PushMessageReassignmentCompletedEventHandler PushMessageReassignmentCompleted;
        
        /// <remarks/>
        public event GPSLogCompletedEventHandler GPSLogCompleted;
        
        /// <remarks/>
        public event PingCompletedEventHandler PingCompleted;
        
        /// <remarks/>
        public event WSBreakCompletedEventHandler WSBreakCompleted;
        
        /// <remarks/>
        public event GetServerDateTimeCompletedEventHandler GetServerDateTimeCompleted;
        
        /// <remarks/>
        public event RunWebServiceDiagnosticsCompletedEventHandler RunWebServiceDiagnosticsCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/Logon", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ElsaRaLogonResult Logon(string userName, string password, string deviceId, string depot, string versionNumber, string ipAddress, bool hashed) {
            object[] results = this.Invoke("Logon", new object[] {
                        userName,
                        password,
                        deviceId,
                        depot,
                        versionNumber,
                        ipAddress,
                        hashed});
            return ((ElsaRaLogonResult)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLogon(string userName, string password, string deviceId, string depot, string versionNumber, string ipAddress, bool hashed, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Logon", new object[] {
                        userName,
                        password,
                        deviceId,
                        depot,
                        versionNumber,
                        ipAddress,
                        hashed}, callback, asyncState);
        }
        
        /// <remarks/>
        public ElsaRaLogonResult EndLogon(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ElsaRaLogonResult)(results[0]));
        }
        
        /// <remarks/>
        public void LogonAsync(string userName, string password, string deviceId, string depot, string versionNumber, string ipAddress, bool hashed) {
            this.LogonAsync(userName, password, deviceId, depot, versionNumber, ipAddress, hashed, null);
        }
        
        /// <remarks/>
        public void LogonAsync(string userName, string password, string deviceId, string depot, string versionNumber, string ipAddress, bool hashed, object userState) {
            if ((this.LogonOperationCompleted == null)) {
                this.LogonOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLogonOperationCompleted);
            }
            this.InvokeAsync("Logon", new object[] {
                        userName,
                        password,
                        deviceId,
                        depot,
                        versionNumber,
                        ipAddress,
                        hashed}, this.LogonOperationCompleted, userState);
        }
        
        private void OnLogonOperationCompleted(object arg) {
            if ((this.LogonCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LogonCompleted(this, new LogonCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/Logoff", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ElsaRaLogonResult Logoff(string sessionID) {
            object[] results = this.Invoke("Logoff", new object[] {
                        sessionID});
            return ((ElsaRaLogonResult)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLogoff(string sessionID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Logoff", new object[] {
                        sessionID}, callback, asyncState);
        }
        
        /// <remarks/>
        public ElsaRaLogonResult EndLogoff(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ElsaRaLogonResult)(results[0]));
        }
        
        /// <remarks/>
        public void LogoffAsync(string sessionID) {
            this.LogoffAsync(sessionID, null);
        }
        
        /// <remarks/>
        public void LogoffAsync(string sessionID, object userState) {
            if ((this.LogoffOperationCompleted == null)) {
                this.LogoffOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLogoffOperationCompleted);
            }
            this.InvokeAsync("Logoff", new object[] {
                        sessionID}, this.LogoffOperationCompleted, userState);
        }
        
        private void OnLogoffOperationCompleted(object arg) {
            if ((this.LogoffCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LogoffCompleted(this, new LogoffCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/AllowLandscapeLogin", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool AllowLandscapeLogin() {
            object[] results = this.Invoke("AllowLandscapeLogin", new object[0]);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAllowLandscapeLogin(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AllowLandscapeLogin", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndAllowLandscapeLogin(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void AllowLandscapeLoginAsync() {
            this.AllowLandscapeLoginAsync(null);
        }
        
        /// <remarks/>
        public void AllowLandscapeLoginAsync(object userState) {
            if ((this.AllowLandscapeLoginOperationCompleted == null)) {
                this.AllowLandscapeLoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAllowLandscapeLoginOperationCompleted);
            }
            this.InvokeAsync("AllowLandscapeLogin", new object[0], this.AllowLandscapeLoginOperationCompleted, userState);
        }
        
        private void OnAllowLandscapeLoginOperationCompleted(object arg) {
            if ((this.AllowLandscapeLoginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AllowLandscapeLoginCompleted(this, new AllowLandscapeLoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/DoElsaRaTransaction", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ElsaRaTranResult DoElsaRaTransaction(ElsaRaTran tran, string sessionID) {
            object[] results = this.Invoke("DoElsaRaTransaction", new object[] {
                        tran,
                        sessionID});
            return ((ElsaRaTranResult)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDoElsaRaTransaction(ElsaRaTran tran, string sessionID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DoElsaRaTransaction", new object[] {
                        tran,
                        sessionID}, callback, asyncState);
        }
        
        /// <remarks/>
        public ElsaRaTranResult EndDoElsaRaTransaction(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ElsaRaTranResult)(results[0]));
        }
        
        /// <remarks/>
        public void DoElsaRaTransactionAsync(ElsaRaTran tran, string sessionID) {
            this.DoElsaRaTransactionAsync(tran, sessionID, null);
        }
        
        /// <remarks/>
        public void DoElsaRaTransactionAsync(ElsaRaTran tran, string sessionID, object userState) {
            if ((this.DoElsaRaTransactionOperationCompleted == null)) {
                this.DoElsaRaTransactionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDoElsaRaTransactionOperationCompleted);
            }
            this.InvokeAsync("DoElsaRaTransaction", new object[] {
                        tran,
                        sessionID}, this.DoElsaRaTransactionOperationCompleted, userState);
        }
        
        private void OnDoElsaRaTransactionOperationCompleted(object arg) {
            if ((this.DoElsaRaTransactionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DoElsaRaTransactionCompleted(this, new DoElsaRaTransactionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/DoElsaRaWriteTransaction", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ElsaRaTranResultWrite DoElsaRaWriteTransaction(ElsaRaTran tran, string sessionID) {
            object[] results = this.Invoke("DoElsaRaWriteTransaction", new object[] {
                        tran,
                        sessionID});
            return ((ElsaRaTranResultWrite)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDoElsaRaWriteTransaction(ElsaRaTran tran, string sessionID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DoElsaRaWriteTransaction", new object[] {
                        tran,
                        sessionID}, callback, asyncState);
        }
        
        /// <remarks/>
        public ElsaRaTranResultWrite EndDoElsaRaWriteTransaction(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ElsaRaTranResultWrite)(results[0]));
        }
        
        /// <remarks/>
        public void DoElsaRaWriteTransactionAsync(ElsaRaTran tran, string sessionID) {
            this.DoElsaRaWriteTransactionAsync(tran, sessionID, null);
        }
        
        /// <remarks/>
        public void DoElsaRaWriteTransactionAsync(ElsaRaTran tran, string sessionID, object userState) {
            if ((this.DoElsaRaWriteTransactionOperationCompleted == null)) {
                this.DoElsaRaWriteTransactionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDoElsaRaWriteTransactionOperationCompleted);
            }
            this.InvokeAsync("DoElsaRaWriteTransaction", new object[] {
                        tran,
                        sessionID}, this.DoElsaRaWriteTransactionOperationCompleted, userState);
        }
        
        private void OnDoElsaRaWriteTransactionOperationCompleted(object arg) {
            if ((this.DoElsaRaWriteTransactionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DoElsaRaWriteTransactionCompleted(this, new DoElsaRaWriteTransactionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/DoElsaRaJSONTransaction", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string DoElsaRaJSONTransaction(int type, string inputJSON, string sessionId) {
            object[] results = this.Invoke("DoElsaRaJSONTransaction", new object[] {
                        type,
                        inputJSON,
                        sessionId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDoElsaRaJSONTransaction(int type, string inputJSON, string sessionId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DoElsaRaJSONTransaction", new object[] {
                        type,
                        inputJSON,
                        sessionId}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndDoElsaRaJSONTransaction(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void DoElsaRaJSONTransactionAsync(int type, string inputJSON, string sessionId) {
            this.DoElsaRaJSONTransactionAsync(type, inputJSON, sessionId, null);
        }
        
        /// <remarks/>
        public void DoElsaRaJSONTransactionAsync(int type, string inputJSON, string sessionId, object userState) {
            if ((this.DoElsaRaJSONTransactionOperationCompleted == null)) {
                this.DoElsaRaJSONTransactionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDoElsaRaJSONTransactionOperationCompleted);
            }
            this.InvokeAsync("DoElsaRaJSONTransaction", new object[] {
                        type,
                        inputJSON,
                        sessionId}, this.DoElsaRaJSONTransactionOperationCompleted, userState);
        }
        
        private void OnDoElsaRaJSONTransactionOperationCompleted(object arg) {
            if ((this.DoElsaRaJSONTransactionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DoElsaRaJSONTransactionCompleted(this, new DoElsaRaJSONTransactionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/GetAllDefects", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ElsaRaTranResultDefects GetAllDefects(string sessionID) {
            object[] results = this.Invoke("GetAllDefects", new object[] {
                        sessionID});
            return ((ElsaRaTranResultDefects)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAllDefects(string sessionID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAllDefects", new object[] {
                        sessionID}, callback, asyncState);
        }
        
        /// <remarks/>
        public ElsaRaTranResultDefects EndGetAllDefects(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ElsaRaTranResultDefects)(results[0]));
        }
        
        /// <remarks/>
        public void GetAllDefectsAsync(string sessionID) {
            this.GetAllDefectsAsync(sessionID, null);
        }
        
        /// <remarks/>
        public void GetAllDefectsAsync(string sessionID, object userState) {
            if ((this.GetAllDefectsOperationCompleted == null)) {
                this.GetAllDefectsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllDefectsOperationCompleted);
            }
            this.InvokeAsync("GetAllDefects", new object[] {
                        sessionID}, this.GetAllDefectsOperationCompleted, userState);
        }
        
        private void OnGetAllDefectsOperationCompleted(object arg) {
            if ((this.GetAllDefectsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAllDefectsCompleted(this, new GetAllDefectsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/GetLinkedURLs", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ElsaRaTranResultLinkedURLs GetLinkedURLs(string sessionID) {
            object[] results = this.Invoke("GetLinkedURLs", new object[] {
                        sessionID});
            return ((ElsaRaTranResultLinkedURLs)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetLinkedURLs(string sessionID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLinkedURLs", new object[] {
                        sessionID}, callback, asyncState);
        }
        
        /// <remarks/>
        public ElsaRaTranResultLinkedURLs EndGetLinkedURLs(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ElsaRaTranResultLinkedURLs)(results[0]));
        }
        
        /// <remarks/>
        public void GetLinkedURLsAsync(string sessionID) {
            this.GetLinkedURLsAsync(sessionID, null);
        }
        
        /// <remarks/>
        public void GetLinkedURLsAsync(string sessionID, object userState) {
            if ((this.GetLinkedURLsOperationCompleted == null)) {
                this.GetLinkedURLsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetLinkedURLsOperationCompleted);
            }
            this.InvokeAsync("GetLinkedURLs", new object[] {
                        sessionID}, this.GetLinkedURLsOperationCompleted, userState);
        }
        
        private void OnGetLinkedURLsOperationCompleted(object arg) {
            if ((this.GetLinkedURLsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetLinkedURLsCompleted(this, new GetLinkedURLsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/IsAvailable", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ElsaRaWebServiceAvailEnum IsAvailable(string sessionID, string versionNumber, string ipAddress) {
            object[] results = this.Invoke("IsAvailable", new object[] {
                        sessionID,
                        versionNumber,
                        ipAddress});
            return ((ElsaRaWebServiceAvailEnum)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginIsAvailable(string sessionID, string versionNumber, string ipAddress, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("IsAvailable", new object[] {
                        sessionID,
                        versionNumber,
                        ipAddress}, callback, asyncState);
        }
        
        /// <remarks/>
        public ElsaRaWebServiceAvailEnum EndIsAvailable(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ElsaRaWebServiceAvailEnum)(results[0]));
        }
        
        /// <remarks/>
        public void IsAvailableAsync(string sessionID, string versionNumber, string ipAddress) {
            this.IsAvailableAsync(sessionID, versionNumber, ipAddress, null);
        }
        
        /// <remarks/>
        public void IsAvailableAsync(string sessionID, string versionNumber, string ipAddress, object userState) {
            if ((this.IsAvailableOperationCompleted == null)) {
                this.IsAvailableOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsAvailableOperationCompleted);
            }
            this.InvokeAsync("IsAvailable", new object[] {
                        sessionID,
                        versionNumber,
                        ipAddress}, this.IsAvailableOperationCompleted, userState);
        }
        
        private void OnIsAvailableOperationCompleted(object arg) {
            if ((this.IsAvailableCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsAvailableCompleted(this, new IsAvailableCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/PushMessage", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ElsaRaTranResult PushMessage(string sessionId, string from, string to, string description, string type, string target, int targetType, string depot, string parameters) {
            object[] results = this.Invoke("PushMessage", new object[] {
                        sessionId,
                        from,
                        to,
                        description,
                        type,
                        target,
                        targetType,
                        depot,
                        parameters});
            return ((ElsaRaTranResult)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginPushMessage(string sessionId, string from, string to, string description, string type, string target, int targetType, string depot, string parameters, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PushMessage", new object[] {
                        sessionId,
                        from,
                        to,
                        description,
                        type,
                        target,
                        targetType,
                        depot,
                        parameters}, callback, asyncState);
        }
        
        /// <remarks/>
        public ElsaRaTranResult EndPushMessage(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ElsaRaTranResult)(results[0]));
        }
        
        /// <remarks/>
        public void PushMessageAsync(string sessionId, string from, string to, string description, string type, string target, int targetType, string depot, string parameters) {
            this.PushMessageAsync(sessionId, from, to, description, type, target, targetType, depot, parameters, null);
        }
        
        /// <remarks/>
        public void PushMessageAsync(string sessionId, string from, string to, string description, string type, string target, int targetType, string depot, string parameters, object userState) {
            if ((this.PushMessageOperationCompleted == null)) {
                this.PushMessageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPushMessageOperationCompleted);
            }
            this.InvokeAsync("PushMessage", new object[] {
                        sessionId,
                        from,
                        to,
                        description,
                        type,
                        target,
                        targetType,
                        depot,
                        parameters}, this.PushMessageOperationCompleted, userState);
        }
        
        private void OnPushMessageOperationCompleted(object arg) {
            if ((this.PushMessageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PushMessageCompleted(this, new PushMessageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/PushMessageItems", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ElsaRaTranResult PushMessageItems(string sessionId, string from, string to, string description, string type, string target, int targetType, string depot, string parameters, PushMessageItem[] items) {
            object[] results = this.Invoke("PushMessageItems", new object[] {
                        sessionId,
                        from,
                        to,
                        description,
                        type,
                        target,
                        targetType,
                        depot,
                        parameters,
                        items});
            return ((ElsaRaTranResult)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginPushMessageItems(string sessionId, string from, string to, string description, string type, string target, int targetType, string depot, string parameters, PushMessageItem[] items, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PushMessageItems", new object[] {
                        sessionId,
                        from,
                        to,
                        description,
                        type,
                        target,
                        targetType,
                        depot,
                        parameters,
                        items}, callback, asyncState);
        }
        
        /// <remarks/>
        public ElsaRaTranResult EndPushMessageItems(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ElsaRaTranResult)(results[0]));
        }
        
        /// <remarks/>
        public void PushMessageItemsAsync(string sessionId, string from, string to, string description, string type, string target, int targetType, string depot, string parameters, PushMessageItem[] items) {
            this.PushMessageItemsAsync(sessionId, from, to, description, type, target, targetType, depot, parameters, items, null);
        }
        
        /// <remarks/>
        public void PushMessageItemsAsync(string sessionId, string from, string to, string description, string type, string target, int targetType, string depot, string parameters, PushMessageItem[] items, object userState) {
            if ((this.PushMessageItemsOperationCompleted == null)) {
                this.PushMessageItemsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPushMessageItemsOperationCompleted);
            }
            this.InvokeAsync("PushMessageItems", new object[] {
                        sessionId,
                        from,
                        to,
                        description,
                        type,
                        target,
                        targetType,
                        depot,
                        parameters,
                        items}, this.PushMessageItemsOperationCompleted, userState);
        }
        
        private void OnPushMessageItemsOperationCompleted(object arg) {
            if ((this.PushMessageItemsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PushMessageItemsCompleted(this, new PushMessageItemsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/PushMessageReassignment", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ElsaRaTranResult PushMessageReassignment(string oldPushMessageRecId, string from, string to) {
            object[] results = this.Invoke("PushMessageReassignment", new object[] {
                        oldPushMessageRecId,
                        from,
                        to});
            return ((ElsaRaTranResult)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginPushMessageReassignment(string oldPushMessageRecId, string from, string to, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PushMessageReassignment", new object[] {
                        oldPushMessageRecId,
                        from,
                        to}, callback, asyncState);
        }
        
        /// <remarks/>
        public ElsaRaTranResult EndPushMessageReassignment(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ElsaRaTranResult)(results[0]));
        }
        
        /// <remarks/>
        public void PushMessageReassignmentAsync(string oldPushMessageRecId, string from, string to) {
            this.PushMessageReassignmentAsync(oldPushMessageRecId, from, to, null);
        }
        
        /// <remarks/>
        public void PushMessageReassignmentAsync(string oldPushMessageRecId, string from, string to, object userState) {
            if ((this.PushMessageReassignmentOperationCompleted == null)) {
                this.PushMessageReassignmentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPushMessageReassignmentOperationCompleted);
            }
            this.InvokeAsync("PushMessageReassignment", new object[] {
                        oldPushMessageRecId,
                        from,
                        to}, this.PushMessageReassignmentOperationCompleted, userState);
        }
        
        private void OnPushMessageReassignmentOperationCompleted(object arg) {
            if ((this.PushMessageReassignmentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PushMessageReassignmentCompleted(this, new PushMessageReassignmentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/GPSLog", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GPSLog(System.Guid sessionId, double lat, double lon) {
            this.Invoke("GPSLog", new object[] {
                        sessionId,
                        lat,
                        lon});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGPSLog(System.Guid sessionId, double lat, double lon, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GPSLog", new object[] {
                        sessionId,
                        lat,
                        lon}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndGPSLog(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void GPSLogAsync(System.Guid sessionId, double lat, double lon) {
            this.GPSLogAsync(sessionId, lat, lon, null);
        }
        
        /// <remarks/>
        public void GPSLogAsync(System.Guid sessionId, double lat, double lon, object userState) {
            if ((this.GPSLogOperationCompleted == null)) {
                this.GPSLogOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGPSLogOperationCompleted);
            }
            this.InvokeAsync("GPSLog", new object[] {
                        sessionId,
                        lat,
                        lon}, this.GPSLogOperationCompleted, userState);
        }
        
        private void OnGPSLogOperationCompleted(object arg) {
            if ((this.GPSLogCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GPSLogCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/Ping", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Ping() {
            object[] results = this.Invoke("Ping", new object[0]);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginPing(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Ping", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndPing(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void PingAsync() {
            this.PingAsync(null);
        }
        
        /// <remarks/>
        public void PingAsync(object userState) {
            if ((this.PingOperationCompleted == null)) {
                this.PingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPingOperationCompleted);
            }
            this.InvokeAsync("Ping", new object[0], this.PingOperationCompleted, userState);
        }
        
        private void OnPingOperationCompleted(object arg) {
            if ((this.PingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PingCompleted(this, new PingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/WSBreak", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void WSBreak() {
            this.Invoke("WSBreak", new object[0]);
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginWSBreak(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("WSBreak", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public void EndWSBreak(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void WSBreakAsync() {
            this.WSBreakAsync(null);
        }
        
        /// <remarks/>
        public void WSBreakAsync(object userState) {
            if ((this.WSBreakOperationCompleted == null)) {
                this.WSBreakOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWSBreakOperationCompleted);
            }
            this.InvokeAsync("WSBreak", new object[0], this.WSBreakOperationCompleted, userState);
        }
        
        private void OnWSBreakOperationCompleted(object arg) {
            if ((this.WSBreakCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.WSBreakCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/GetServerDateTime", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.DateTime GetServerDateTime() {
            object[] results = this.Invoke("GetServerDateTime", new object[0]);
            return ((System.DateTime)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetServerDateTime(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetServerDateTime", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public System.DateTime EndGetServerDateTime(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.DateTime)(results[0]));
        }
        
        /// <remarks/>
        public void GetServerDateTimeAsync() {
            this.GetServerDateTimeAsync(null);
        }
        
        /// <remarks/>
        public void GetServerDateTimeAsync(object userState) {
            if ((this.GetServerDateTimeOperationCompleted == null)) {
                this.GetServerDateTimeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServerDateTimeOperationCompleted);
            }
            this.InvokeAsync("GetServerDateTime", new object[0], this.GetServerDateTimeOperationCompleted, userState);
        }
        
        private void OnGetServerDateTimeOperationCompleted(object arg) {
            if ((this.GetServerDateTimeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetServerDateTimeCompleted(this, new GetServerDateTimeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://elsara.com/webservices/elsaramobile/RunWebServiceDiagnostics", RequestNamespace="http://elsara.com/webservices/elsaramobile/", ResponseNamespace="http://elsara.com/webservices/elsaramobile/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RunWebServiceDiagnostics() {
            object[] results = this.Invoke("RunWebServiceDiagnostics", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginRunWebServiceDiagnostics(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RunWebServiceDiagnostics", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public string EndRunWebServiceDiagnostics(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void RunWebServiceDiagnosticsAsync() {
            this.RunWebServiceDiagnosticsAsync(null);
        }
        
        /// <remarks/>
        public void RunWebServiceDiagnosticsAsync(object userState) {
            if ((this.RunWebServiceDiagnosticsOperationCompleted == null)) {
                this.RunWebServiceDiagnosticsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRunWebServiceDiagnosticsOperationCompleted);
            }
            this.InvokeAsync("RunWebServiceDiagnostics", new object[0], this.RunWebServiceDiagnosticsOperationCompleted, userState);
        }
        
        private void OnRunWebServiceDiagnosticsOperationCompleted(object arg) {
            if ((this.RunWebServiceDiagnosticsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RunWebServiceDiagnosticsCompleted(this, new RunWebServiceDiagnosticsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
