// Stand-in for the JSON library: hands on to Newtonsoft.Json, which fills public fields.
using Newtonsoft.Json;

public static class FastJson
{
	public static T Deserialize<T>(string json) => JsonConvert.DeserializeObject<T>(json);
}
