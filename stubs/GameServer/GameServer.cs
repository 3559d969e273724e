// Stand-in for the game's web service, on 127.0.0.1: a POST to a path whose last segment is NAME
// is answered with the file NAME.json from the data folder, 404 where there is none. Each
// request's path and form is printed and kept for a test to read.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public class GameServer : IDisposable {

	public class Request {

		public string path;
		public NameValueCollection form;

		public string Name {
			get { return path.Substring(path.LastIndexOf('/') + 1); }
		}
	}

	readonly HttpListener listener = new HttpListener();
	readonly string dataFolder;
	readonly List<Request> requests = new List<Request>();

	public string Origin { get; private set; }

	// Port 0 takes a free one.
	public GameServer(string dataFolder, int port = 0){
		this.dataFolder = dataFolder;
		if(port == 0){
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		Origin = "http://127.0.0.1:" + port;
		listener.Prefixes.Add(Origin + "/");
		listener.Start();
		Task.Run(Serve);
	}

	public List<Request> Requests {
		get { lock(requests){ return requests.ToList(); } }
	}

	async Task Serve(){
		while(listener.IsListening){
			HttpListenerContext context;
			try {
				context = await listener.GetContextAsync();
			}
			catch(Exception){
				return;
			}
			Answer(context);
		}
	}

	void Answer(HttpListenerContext context){
		string body = new StreamReader(context.Request.InputStream).ReadToEnd();
		Request request = new Request{ path = context.Request.Url.AbsolutePath, form = HttpUtility.ParseQueryString(body) };
		Console.WriteLine("server: POST " + request.path + " " + body);
		lock(requests){
			requests.Add(request);
		}
		string file = Path.Combine(dataFolder, request.Name + ".json");
		byte[] reply = Encoding.UTF8.GetBytes(File.Exists(file) ? File.ReadAllText(file) : "not found");
		context.Response.StatusCode = File.Exists(file) ? 200 : 404;
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(reply, 0, reply.Length);
		context.Response.Close();
	}

	public void Dispose(){
		listener.Close();
	}
}
