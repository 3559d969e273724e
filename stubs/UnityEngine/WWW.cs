// Stand-in for the game engine's web request (UnityEngine.WWW): a real HTTP POST of the form.
// The setting GAME_SERVER (an origin such as http://127.0.0.1:8085) sends every request there,
// path kept, since the hosts the code names are not reachable here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine {

	public class WWWForm {

		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value){
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}
	}

	public class WWW {

		static readonly HttpClient client = new HttpClient{ Timeout = TimeSpan.FromSeconds(10) };

		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }

		public WWW(string url, WWWForm form){
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if(!string.IsNullOrEmpty(server)){
				url = server.TrimEnd('/') + new Uri(url).PathAndQuery;
			}
			try {
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url){ Content = new FormUrlEncodedContent(form.fields) };
				using(HttpResponseMessage response = client.Send(request)){
					text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
					if(!response.IsSuccessStatusCode){
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch(Exception e){
				text = string.Empty;
				error = e.Message;
			}
			isDone = true;
		}
	}
}
