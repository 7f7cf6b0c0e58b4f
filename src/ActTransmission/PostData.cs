/*
 * One key/value pair of an action log for the game server, such as ("clearstage", 3) or
 * ("device_type", "<model>.<api level>"). The value is kept as its text.
 */

namespace ActTransmission
{
	public class PostData
	{
		public string Key { get; private set; }
		public string Value { get; private set; }

		public PostData(string key, object value)
		{
			this.Key = key;
			this.Value = value == null ? string.Empty : value.ToString();
		}
	}
}
