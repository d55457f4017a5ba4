/*
 * JSON property kinds, plus a callback delegate that receives a JsonObject.
 */
namespace Json
{
	public enum JsonPropertyType{
		String = 0,
		Object = 1,
		Array = 2,
		Number = 3,
		Bool = 4,
		Null = 5,
	}

	public delegate void SetProperties(JsonObject Property);
}
