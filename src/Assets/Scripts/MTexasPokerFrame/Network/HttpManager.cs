/*
 * Sends HTTP requests and hands back the response text or bytes. The synchronous GET and POST
 * methods block and return the body, or null when the response cannot be obtained. The
 * asynchronous GET, form POST and multipart upload store the request, the encoded body, the
 * caller's callback and an optional state object in an HttpManagerState. That object is passed
 * through onRequest (for bodies) and onResponse, which finishes by calling the callback with an
 * HttpManagerCallback holding either the response text or the exception. WebClient helpers upload
 * and download files, one of them through HttpCache, and downloaded bytes can be turned into a
 * Texture2D.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Collections.Specialized;
using UnityEngine;

namespace MTexasPokerFrame{
	public class HttpManager
	{
		  // post parameters 
		private const string contentType = "application/x-www-form-urlencoded";
		
		// used for posting file
		private const string boundary = "???????????????????????????7d930d1a850658";
		/// <summary>
		/// UploadFile puts this header and the boundary into the Content-Type, and
		/// GenerateUploadData separates the parts with the same boundary, so the two must stay in
		/// step.
		/// </summary>
		private const string fileContentType = "multipart/form-data; boundary=";
		
		public HttpManager ()
		{
		}
		
		
		/**
		 * http post url with parameters (synchronized)
		 ***/
		public static string PostDataToUrl(string url, NameValueCollection data){
			// get post body
			
			byte[] contentBytes = GetRequestBytes( data );
			
			// create post request to the given uri
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			if (request == null)
			{
				Console.WriteLine("cannot get request for " + url);
				return null;
			}
			
			// The body comes from GetRequestBytes, so a null or empty collection posts a
			// zero-length body.
			request.ContentType = contentType;
			request.Method = "POST";
			
			// write body stream into request
			Stream requestStream = request.GetRequestStream();
			// The whole body must be written and the stream closed before GetResponse is called.
			requestStream.Write(contentBytes, 0, contentBytes.Length);
			requestStream.Close();
			
			// wait for the response 
			Stream responseStream = null;
			WebResponse response = null;
			
			// Only failures of GetResponse and GetResponseStream are caught here, including
			// non-success HTTP statuses, which surface as WebException; exceptions from Create or
			// GetRequestStream above reach the caller.
			try{
				response  = request.GetResponse();
				responseStream = response.GetResponseStream();
			}catch(Exception e){
				Console.WriteLine(e.ToString());
				return null;
			}
			
			string res = string.Empty;
			
			// The body is always decoded as UTF-8, whatever charset the server declares.
			using( StreamReader sr = new StreamReader( responseStream, Encoding.UTF8) ){
				res = sr.ReadToEnd();
			}
			
			responseStream.Close();
			responseStream = null;
			
			response.Close();
			response = null;
			
			return res;
		}
		
		/**
		 * http get url (synchronize)
		 */
		public static string GetFromUrl( string url ){
			 // Uses the same read path as PostDataToUrl and likewise returns null when the
			 // response cannot be obtained.
			 HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
			 
			 Stream responseStream = null;
			 WebResponse response = null;
			
			 try{
				response  = request.GetResponse();
				responseStream = response.GetResponseStream();
			 }catch(Exception e){
				Console.WriteLine(e.ToString());
				return null;
			 }
			
			string res = string.Empty;
			
			using( StreamReader sr = new StreamReader( responseStream, Encoding.UTF8) ){
				res = sr.ReadToEnd();
			}
			
			responseStream.Close();
			responseStream = null;
			response.Close();
			response = null;
			
			return res;
		}
		
		
		/***
		 * use http get sending request to the given url
		 ***/
		public static void GetFromUrlAsync( string url, Action<HttpManagerCallback> responseCallback ){
			// With null state, the State of a successful callback is null.
			GetFromUrlAsync( url, responseCallback, null );
		}
		
		/**
		 * use http get sending request to given url, specify a object as the state of the request
		 ***/
		public static void GetFromUrlAsync( string url, Action<HttpManagerCallback> responseCallback,  object state )
		{
			HttpWebRequest request = WebRequest.Create (url) as HttpWebRequest;
			HttpManagerState requestState = new HttpManagerState();
			requestState.Request  = request;
			requestState.State =  state;
			requestState.Callback = responseCallback;
			
			// A GET has no body, so it skips the request-stream stage and goes straight to
			// onResponse; requestState is the only link between this call and the completion.
			request.BeginGetResponse(new AsyncCallback(onResponse), requestState);
		}
		
		/**
		 * request with post parameters,  (asynchronize)
		 */
		public static void PostDataToUrlAsync( string url, NameValueCollection data, Action<HttpManagerCallback> responseCallback ){
			// post form data to the url
			PostDataToUrlAsync(url, data, responseCallback, null);
		}
		
		/**
		 * request with state (with asynchronize)
		 */
		public static void PostDataToUrlAsync( string url, NameValueCollection data, Action<HttpManagerCallback> responseCallback, object state){
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create( url );
			
			HttpManagerState requestState = new HttpManagerState();
			requestState.Request = request;
			requestState.State = state;
			requestState.Callback = responseCallback;
			
			// The body is encoded now and kept in the state, because the request stream only
			// becomes available later in onRequest.
			requestState.postData =  GetRequestBytes(data);
			
			request.ContentType = contentType;
			request.Method = "POST";
			
			// Returns at once; the chain is onRequest writes postData, then BeginGetResponse, then
			// onResponse calls the callback.
			request.BeginGetRequestStream (new AsyncCallback ( onRequest ), requestState );
			
		}		
		
		// on request get called, the request is available to send to server
		protected static void onRequest(IAsyncResult ar)
		{
            // AsyncState is the HttpManagerState that was passed to the Begin call.
            HttpManagerState state = (HttpManagerState)ar.AsyncState;
            try
            {
                Stream requestStream = state.Request.EndGetRequestStream(ar);
                
                // write the stream into request 
                requestStream.Write(state.postData, 0, state.postData.Length);
                requestStream.Close();
                
                // set callback for callback
                state.Request.BeginGetResponse(new AsyncCallback (onResponse), state);
            }
            catch (Exception e)
            {
                // The error callback is built from the exception alone, so its Response and State
                // are null and the caller's state object is not passed back.
                state.Callback(new HttpManagerCallback(e));
            }
		}
		
		// on response arrived
		protected static void onResponse(IAsyncResult ar)
		{
			HttpManagerState state = (HttpManagerState)ar.AsyncState;
			Stream responseStream = null;
			WebResponse response = null;
			
			try{
				// EndGetResponse throws for connection failures and non-success statuses; the
				// callback then gets the exception, and nothing is read.
				response  = state.Request.EndGetResponse(ar);
				responseStream = response.GetResponseStream();
			}catch(Exception e){
				state.Callback( new HttpManagerCallback( e ) );
				return;
			}
			
			string res = string.Empty;
			
			// The body is read synchronously inside the completion handler before the callback
			// runs.
			using( StreamReader sr = new StreamReader( responseStream, Encoding.UTF8) ){
				res = sr.ReadToEnd();
			}
			
			responseStream.Close();
			responseStream = null;
			response.Close();
			response = null;
			
			// Success carries the text and the caller's own state object, unchanged.
			state.Callback( new HttpManagerCallback( res, state.State ) );
		}
		
		/**
		 * get the bytes for the post 
		 ***/
		private static byte[] GetRequestBytes( NameValueCollection  postParameters) {
			// The empty case must return early, because the trim below assumes at least one pair
			// was appended.
			if (postParameters == null || postParameters.Count == 0){
				return new byte[0];
			}
			
			StringBuilder sb = new StringBuilder();
				
			// Only values are escaped, not keys. Example: a="1 2" and b="x&y" give
			// "a=1%202&b=x%26y". A key added twice yields its values joined by a comma, so "1" and
			// "2" become "1%2C2".
			foreach (string key in postParameters.AllKeys)
		    { 
		        sb.Append(key + "=" + Uri.EscapeDataString(postParameters[key]) +"&");
		    }
			
			// Removes the trailing "&" left by the last pair.
			sb.Length = sb.Length - 1;
				
			return System.Text.Encoding.UTF8.GetBytes( sb.ToString() ); 
			
		}
		
		/// <summary>
		/// Produces the same encoding as GetRequestBytes, but returns null rather than an empty
		/// result for null or empty input.
		/// </summary>
		public static string GetRequestString( NameValueCollection postParameters){
			if (postParameters == null || postParameters.Count == 0){
				return null;
			}
			
			StringBuilder sb = new StringBuilder();
				
			foreach (string key in postParameters.AllKeys)
		    { 
		        sb.Append(key + "=" + Uri.EscapeDataString(postParameters[key]) +"&");
		    }
			
			sb.Length = sb.Length - 1;
				
			return sb.ToString();
		}
		
		/// <summary>
		/// Posts two form fields asynchronously and prints either the error or the response text.
		/// </summary>
		public static void testPlayerInfo(){
			NameValueCollection data = new NameValueCollection();
			data.Add("cid", "YOUR_CID");
			data.Add("spgt", "999_0");
			
			PostDataToUrlAsync("http://www.game-host.example/json/userinfo.do", data, (HttpManagerCallback callback)=>{
				if( callback.Error != null ){
					Console.WriteLine( callback.Error.ToString() );
				}else{
					Console.WriteLine( callback.Response );
				}
			});
		}
		
		public static void testGetJS(){
			// Fetches a script asynchronously and prints the error or the text.
			GetFromUrlAsync("http://www.game-host.example/flash/js/products.js", (HttpManagerCallback callback)=>{
				if( callback.Error != null ){
					Console.WriteLine( callback.Error.ToString() );
				}else{
					Console.WriteLine( callback.Response );
				}
			});
		}
		
		public static void test(){
			
			// Blocks until the GET finishes; str is null on failure.
			string str = GetFromUrl("http://www.game-host.example/flash/js/products.js");
			Console.WriteLine(str);
		}
		
		// upload file
		public static void UploadImage( string url , byte[] fileData, NameValueCollection data, Action<HttpManagerCallback> responseCallback ){
			UploadImage( url, fileData, data, responseCallback, null );
		}
			
		public static void UploadImage( string url , byte[] fileData, NameValueCollection data, Action<HttpManagerCallback> responseCallback, object state ){
			
			// Always sends the file as "thumbnail.jpg" with type image/jpeg.
			UploadFile(url , fileData , "thumbnail.jpg", "image/jpeg" , data , responseCallback, state );
		}
		
		// upload file to server
		public static void UploadFile(string url, byte[] fileData, string name, string type, NameValueCollection data, Action<HttpManagerCallback> responseCallback){
			UploadFile( url, fileData, name, type, data, responseCallback , null );
		}
		
		public static void UploadFile(string url, byte[] fileData, string name, string type, NameValueCollection data, Action<HttpManagerCallback> responseCallback, object state)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create( url );
			
			HttpManagerState requestState = new HttpManagerState();
			requestState.Request = request;
			requestState.State = state;
			requestState.Callback = responseCallback;
			
			// get upload data
			requestState.postData = GenerateUploadData( fileData, name,  type, data);
				
			// set request info
			request.ContentLength =  requestState.postData.Length;
			// An explicit ContentLength is set here, unlike the form POST, and the boundary must
			// match the one written by GenerateUploadData.
			request.ContentType = fileContentType + boundary;
			request.Method = "POST";
			
			// Reuses the onRequest and onResponse chain of the form POST.
			request.BeginGetRequestStream (new AsyncCallback ( onRequest ), requestState );
		}
		
		public static byte[] GenerateUploadData(byte[] fileData, string name, string type, NameValueCollection data){
			
			StringBuilder sb = new StringBuilder();
			// data must not be null, since AllKeys is read directly; an empty collection yields
			// only the file part. Each field becomes its own part and its value is written
			// unescaped.
			foreach(string key in data.AllKeys)
			{
				sb.Append("--" + boundary);
				sb.Append("\r\n");	
				sb.Append("Content-Disposition: form-data; name=\"" + key + "\"");
				sb.Append("\r\n\r\n");
				sb.Append(data[key]);
				sb.Append("\r\n");
			}

			sb.Append("--" + boundary);
			sb.Append("\r\n");
			// The file part always uses the form field name "image".
			sb.Append("Content-Disposition: form-data; name=\"image\";filename=\""+ name + "\"");
			sb.Append("\r\n");
			sb.Append("Content-Type:" + type);
			sb.Append("\r\n\r\n");
			byte[] preBytes = Encoding.UTF8.GetBytes(sb.ToString());
			// The closing delimiter has a leading CRLF that ends the file content and two trailing
			// dashes that mark the last part.
			byte[] postBytes= Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");

			// Example: 120 prefix bytes, 1000 file bytes and 50 trailer bytes give a 1170-byte
			// array, with the file at offset 120 and the trailer at 1120.
			byte[] bytes = new byte[preBytes.Length + fileData.Length+ postBytes.Length];
			preBytes.CopyTo(bytes, 0);
			fileData.CopyTo(bytes, preBytes.Length);
			postBytes.CopyTo(bytes, preBytes.Length + fileData.Length);
			return bytes;
		}
		
		
		/***
		 * use web client upload a file
		 ***/
		
		public static void UploadFile(string url, string filePath, UploadFileCompletedEventHandler handler){
			
			// Each call creates its own WebClient, and the result is only reported through
			// handler.
			WebClient client = new WebClient();
			
			client.UploadFileCompleted += handler;
			
			client.UploadFileAsync( new System.Uri(url) , filePath );
			
		}
		
		public static void DownloadFile(string url, DownloadDataCompletedEventHandler handler){
			// An empty url returns without ever invoking handler.
			if(String.IsNullOrEmpty(url)){
				return;
			}
			WebClient client = new WebClient ();
			
			client.DownloadDataCompleted += handler;

			
			client.DownloadDataAsync(new System.Uri(url));
		}
		
		public static void DownloadFile(string url, Action<Exception, byte[]> handler){
			
			if( string.IsNullOrEmpty(url) ){
				return;
			}
			
			// read from cache first
			byte[] cacheData = HttpCache.GetInstance().GetData( url );
			if( cacheData != null ){
				handler(null, cacheData );
				return;
			}
			
			WebClient client = new WebClient ();
			// Only successful downloads are cached; handler receives either (error, null) or
			// (null, bytes).
			client.DownloadDataCompleted += new DownloadDataCompletedEventHandler((object sender , DownloadDataCompletedEventArgs e )=>{
				if( e.Error == null ){
					// set cached
					HttpCache.GetInstance().SetData( url , e.Result );
				}
				
				handler(e.Error,  e.Error == null ? e.Result : null);
			});
			
			client.DownloadDataAsync(new System.Uri(url));
		}	
		
		public static Texture2D convertToTexture2D(byte[] data, int width, int height){

			// The width and height are only initial; LoadImage resizes the texture to the decoded
			// image, and a false result (undecodable data) makes this return null.
			Texture2D texure = new Texture2D(width , height);
			bool result = texure.LoadImage(data);
			if( result ){
				return texure;
			}
			return null;
		}
	}
	
	/**
	 * inner state to cache the request's http callback
	 ***/
	public class HttpManagerState{
			
			/// <summary>
			/// Set only for POST and upload requests; it stays null for GET, whose chain never
			/// reads it.
			/// </summary>
			public byte[] postData
			{
				get;
				set;
			}
			
			public HttpWebRequest Request
			{
				get;
				set;
			}
			
			public Action<HttpManagerCallback> Callback
			{
				get;
				set;
			}
			
			/// <summary>
			/// The caller's opaque object, handed back only on a successful response.
			/// </summary>
			public object State
			{
				get;
				set;
			}
	}
	
	/// <summary>
	/// The success constructor leaves Error null; the error constructor leaves Response and State
	/// null, so callers check Error first.
	/// </summary>
	public class HttpManagerCallback{
	
			public HttpManagerCallback(string res, object st){
				this.Response = res;
				this.State = st;
			}
			
			public HttpManagerCallback(Exception e){
				this.Error = e; 
			}
			
			public string Response
			{
				get ;
				private set;
			}
			
			public Exception Error{
				get;
				private set;
			}
			
			/// <summary>
			/// Unlike Response and Error, State has a public setter.
			/// </summary>
			public object State
			{
				get;
				set;
			}
	}
}
