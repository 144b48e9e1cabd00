/*
 * An abstract data-contract base whose static generic methods pass objects and strings straight to
 * SimpleSerializer and add no checks of their own.
 */
using System.Runtime.Serialization;

namespace Common.Utilities
{
	[DataContract(Name="SerializableObject")]
	public abstract class SerializableObject
	{
        /* Serialize, Deserialize static methods delegates calls to SimpleSerializer */
        public static string Serialize<T>(T source)
		{
			return SimpleSerializer.Serialize(source);
		}

		public static T Deserialize<T>(string rawXml)
		{
			return SimpleSerializer.Deserialize<T>(rawXml);
		}
	}
}
