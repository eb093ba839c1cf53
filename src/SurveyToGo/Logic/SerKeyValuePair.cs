using System;

namespace SurveyToGo.Logic
{
	/// <summary>
	/// Implementation of KeyValuePair that is serializable (KeyValuePair is not).
	/// </summary>
	[Serializable]
	public struct SerKeyValuePair<K,V>
	{
		public K Key { get; set; }
		public V Value { get; set; }

		/// <summary>
		/// Calls this() so that both auto properties are assigned before the struct's constructor
		/// uses them.
		/// </summary>
		public SerKeyValuePair(K key, V value)
			: this()
		{
			Key = key;
			Value = value;
		}
	}
}
