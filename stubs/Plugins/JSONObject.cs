// A plain stand-in for the JSONObject plug-in, not the real package: only what the game's
// Tracker and TrackInfo call. The JSON itself is built and written by System.Text.Json.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	public Type type;
	JsonObject _fields;

	public JSONObject(Type t)
	{
		type = t;
		if (t == Type.OBJECT)
			_fields = new JsonObject();
	}

	public void AddField(string name, string value) { Fields()[name] = value; }

	public void AddField(string name, int value) { Fields()[name] = value; }

	public void AddField(string name, JSONObject value)
	{
		Fields()[name] = value == null || value._fields == null ? null : value._fields.DeepClone();
	}

	/// <summary>The JSON text of this object.</summary>
	public string print()
	{
		return _fields == null ? "null" : _fields.ToJsonString(Options);
	}

	public override string ToString() { return print(); }

	// Adding a field makes this an object, as with the real plug-in.
	JsonObject Fields()
	{
		if (_fields == null)
		{
			_fields = new JsonObject();
			type = Type.OBJECT;
		}
		return _fields;
	}
}
