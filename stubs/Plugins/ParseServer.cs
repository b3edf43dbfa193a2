// Stand-in for the Parse backend the game talks to over REST: a plain loopback HTTP server with
// classes, users and login. Objects are kept in memory; queries match the equality "where" the game
// builds; errors come back as Parse's {"code","error"} bodies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public sealed class ParseServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, Dictionary<string, JObject>> classes = new Dictionary<string, Dictionary<string, JObject>>();
	readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
	int nextId;

	/// <summary>The address to give ParseRestApi.domain.</summary>
	public string Url { get; private set; }

	public ParseServer()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port;
		listener.Prefixes.Add(Url + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Dispose()
	{
		listener.Close();
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			int status = 200;
			JToken body;
			lock (classes)
				body = Handle(context.Request, ref status);
			byte[] bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
			try
			{
				context.Response.StatusCode = status;
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
				// The server was closed or the client left while the answer was written.
			}
		}
	}

	static JObject Error(ref int status, int httpStatus, int code, string message)
	{
		status = httpStatus;
		return new JObject { ["code"] = code, ["error"] = message };
	}

	static string Now()
	{
		return DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
	}

	/// <summary>
	/// Parse rejects a request without an application id, but here no such header is checked.
	/// </summary>
	JToken Handle(HttpListenerRequest request, ref int status)
	{
		// /1/classes/<Class>/<id>, /1/users/<id>, /1/login
		string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
		if (path.Length < 2 || path[0] != "1")
			return new JObject();
		string service = path[1];
		bool users = service == "users";
		string className = users ? "_User" : service == "classes" && path.Length > 2 ? path[2] : null;
		string id = path.Length > (users ? 2 : 3) ? path[users ? 2 : 3] : "";
		JObject input = null;
		if (request.HasEntityBody)
			using (StreamReader reader = new StreamReader(request.InputStream))
				input = JObject.Parse(reader.ReadToEnd());

		if (service == "login")
		{
			JObject user = Table("_User").Values.FirstOrDefault(u => (string)u["username"] == request.QueryString["username"] && (string)u["password"] == request.QueryString["password"]);
			if (user == null)
				return Error(ref status, 404, 101, "invalid login parameters");
			return Session(user);
		}
		if (className == null)
			return Error(ref status, 404, 100, "unknown service " + service);
		Dictionary<string, JObject> table = Table(className);
		JObject found = null;
		if (id != "" && !table.TryGetValue(id, out found))
			return Error(ref status, 404, 101, "object not found for " + request.HttpMethod.ToLower());

		switch (request.HttpMethod)
		{
			case "POST":
				if (users && table.Values.Any(u => (string)u["username"] == (string)input["username"]))
					return Error(ref status, 400, 202, "username " + input["username"] + " already taken");
				JObject created = Fields(input);
				// Ids count up as ten lowercase hex digits, so the first object gets 0000000001,
				// unlike Parse's random ten-character ids.
				created["objectId"] = (++nextId).ToString("x10");
				created["createdAt"] = created["updatedAt"] = Now();
				table[(string)created["objectId"]] = created;
				status = 201;
				JObject answer = new JObject { ["createdAt"] = created["createdAt"], ["objectId"] = created["objectId"] };
				if (users)
					answer["sessionToken"] = Session(created)["sessionToken"];
				return answer;
			case "GET":
				if (found != null)
					return Public(found);
				JObject where = request.QueryString["where"] != null ? JObject.Parse(request.QueryString["where"]) : new JObject();
				// Each where field must deep-equal the stored value, so Parse operators such as
				// $gt or $in are not understood: {"score":{"$gt":5}} matches only a score stored
				// as that very object.
				IEnumerable<JObject> results = table.Values.Where(o => where.Properties().All(p => JToken.DeepEquals(o[p.Name], p.Value)));
				int skip, limit;
				if (int.TryParse(request.QueryString["skip"], out skip))
					results = results.Skip(skip);
				// With no limit every match comes back and any order parameter is ignored, while
				// Parse returns at most 100 results by default and can sort them.
				if (int.TryParse(request.QueryString["limit"], out limit))
					results = results.Take(limit);
				return new JObject { ["results"] = new JArray(results.Select(Public)) };
			case "PUT":
				if (found == null)
					return Error(ref status, 404, 101, "object not found for update");
				// Unlike Parse, a master key does not allow this update; only the delete below
				// looks at it.
				if (users && !Allowed(request, id))
					return Error(ref status, 400, 206, "cannot modify user " + id);
				found.Merge(Fields(input));
				found["updatedAt"] = Now();
				return new JObject { ["updatedAt"] = found["updatedAt"] };
			case "DELETE":
				if (found == null)
					return Error(ref status, 404, 101, "object not found for delete");
				if (users && !Allowed(request, id) && request.Headers["X-Parse-Master-Key"] == null)
					return Error(ref status, 400, 206, "cannot delete user " + id);
				table.Remove(id);
				return new JObject();
		}
		return Error(ref status, 400, 107, "unsupported method " + request.HttpMethod);
	}

	Dictionary<string, JObject> Table(string className)
	{
		Dictionary<string, JObject> table;
		if (!classes.TryGetValue(className, out table))
			classes[className] = table = new Dictionary<string, JObject>();
		return table;
	}

	/// <summary>The fields a client may set: the ones with a value, none of Parse's own.</summary>
	static JObject Fields(JObject input)
	{
		JObject fields = new JObject();
		foreach (JProperty p in input.Properties())
			if (p.Value.Type != JTokenType.Null && p.Name != "objectId" && p.Name != "createdAt" && p.Name != "updatedAt" && p.Name != "sessionToken")
				fields[p.Name] = p.Value;
		return fields;
	}

	static JObject Public(JObject stored)
	{
		JObject copy = (JObject)stored.DeepClone();
		copy.Remove("password");
		return copy;
	}

	JObject Session(JObject user)
	{
		string token = "r:" + Guid.NewGuid().ToString("N");
		sessions[token] = (string)user["objectId"];
		JObject answer = Public(user);
		answer["sessionToken"] = token;
		return answer;
	}

	bool Allowed(HttpListenerRequest request, string userId)
	{
		string token = request.Headers["X-Parse-Session-Token"];
		string owner;
		return token != null && sessions.TryGetValue(token, out owner) && owner == userId;
	}
}
