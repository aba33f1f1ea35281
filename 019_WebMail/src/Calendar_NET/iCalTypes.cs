using System;
using System.Collections;
using System.Collections.Generic;

namespace Calendar_NET
{
	/// <summary>
	/// Week days as bits, Monday the lowest and Sunday the highest, so shifting left walks the week.
	/// </summary>
	[Flags]
	public enum WeekDays
	{
		None = 0,
		Monday = 1,
		Tuesday = 2,
		Wednesday = 4,
		Thursday = 8,
		Friday = 16,
		Saturday = 32,
		Sunday = 64
	}

	/// <summary>
	/// First-line fold offsets of the vCard properties written with each kind of value: the length of the
	/// longest "NAME;PARAMETERS:" put before such a value (e.g. "TEL;TYPE=home;TYPE=cell:" for Mobile).
	/// </summary>
	class X_PropertyName
	{
		public const int Text = 14;
		public const int Semicolon = 4;
		public const int CommaRequired = 30;
		public const int Comma = 3;
		public const int SemicolonAndComma = 5;
		public const int Title = 6;
		public const int Mobile = 24;
		public const int CategoriesEveryLineOrEveryCommaParameter = 15;
		public const int CategoriesAllLinesParametersAlways = 23;
		public const int CategoriesAllLinesParameterAlways = 20;
	}

	/// <summary>
	/// Key/value pairs in the order added, where a key may come more than once (TYPE=internet and TYPE=home).
	/// </summary>
	class DublicatedKeyDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
	{
		private readonly List<KeyValuePair<TKey, TValue>> _pairs = new List<KeyValuePair<TKey, TValue>>();
		private readonly IEqualityComparer<TKey> _comparer;

		public DublicatedKeyDictionary(IEqualityComparer<TKey> comparer)
		{
			_comparer = comparer;
		}

		public int Count
		{
			get { return _pairs.Count; }
		}

		public void Add(TKey key, TValue value)
		{
			_pairs.Add(new KeyValuePair<TKey, TValue>(key, value));
		}

		public void Clear()
		{
			_pairs.Clear();
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return _pairs.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _pairs.GetEnumerator();
		}
	}
}
