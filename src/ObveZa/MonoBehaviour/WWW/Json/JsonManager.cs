using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObveZa.MonoBehaviour.WWW.Json {

	/// <summary>
	/// Builds the web service requests; their coroutines run on this one engine object.
	/// </summary>
	public class JsonManager : Cross.Singleton<JsonManager> {

		public static JsonOperation Create(string url, Action success, Action failure, params string[] keyValues){
			JsonOperation operation = new JsonOperation(url, keyValues);
			operation.success.Add(success);
			operation.failure.Add(failure);
			return operation;
		}

		public static JsonOperation Create(string url, params string[] keyValues){
			return new JsonOperation(url, keyValues);
		}
	}

	/// <summary>
	/// One POST of key/value pairs as a form; every success action runs on the reply, every
	/// failure action on an error.
	/// </summary>
	public class JsonOperation {

		public List<Action> success = new List<Action>();
		public List<Action> failure = new List<Action>();

		string url;
		string[] keyValues;
		UnityEngine.WWW www;

		public JsonOperation(string url, params string[] keyValues){
			this.url = url;
			this.keyValues = keyValues;
		}

		public void Start(){
			JsonManager.Instance.StartCoroutine(Post());
		}

		IEnumerator Post(){
			UnityEngine.WWWForm form = new UnityEngine.WWWForm();
			for(int i = 0; i + 1 < keyValues.Length; i += 2){
				form.AddField(keyValues[i], keyValues[i + 1]);
			}
			www = new UnityEngine.WWW(url, form);
			yield return www;

			List<Action> actions = string.IsNullOrEmpty(www.error) ? success : failure;
			foreach(Action action in actions.ToArray()){
				action();
			}
		}

		/// <summary>
		/// The reply parsed, or null where it does not parse.
		/// </summary>
		public T GetJson<T>() where T : class {
			try {
				return www == null ? null : JsonConvert.DeserializeObject<T>(www.text);
			}
			catch(JsonException){
				return null;
			}
		}

		public void DebugLog(){
			UnityEngine.Debug.Log(url + " " + string.Join(",", keyValues) + " error:" + (www == null ? null : www.error) + " text:" + (www == null ? null : www.text));
		}
	}
}
